/*
 * Loads creature templates from XML, either from a file or from a Resources text asset with
 * npc_templates as the root. Templates are looked up by numeric id or by name, and PrintArray logs
 * the count and each name.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("npc_templates")]
public class NPCCollection
{
    public NPCCollection()
	{
	}


	public static NPCCollection Load(string path)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(NPCCollection));
		using( FileStream stream = new FileStream( path, FileMode.Open ) )
		{
           
            return serializer.Deserialize(stream) as NPCCollection;
		}
	}

	public static NPCCollection LoadFromTextAsset(string path)
	{
		TextAsset asset = Resources.Load<TextAsset>(path);
		return LoadFromText(asset.text);
	}

	public static NPCCollection LoadFromText(string text)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(NPCCollection), new XmlRootAttribute("npc_templates"));
		return serializer.Deserialize(new StringReader(text)) as NPCCollection;
	}

    [XmlElement("npc_template")]
    public NPCTemplate[] NPCs;

    public NPCTemplate GetTemplate(int id)
    {
        // Array.Find returns the first match, or null when no creature has that id.
        return Array.Find(this.NPCs, r => r.npc_id == id);
    }

    public NPCTemplate GetTemplate(string name)
    {
        // CompareTo returns 0 when the names are equal; the first template with an equal name
        // wins.
        return Array.Find(this.NPCs, r => r.name.CompareTo(name) == 0);
    }

	public void PrintArray()
	{	
        Debug.Log("NPCCollection Count:" + NPCs.Length);
        foreach (NPCTemplate value in this.NPCs) {
            string text = string.Empty;
            text += " name " + value.name;
            
            Debug.Log(text);
		}
	}
}
