/*
 * XML-serializable description of a chest: an id attribute, an add_money element giving a money
 * type with min and max bounds, and actions elements that each hold add_item entries.
 */
using System.Xml.Serialization;
using System;

[XmlTypeAttribute("chest_template")]
public class ChestTemplate
{
	[XmlAttribute("id")]
	public int id;
	
	[XmlElement("add_money")]
	public ChestTemplateActionAddMoney money;
	
	[XmlElement("actions")]
	public ChestTemplateAction[] actions;
}

[XmlTypeAttribute("actions")]
public class ChestTemplateAction
{
	[XmlElement("add_item")]
	public ChestTemplateActionAddItem[] items = new ChestTemplateActionAddItem[0];
}

[XmlTypeAttribute("add_money")]
public class ChestTemplateActionAddMoney
{
	[XmlAttribute("type")]
	public int type;
	
	[XmlAttribute("min")]
	public int min;
	
	[XmlAttribute("max")]
	public int max;
		
	
}

/// <summary>
/// A plain type and count pair with no XML attribute names of its own.
/// </summary>
[Serializable()]
public class ChestTemplateMoney
{
	public int type;
	public int count;
	
}
