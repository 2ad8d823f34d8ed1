/*
 * Loads the craft recipes from a Resources text asset with recipe_templates as the root. Recipes
 * are looked up by id, or listed by their type (the craft tab's page), in file order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("recipe_templates")]
public class RecipeCollection
{
	[XmlElement("recipe_template")]
	public RecipeTemplate[] Recipes = new RecipeTemplate[0];

	public static RecipeCollection LoadFromTextAsset(string path)
	{
		TextAsset asset = Resources.Load<TextAsset>(path);
		return LoadFromText(asset.text);
	}

	public static RecipeCollection LoadFromText(string text)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(RecipeCollection), new XmlRootAttribute("recipe_templates"));
		return serializer.Deserialize(new StringReader(text)) as RecipeCollection;
	}

	/// <summary>
	/// Null when no recipe has this id.
	/// </summary>
	public RecipeTemplate GetRecipeById(int id)
	{
		return Array.Find(Recipes, r => r.recipe_id == id);
	}

	/// <summary>
	/// Every recipe of this type; an empty list for an unknown type.
	/// </summary>
	public List<RecipeTemplate> GetRecipeTemplate(string type)
	{
		return new List<RecipeTemplate>(Array.FindAll(Recipes, r => r.type == type));
	}
}
