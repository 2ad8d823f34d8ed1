/*
 * Loads chest templates from XML and rolls random loot from them. A ChestCollection is
 * deserialized from a file path, or from a Resources text asset with chest_templates as the root,
 * and lookups then go by chest id. GetItem picks one item per template action. GetItemSave turns
 * those picks into fresh inventory records using the item templates held by ParseObjects.instance.
 * GetMoney rolls an amount within the template's money range.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine;
using System.Xml;

[XmlType("chest_templates")]
public class ChestCollection
{
	public ChestCollection()
	{
	}

	public static ChestCollection Load(string path)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(ChestCollection));
		using( FileStream stream = new FileStream( path, FileMode.Open ) )
		{
			return serializer.Deserialize(stream) as ChestCollection;
		}
	}

	public static ChestCollection LoadFromTextAsset(string path)
	{
		// Resources.Load takes a path relative to a Resources folder, without the file extension.
		TextAsset asset = Resources.Load<TextAsset>(path);
		return LoadFromText(asset.text);
	}

	public static ChestCollection LoadFromText(string text)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(ChestCollection), new XmlRootAttribute("chest_templates"));
		return serializer.Deserialize(new StringReader(text)) as ChestCollection;
	}

	[XmlElement("chest_template")]
	public ChestTemplate[] Templates;

	/// <summary>
	/// Параметр сундука
	/// </summary>
	/// <param name="type">тип сундука</param>
	/// <returns></returns>
	public ChestTemplate GetTemplate(int type)
	{
		// Returns the first template with that id, or null when none matches; GetItem then gives no
		// items and GetMoney no money.
		return Array.Find (Templates, r => r.id == type);
	}

	public List<ResourceAddItem> GetItem(int type)
	{
		ChestTemplate template = GetTemplate (type);
		if(template == null){
			return new List<ResourceAddItem> ();
		}
		List<ResourceAddItem> items = new List<ResourceAddItem> ();
		foreach(ChestTemplateAction action in template.actions){
			if(action.items == null || action.items.Length <= 0){
				continue;
			}

			// Integer Random.Range excludes its upper bound, so with three items the index is 0, 1
			// or 2, each equally likely.
			int index = UnityEngine.Random.Range (0, action.items.Length);
			ChestTemplateActionAddItem item = action.items [index];
			ResourceAddItem resourceItem = new ResourceAddItem (item.item_id, item.amount);
			items.Add (resourceItem);
		}
		return items;
	}

	public List<SavePlayerItems> GetItemSave(int type)
	{
		List<ResourceAddItem> items = GetItem (type);
		List<SavePlayerItems> save_items = new List<SavePlayerItems> ();
		foreach(ResourceAddItem item in items){
			
			ItemTemplate template = ParseObjects.instance.items.GetTemplate (item.id);		
			SavePlayerItems save_item = new SavePlayerItems();	
			save_item.itemTemplateId = template.itemId;
			// Each record starts with object id 0, unequipped, and at the item template's full
			// durability.
			save_item.itemObjectId = 0;
			save_item.itemCount = item.count;
			save_item.itemDurability = template.durability;
			save_item.isEquipped = false;
			save_items.Add (save_item);
		}

		return save_items;
	}
	/// <summary>
	/// Рандомный параметр денги
	/// </summary>
	/// <param name="type">тип сундука</param>
	/// <returns></returns>
	public ChestTemplateMoney GetMoney(int type)
	{
		ChestTemplate template = GetTemplate (type);
		if(template == null){
			return new ChestTemplateMoney ();
		}
		// The +1 makes the maximum inclusive: with min 5 and max 10 the roll is any whole number
		// from 5 to 10.
		return new ChestTemplateMoney (){ type = template.money.type, count = UnityEngine.Random.Range (template.money.min, (template.money.max + 1))};

	}

	public void PrintArray()
	{		
		foreach (ChestTemplate value in this.Templates) {
			string text = string.Empty;
			text += value.id + "\n";
			text += value.actions.Length + "\n";
			foreach(ChestTemplateAction action in value.actions){
				text += action.items.Length + "\n";
				foreach(ChestTemplateActionAddItem item in action.items){
					text += item.item_id + " " + item.amount + "\n";
				}
			}
			Debug.Log (text);
		}
	}

}
