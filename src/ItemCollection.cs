/*
 * Loads item templates from XML and looks them up by id or name. LoadFromTextAsset reads a Unity
 * Resources text asset and passes its text to LoadFromText, which deserializes with an explicit
 * item_templates root. Each lookup scans Items in order and returns the first match.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System;

[XmlTypeAttribute("item_templates")] 
public class ItemCollection
{
    [XmlElement("item_template")]
    public ItemTemplate[] Items;
	
    /// <summary>
    /// Returns null-reference failure if the resource path is missing, since the asset is used
    /// unchecked.
    /// </summary>
    public static ItemCollection LoadFromTextAsset(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        return LoadFromText(asset.text);
    }
	
    public static ItemCollection LoadFromText(string text)
    {
        XmlSerializer ser = new XmlSerializer(typeof(ItemCollection), new XmlRootAttribute("item_templates"));
        return ser.Deserialize(new StringReader(text)) as ItemCollection;
    }
	
	public ItemTemplate GetTemplate( int id )
	{
		// Returns null when no template has this id, and Array.Find throws if Items is null.
		return Array.Find<ItemTemplate>( Items, delegate( ItemTemplate r ) {
			return r.itemId == id;
		});
	}
	public ItemTemplate GetTemplate( string name )
	{
		return Array.Find<ItemTemplate>( Items , delegate( ItemTemplate r) {
			return r.itemName.CompareTo( name ) == 0;
		} );
	}
	public int GetIdByName( string name )
	{
		ItemTemplate item = Array.Find<ItemTemplate>( Items , delegate( ItemTemplate r ) {
			return r.itemName == name;
		});
		// Zero stands for no match, so a real id of 0 looks the same as a miss.
		return item != null ? item.itemId : 0;
	}
	public string GetNameById( int id )
	{
		ItemTemplate item = GetTemplate( id );
		// An empty string means no template has this id.
		return item != null? item.itemName:string.Empty;
	}
	
	public void PrintArray(  )
	{
		Debug.Log("ItemCollection Count:" + Items.Length);
		foreach( ItemTemplate t in Items )
		{
			string str = string.Empty;
			str += " itemId " + t.itemId;
			str += " itemName " + t.itemName;
			str += " slot " + t.slot;
			str += " max_stack " + t.max_stack;
			str += " actions " + t.actions.Length;
			foreach( ItemActions a in t.actions ) 
			{
				// Stat names follow the count directly, with no separator between them.
				str += a.stat.ToString();
			}
			Debug.Log(str);
		}
	}
}
