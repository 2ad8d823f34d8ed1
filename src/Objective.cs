/*
 * XML-mapped quest objective: a thing type, a template id and a required count.
 */
using System.Xml.Serialization;

public class Objective
{
	[XmlAttribute("thing")]
	public QuestsType thing;

	[XmlAttribute("template_id")]
	public int template_id;

	[XmlAttribute("count")]
	public int count;
}
