/*
 * Pairs a stat with an integer value, both read from XML attributes.
 */
using UnityEngine;
using System.Xml.Serialization;

public class ItemActions
{
	[XmlAttribute("stat")]
	public StatEnum stat;
	
	[XmlAttribute("value")]
	public int value;
}
