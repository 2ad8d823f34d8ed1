using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drop boxes lying in the world, by id. Each box is announced with WorldEvents.DropItem when it
/// appears and with WorldEvents.DropItemDestroy when it goes, so the scene shows or removes its
/// object.
/// </summary>
public class DropBoxManager
{
    private Dictionary<int, DropBox> _boxs = new Dictionary<int, DropBox>();

    /// <summary>
    /// Saved and loaded as a whole; a save without boxes gives an empty set.
    /// </summary>
    public Dictionary<int, DropBox> boxs
    {
        get { return _boxs; }
        set { _boxs = value ?? new Dictionary<int, DropBox>(); }
    }

    /// <summary>
    /// Null for an id that is not (or no longer) in the world.
    /// </summary>
    public DropBox Get(int id)
    {
        DropBox box;
        boxs.TryGetValue(id, out box);
        return box;
    }

    /// <summary>
    /// A new box with these items at this place. The id is one above the highest in use.
    /// </summary>
    public DropBox Add(Vector3 position, List<SavePlayerItems> items)
    {
        int id = 1;
        foreach (int key in boxs.Keys)
        {
            if (key >= id)
                id = key + 1;
        }

        DropBox box = new DropBox(id, position, new List<SavePlayerItems>(items));
        boxs.Add(id, box);
        WorldEvents.DropItem(box);
        return box;
    }

    /// <summary>
    /// An emptied box leaves the world.
    /// </summary>
    public void CheckDestroy(DropBox box)
    {
        if (box.items.Count > 0)
            return;

        boxs.Remove(box.id);
        WorldEvents.DropItemDestroy(box.id);
    }

    /// <summary>
    /// Removes every box and its object, before a load or a new game.
    /// </summary>
    public void Clear()
    {
        foreach (int id in new List<int>(boxs.Keys))
        {
            WorldEvents.DropItemDestroy(id);
        }
        boxs.Clear();
    }

    /// <summary>
    /// Shows the boxes that were just loaded.
    /// </summary>
    public void Load()
    {
        foreach (DropBox box in boxs.Values)
        {
            WorldEvents.DropItem(box);
        }
    }
}
