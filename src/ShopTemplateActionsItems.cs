/*
 * add_item shop entry naming an item and its amount. The amount defaults to 1 when the attribute
 * is missing.
 */
using System.Xml.Serialization;

[XmlType("add_item")]
public class ShopTemplateActionsItems : ShopTemplateAction
{
	public ShopTemplateActionsItems()
	{
	}

	public ShopTemplateActionsItems(string name, int amount) : base(name)
	{
		this.amount = amount;
	}

	public override string ToString()
	{
		return string.Format("{0} {1} {2}", this.name, this.amount, this.Weight);
	}

	[XmlAttribute("amount")]
	public int amount = 1;
}
