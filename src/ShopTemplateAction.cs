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

	// XmlSerializer takes no nullable attribute, so weight goes through the float below and is
	// written only when Weight has a value.
	[XmlIgnore]
	public float? Weight;

	[XmlAttribute("weight")]
	public float weight { get { return Weight ?? 0f; } set { Weight = value; } }

	public bool weightSpecified { get { return Weight.HasValue; } }
}
