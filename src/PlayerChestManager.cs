using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The contents of the chests the player built, by the chest building's unique id. A chest holds
/// one entry per cell, up to MAX_SIZE.
/// </summary>
public class PlayerChestManager
{
    public const int MAX_SIZE = 25;

    public Dictionary<int, DropBox> boxs = new Dictionary<int, DropBox>();

    /// <summary>
    /// A chest not seen before starts empty.
    /// </summary>
    public DropBox Get(int id)
    {
        DropBox box;
        if (!boxs.TryGetValue(id, out box))
        {
            box = new DropBox(id, Vector3.zero, new List<SavePlayerItems>());
            boxs.Add(id, box);
        }
        return box;
    }

    public bool CheckAdd(int id, SavePlayerItems item)
    {
        return Get(id).items.Count < MAX_SIZE;
    }

    /// <summary>
    /// The item goes in as it is, taking a cell; it is no longer worn.
    /// </summary>
    public void Add(int id, SavePlayerItems item)
    {
        item.isEquipped = false;
        Get(id).items.Add(item);
    }

    /// <summary>
    /// item is the very entry taken from Get(id).items.
    /// </summary>
    public void Delete(int id, SavePlayerItems item)
    {
        Get(id).items.Remove(item);
    }
}
