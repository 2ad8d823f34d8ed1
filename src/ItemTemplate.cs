/*
 * Maps one item_template XML element and builds the item's display texts and icon. Name, stats,
 * actions and durability feed localization keys built from fixed prefixes. The icon is loaded once
 * by name and cached on the instance.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("item_template")]
public class ItemTemplate
{
	public ItemTemplate()
	{
	}
	[XmlAttribute("item_id")]
	public int itemId;

	[XmlAttribute("type")]
	public string type = string.Empty;

	[XmlAttribute("name")]
	public string itemName;

	[XmlAttribute("slot")]
	public string slot;

	[XmlAttribute("max_stack")]
	public int max_stack;

	[XmlAttribute("durability")]
	public short durability;

	[XmlArray("stats")]
	[XmlArrayItem("stat")]
	public ItemStat[] stats = new ItemStat[0];

	[XmlArray("actions")]
	[XmlArrayItem("heal")]
	public ItemActions[] actions = new ItemActions[0];

	public ItemProperties properties;

	public int getStatValue(StatEnum name)
	{
		// A missing stat counts as 0, so callers never get null.
		ItemStat stat = Array.Find (this.stats, r => r.name == name);
		return stat != null ? stat.value : 0;
	}

	public string GetName()
	{
		return itemName;
	}

	public string GetNameLocalization()
	{
		return Localization.GetText("#GameIcon"+ GetName() +"Info");
	}

	public string GetDescriptionLocalization ()
	{
		return Localization.GetText ("#GameIcon" + GetName () + "Info2");
	}

	public string GetActionsLocalization ()
	{
		string localization = string.Empty;

		foreach(ItemActions action in actions){
			// Only positive action values are shown, each on its own line such as "<stat text>
			// +25".
			if (action.value > 0) {
				localization += Localization.GetText ("#Stat_" + action.stat) + " +" + action.value + "\n";
			}
		}
		return localization;
	}

	public string GetStatsLocalization()
	{
		string localization = string.Empty;

		foreach(ItemStat stat in stats){
			// Non-positive stats and the three attack stats ATTACK_RANGE, ATTACK_SPEED and
			// ATTACK_ALT are left out of the text.
			if(stat.value > 0 && stat.name != StatEnum.ATTACK_RANGE && stat.name != StatEnum.ATTACK_SPEED && stat.name!=StatEnum.ATTACK_ALT){
                localization += Localization.GetText("#Stat_" + stat.name.ToString()) + " " + stat.value + "\n";
			}
		}
		return localization;
	}

	public string GetDurabilityLocalization()
	{
		string localization = string.Empty;

        int durability = this.durability;
        if (durability > 0){
            localization += Localization.GetText("#GameDurability") + " " + durability;
        }
		return localization;
	}

    public string GetDurabilityLocalization(int itemDurability)
    {
        string localization = string.Empty;

        int durability = this.durability;
        if (durability > 0)
        {
            // Shows current over maximum, for example 40/100; if the template durability is 0 or
            // less, the result is an empty string.
            localization += Localization.GetText("#GameDurability") + " " + itemDurability +"/"+ durability;
        }
        return localization;
    }

    Sprite _icon;
    public Sprite GetIcon()
	{
		// A null result from MyLoad.GetIcon is not kept, so the next call tries to load again.
		if(_icon == null){
			string name = GetName();
			_icon = MyLoad.GetIcon(name, true);
		}
		return this._icon;
	}

}
