/*
 * XML mapping for one add_item entry of a chest action: an item id with the amount to grant.
 */
using System.Xml.Serialization;

//Действия добавлени итема
[XmlType("add_item")]
public class ChestTemplateActionAddItem
{
	public ChestTemplateActionAddItem ()
	{
	}
	/// <summary>
	/// имя шаблона итема
	/// </summary>
	[XmlAttribute("item_id")]
	public int item_id;

	[XmlAttribute("amount")]
	public int amount;
}
