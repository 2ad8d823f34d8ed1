/*
 * Shared base for shop add entries: a name attribute and an optional weight that stays without a
 * value unless set.
 */
using System.Xml.Serialization;

public abstract class ShopTemplateAction
{
	protected ShopTemplateAction()
	{
	}

	protected ShopTemplateAction(string name)
	{
		this.name = name;
	}

	[XmlAttribute("name")]
	public string name;

	[XmlAttribute("weight")]
	public float? Weight;
}
