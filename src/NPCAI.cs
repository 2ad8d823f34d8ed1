/*
 * Holds an NPC's AI type, read from a type attribute.
 */
using System.Xml.Serialization;

public class NPCAI
{
	[XmlAttribute("type")]
	public NPCAIEnum type;
}
