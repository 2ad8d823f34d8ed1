/*
 * Stat name and integer value, both read from XML attributes.
 */
using UnityEngine;
using System.Xml.Serialization;


	
public class ItemStat
{
	[XmlAttribute("name")]
    public StatEnum name;
	
    [XmlAttribute("value")]
    public int value;
}
