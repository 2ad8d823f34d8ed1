/*
 * XML action of a world resource: how it is worked (id 0 by hand, 1 with a tool: an axe for a
 * tree, a pick for a stone), how many hit points it has (repeat_max; repeat_count is what is left),
 * what it drops, and whether it leaves the world when worn down. ResourceManager keeps one copy
 * per object and wears it down, so the collection hands out copies.
 */
using System.Xml.Serialization;

public class ResourcesAction
{
	[XmlAttribute("id")]
	public byte id;

	[XmlAttribute("repeat_max")]
	public int repeat_max;

	/// <summary>
	/// Not in the XML: a copy starts at repeat_max.
	/// </summary>
	[XmlIgnore]
	public int repeat_count;

	/// <summary>
	/// Hits taken so far; a copy starts at 0.
	/// </summary>
	[XmlIgnore]
	public int action_count;

	/// <summary>
	/// Every add_item rolls its own chance on each hit, instead of one drawn at random.
	/// </summary>
	[XmlAttribute("drop_all")]
	public bool drop_all;

	/// <summary>
	/// Each hit does 1 damage whatever the player holds.
	/// </summary>
	[XmlAttribute("use_hp")]
	public bool use_hp;

	[XmlAttribute("is_stone")]
	public bool is_stone;

	[XmlAttribute("is_tree")]
	public bool is_tree;

	public ResourcesActionDespawn despawn;

	[XmlElement("add_item")]
	public ResourcesActionAddItem[] add_item = new ResourcesActionAddItem[0];

	/// <summary>
	/// A fresh copy at full hit points; the drop list is shared, since nothing changes it.
	/// </summary>
	public ResourcesAction Copy()
	{
		ResourcesAction copy = (ResourcesAction)MemberwiseClone();
		copy.repeat_count = repeat_max;
		copy.action_count = 0;
		return copy;
	}
}

/// <summary>
/// Whether a worn-down resource leaves the world until it respawns.
/// </summary>
public class ResourcesActionDespawn
{
	[XmlAttribute("enable")]
	public bool enable;
}
