/*
 * Loads the shop entries from a Resources text asset with shop_templates as the root. The shop
 * tabs list the entries of a type (and category) that are not marked isIgnore; an entry is also
 * found by its name (the store product name of a gold pack), by the one item it sells, or by the
 * currency it is paid in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("shop_templates")]
public class ShopCollection
{
	[XmlElement("shop_template")]
	public ShopTemplate[] Templates = new ShopTemplate[0];

	public static ShopCollection LoadFromTextAsset(string path)
	{
		TextAsset asset = Resources.Load<TextAsset>(path);
		return LoadFromText(asset.text);
	}

	public static ShopCollection LoadFromText(string text)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(ShopCollection), new XmlRootAttribute("shop_templates"));
		return serializer.Deserialize(new StringReader(text)) as ShopCollection;
	}

	/// <summary>
	/// Null when no entry has this name.
	/// </summary>
	public ShopTemplate GetTemplate(string name)
	{
		return Array.Find(Templates, r => r.name == name);
	}

	public List<ShopTemplate> GetTemplatesType(ShopItemType type)
	{
		return new List<ShopTemplate>(Array.FindAll(Templates, r => !r.isIgnore && r.type == type));
	}

	public List<ShopTemplate> GetTemplatesType(ShopItemType type, ShopCategory category)
	{
		return new List<ShopTemplate>(Array.FindAll(Templates, r => !r.isIgnore && r.type == type && r.Category == category));
	}

	/// <summary>
	/// The entry that sells this item alone; null when none does.
	/// </summary>
	public ShopTemplate GetTemplateWithItem(string itemName)
	{
		return Array.Find(Templates, r => r.items != null && r.items.Length == 1 && r.items[0].name == itemName);
	}

	public List<ShopTemplate> GetTemplatesFrom(Currency currency)
	{
		return new List<ShopTemplate>(Array.FindAll(Templates, r => r.currency == currency));
	}
}
