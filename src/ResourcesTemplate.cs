/*
 * XML resource_template: the tag that world objects of this resource carry, and its action.
 */
using System.Xml.Serialization;

[XmlType("resource_template")]
public class ResourcesTemplate
{
	[XmlAttribute("tag")]
	public string tag;

	[XmlElement("action")]
	public ResourcesAction Action;
}
