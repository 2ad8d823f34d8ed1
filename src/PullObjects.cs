using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of scene objects made from prefabs kept in Resources, keyed by the prefab name. Get hands
/// out an inactive object, taken from the pool or made anew, and the caller places and activates
/// it; Return deactivates an object and keeps it for the next Get of the same name.
/// </summary>
public static class PullObjects
{
    /// <summary>
    /// Free objects by prefab name.
    /// </summary>
    private static Dictionary<string, List<GameObject>> pull = new Dictionary<string, List<GameObject>>();

    /// <summary>
    /// Inactive holder of the free objects, so a new copy does not wake up before the caller has
    /// placed it.
    /// </summary>
    private static Transform root;

    private static Transform Root
    {
        get
        {
            if (root == null)
            {
                GameObject go = new GameObject("PullObjects");
                go.SetActive(false);
                root = go.transform;
            }
            return root;
        }
    }

    /// <summary>
    /// An inactive object with no parent, named as the prefab, or null when no prefab has that
    /// name.
    /// </summary>
    public static GameObject Get(string name)
    {
        GameObject obj = null;
        List<GameObject> list;
        if (pull.TryGetValue(name, out list))
        {
            // Objects destroyed while they waited (e.g. with their scene) are dropped.
            while (obj == null && list.Count > 0)
            {
                obj = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
            }
        }

        if (obj == null)
        {
            GameObject prefab = Resources.Load<GameObject>(name);
            if (prefab == null)
            {
                return null;
            }
            obj = Object.Instantiate(prefab, Root);
            obj.name = name;
        }

        // Deactivated while still under the inactive holder, so no message runs until the caller
        // activates it.
        obj.SetActive(false);
        obj.transform.SetParent(null, false);
        return obj;
    }

    /// <summary>
    /// Deactivates the object, takes it from its parent and keeps it. worldPositionStays is passed
    /// on to SetParent. An object already in the pool is not added twice.
    /// </summary>
    public static void Return(GameObject obj, bool worldPositionStays = true)
    {
        if (obj == null)
        {
            return;
        }

        List<GameObject> list;
        if (!pull.TryGetValue(obj.name, out list))
        {
            list = new List<GameObject>();
            pull.Add(obj.name, list);
        }
        if (list.Contains(obj))
        {
            return;
        }

        obj.SetActive(false);
        obj.transform.SetParent(Root, worldPositionStays);
        list.Add(obj);
    }
}
