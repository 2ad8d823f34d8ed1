/*
 * Recipe definition read from XML attributes and an ingredients list; its icon is looked up by
 * recipe name and cached on first use.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlType("recipe_template")]
public class RecipeTemplate
{
	[XmlAttribute("recipe_id")]
	public int recipe_id;

	[XmlAttribute("name")]
	public string recipe_name;

	[XmlAttribute("product_item_id")]
	public int product_item_id;

	[XmlAttribute("product_item_count")]
	public int product_item_count;

	[XmlAttribute("type")]
	public string type;

	[XmlArray("ingredients")]
	[XmlArrayItem("ingredient")]
	public Ingredients[] ingredient;

	public Sprite GetIcon()
	{
		// Loads only while the cache is empty, so a null result is looked up again on every call.
		if (_icon == null)
		{
			_icon = MyLoad.GetIcon(recipe_name, true);
		}
		return _icon;
	}

	private Sprite _icon;
}
