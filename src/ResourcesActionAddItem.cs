/*
 * XML add_item entry for a resource drop: an item id, an amount and three separate chance values
 * read as plain integers.
 */
using System.Xml.Serialization;

[XmlType("add_item")]
public class ResourcesActionAddItem
{
	[XmlAttribute("item_id")]
	public int item_id;

	[XmlAttribute("amount")]
	public int amount;

	[XmlAttribute("chance")]
	public int chance;

	[XmlAttribute("chance_other")]
	public int chance_other;

	[XmlAttribute("chance_arm")]
	public int chance_arm;
}
