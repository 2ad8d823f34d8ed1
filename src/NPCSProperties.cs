/*
 * Spawn, distance and timing settings for an NPC, read from XML attributes.
 */
using System.Xml.Serialization;

public class NPCSProperties
{
	[XmlAttribute("spawn_radius")]
	public int spawn_radius;
	
	[XmlAttribute("stopping_distance")]
	public int stopping_distance;
	
	[XmlAttribute("danger_distance")]
	public int danger_distance;
	
	[XmlAttribute("despawn_delay")]
	public int despawn_delay;
	
	/// <summary>
	/// Stays 300 when the attribute is absent.
	/// </summary>
	[XmlAttribute("respawn_time")]
	public int respawn_time = 300;
}
