using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Items lying in the world or kept in a player chest. Saved with BinaryFormatter, so the position
/// is kept as a SerializableVector3.
/// </summary>
[Serializable]
public class DropBox
{
    public int id;
    public SerializableVector3 position;
    public List<SavePlayerItems> items;

    public DropBox(int id, Vector3 position, List<SavePlayerItems> items)
    {
        this.id = id;
        this.position = position;
        this.items = items;
    }
}
