/*
 * Combat and movement numbers for an NPC, read from XML attributes; only attack_speed is
 * fractional.
 */
using System.Xml.Serialization;

public class NPCStats
{
	[XmlAttribute("max_hp")]
	public int max_hp;
	
	[XmlAttribute("walk_speed")]
	public int walk_speed;
	[XmlAttribute("run_speed")]
	public int run_speed;
	[XmlAttribute("attack")]
	public int attack;
	[XmlAttribute("attack_speed")]
	public float attack_speed;
}
