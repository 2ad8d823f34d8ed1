/*
 * XML mapping for one drop_item entry: an id with an amount.
 */
using System.Xml.Serialization;

[XmlType("drop_item")]
public class NPCTemplateDropItem
{
	public NPCTemplateDropItem ()
	{
	}
	[XmlAttribute("id")]
	public int id;

	[XmlAttribute("amount")]
	public int amount;
}
