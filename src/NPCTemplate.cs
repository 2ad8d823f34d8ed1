/*
 * XML description of an NPC: id, name, AI, stats, properties and drops.
 */
using System.Xml.Serialization;

[XmlTypeAttribute("npc_template")]
public class NPCTemplate
{
	[XmlAttribute("npc_id")]
	public int npc_id;
	
	[XmlAttribute("name")]
	public string name;

	public NPCAI ai;

	public NPCStats stats;
	
	public NPCSProperties properties;
	
	[XmlElement("drop_item")]
	public NPCTemplateDropItem[] drop_item = new NPCTemplateDropItem[0];



	public string GetNameLocalization()
	{
		// Passes the name prefixed with # as the lookup key.
		return Localization.GetText("#" + name );
	}
}
