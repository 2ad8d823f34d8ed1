/*
 * add_money shop entry giving an amount of a currency under a name. Unlike add_item, the amount
 * has no default, so a missing attribute leaves it at zero.
 */
using System.Xml.Serialization;

[XmlType("add_money")]
public class ShopTemplateActionsMoney : ShopTemplateAction
{
	public ShopTemplateActionsMoney()
	{
	}

	public ShopTemplateActionsMoney(string name, Currency currency, int amount) : base(name)
	{
		this.currency = currency;
		this.amount = amount;
	}

	public override string ToString()
	{
		// A Weight without a value prints as an empty string.
		return string.Format("{0} {1} {2} {3}", new object[]
		{
			this.name,
			this.currency,
			this.amount,
			this.Weight
		});
	}

	[XmlAttribute("currency")]
	public Currency currency;

	[XmlAttribute("amount")]
	public int amount;
}
