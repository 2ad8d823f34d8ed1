/*
 * XML-attribute flags saying what an item may be used for, plus a despawn time; absent attributes
 * keep false or zero.
 */
using System.Xml.Serialization;

public class ItemProperties
{
    [XmlAttribute("is_for_attack")]
    public bool is_for_attack;

    [XmlAttribute("is_for_stone")]
    public bool is_for_stone;

    [XmlAttribute("is_for_tree")]
    public bool is_for_tree;

    [XmlAttribute("is_for_building")]
    public bool is_for_build;

    [XmlAttribute("is_for_use")]
    public bool is_for_use;

    [XmlAttribute("is_for_equip")]
    public bool is_for_equip;

	[XmlAttribute("despawn_time")]
	public long despawn_time;

}
