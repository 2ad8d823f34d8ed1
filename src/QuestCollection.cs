/*
 * Loads the quests from a Resources text asset with quest_templates as the root. Quests are looked
 * up by id or listed by what their objective counts; a quest's reward and follow-up quests are
 * read by its id.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("quest_templates")]
public class QuestCollection
{
	[XmlElement("quest_template")]
	public QuestsTemplate[] QuestsTemplate = new QuestsTemplate[0];

	public static QuestCollection LoadFromTextAsset(string path)
	{
		TextAsset asset = Resources.Load<TextAsset>(path);
		return LoadFromText(asset.text);
	}

	public static QuestCollection LoadFromText(string text)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(QuestCollection), new XmlRootAttribute("quest_templates"));
		return serializer.Deserialize(new StringReader(text)) as QuestCollection;
	}

	/// <summary>
	/// Null when no quest has this id.
	/// </summary>
	public QuestsTemplate GetTemplate(int id)
	{
		return Array.Find(QuestsTemplate, r => r.id == id);
	}

	public QuestsTemplate[] GetTemplate(QuestsType thing)
	{
		return Array.FindAll(QuestsTemplate, r => r.objective.thing == thing);
	}

	/// <summary>
	/// 0 for an unknown id.
	/// </summary>
	public int GetReward(int id)
	{
		QuestsTemplate template = GetTemplate(id);
		return template != null ? template.reward : 0;
	}

	/// <summary>
	/// Null for an unknown id or a quest that leads nowhere.
	/// </summary>
	public NextQuest[] GetNextQuest(int id)
	{
		QuestsTemplate template = GetTemplate(id);
		return template != null ? template.nextQuests : null;
	}
}
