/*
 * XML ingredient of a recipe: an item template id and how many of it one craft uses.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class Ingredients
{
	[XmlAttribute("item_id")]
	public int item_id;

	[XmlAttribute("item_count")]
	public int item_count;
}
