/*
 * Shop offer read from XML: price, currency, category, ribbon and the bundled add_item and
 * add_money entries. The display methods branch on how many items the offer holds. An offer with
 * exactly one item borrows that item template's icon, name and description through ParseObjects.
 * Any other count, including zero, uses the offer's own properties, with the text localized
 * through Localization.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlType(TypeName = "shop_template")]
public class ShopTemplate
{
	public Sprite GetShopIcon()
	{
		// The shop icon always comes from the UI/Shop folder, while GetIcon uses MyLoad.GetIcon
		// for bundles.
		return MyLoad.sprite("UI/Shop/" + properties.icon, false);
	}

	public Sprite GetIcon()
	{
		if (this.items.Length == 1)
		{
			ItemTemplate template = ParseObjects.instance.items.GetTemplate(this.items[0].name);
			// Returns null when the item name matches no template.
			if (template == null)
			{
				return null;
			}
			return template.GetIcon();
		}
		else
		{
			return MyLoad.GetIcon(this.properties.icon, false);
		}
	}

	public string GetName()
	{
		if (this.items.Length == 1)
		{
			ItemTemplate template = ParseObjects.instance.items.GetTemplate(this.items[0].name);
			return template.GetNameLocalization();
		}
		return Localization.GetText(this.properties.name);
	}

	public string GetNameNotLocalization()
	{
		if (this.items.Length == 1)
		{
			ItemTemplate template = ParseObjects.instance.items.GetTemplate(this.items[0].name);
			return template.itemName;
		}
		return this.properties.name;
	}

	public string GetDescription()
	{
		if (this.items.Length == 1)
		{
			ItemTemplate template = ParseObjects.instance.items.GetTemplate(this.items[0].name);
			return template.GetDescriptionLocalization();
		}
		return Localization.GetText(this.properties.description);
	}

	public string GetItemDescription()
	{
		if (this.items.Length == 1)
		{
			ItemTemplate template = ParseObjects.instance.items.GetTemplate(this.items[0].name);
			// Equippable items show their stats followed by durability instead of the item
			// description.
			if (template.properties.is_for_equip)
			{
				return template.GetStatsLocalization() + template.GetDurabilityLocalization();
			}
			return template.GetDescriptionLocalization();
		}
		return Localization.GetText(this.properties.description);
	}

	public int GetCount()
	{
		if (this.items.Length == 1)
		{
			return this.items[0].amount;
		}
		// A bundle or a money-only offer counts as a single unit.
		return 1;
	}

	public int GetItemsCount()
	{
		return this.items.Length;
	}

	[XmlAttribute("name")]
	public string name = string.Empty;

	[XmlAttribute("category")]
	public ShopCategory Category;

	[XmlAttribute("type")]
	public ShopItemType type;

	[XmlAttribute("currency")]
	public Currency currency;

	[XmlAttribute("cost")]
	public float cost;

	[XmlAttribute("isIgnore")]
	public bool isIgnore;

	[XmlAttribute("isnoads")]
	public bool isNoAds;

	[XmlAttribute("ribbon")]
	public ShopRibbon ribbon;

	/// <summary>
	/// Starts as an empty array, so the Length checks above do not meet null before any items are
	/// set.
	/// </summary>
	[XmlElement("add_item")]
	public ShopTemplateActionsItems[] items = new ShopTemplateActionsItems[0];

	[XmlElement("add_money")]
	public ShopTemplateActionsMoney[] money = new ShopTemplateActionsMoney[0];

	public ShopTemplateProperties properties;
}
