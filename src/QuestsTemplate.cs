/*
 * XML quest_template: the quest's id, its text (a localization key), the gold it pays, its
 * objective, the quests that must be done before it shows, and the quests it leads to.
 */
using System.Xml.Serialization;

[XmlType("quest_template")]
public class QuestsTemplate
{
	[XmlAttribute("id")]
	public int id;

	[XmlAttribute("text")]
	public string text;

	[XmlAttribute("reward")]
	public int reward;

	public Objective objective;

	[XmlElement("prev_quest")]
	public PrevQuest[] prevQuests;

	[XmlElement("next_quest")]
	public NextQuest[] nextQuests;
}

[XmlType("prev_quest")]
public class PrevQuest
{
	[XmlAttribute("id")]
	public int id;
}

[XmlType("next_quest")]
public class NextQuest
{
	[XmlAttribute("id")]
	public int id;
}
