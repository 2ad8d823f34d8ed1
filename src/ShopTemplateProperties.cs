/*
 * XML properties element of a shop entry: its icon sprite name and the localization keys of its
 * name and description, used when the entry is not a single item.
 */
using System.Xml.Serialization;

public class ShopTemplateProperties
{
	[XmlAttribute("icon")]
	public string icon = string.Empty;

	[XmlAttribute("name")]
	public string name = string.Empty;

	[XmlAttribute("description")]
	public string description = string.Empty;
}
