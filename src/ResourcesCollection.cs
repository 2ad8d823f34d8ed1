/*
 * Loads the world resources from a Resources text asset with resource_templates as the root.
 * They are looked up by the tag of the world object; any other tag (animals, chests, buildings)
 * gives null.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("resource_templates")]
public class ResourcesCollection
{
	[XmlElement("resource_template")]
	public ResourcesTemplate[] Resources = new ResourcesTemplate[0];

	public static ResourcesCollection LoadFromTextAsset(string path)
	{
		TextAsset asset = UnityEngine.Resources.Load<TextAsset>(path);
		return LoadFromText(asset.text);
	}

	public static ResourcesCollection LoadFromText(string text)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(ResourcesCollection), new XmlRootAttribute("resource_templates"));
		return serializer.Deserialize(new StringReader(text)) as ResourcesCollection;
	}

	public ResourcesTemplate GetResource(string tag)
	{
		return Array.Find(Resources, r => r.tag == tag);
	}

	/// <summary>
	/// A new copy of the tag's action on each call, null for a tag that is no resource.
	/// </summary>
	public ResourcesAction GetResourceAction(string tag)
	{
		ResourcesTemplate template = GetResource(tag);
		return template != null ? template.Action.Copy() : null;
	}
}
