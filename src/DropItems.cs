using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene side of the drop boxes. Items the player drops become a box at the player's place, and
/// each box in DropBoxManager is shown as a pooled "DropBox" object that carries its id.
/// </summary>
public class DropItems : MonoBehaviour
{
    /// <summary>
    /// Prefab name of a box object (DropboxController, tag "DropboxController").
    /// </summary>
    public const string PREFAB = "DropBox";

    private Dictionary<int, DropboxController> objects = new Dictionary<int, DropboxController>();

    void Start()
    {
        Events.instance.AddListener<EventPlayerDropItem>(ListenerPlayerDropItem);
        Events.instance.AddListener<EventDropItem>(ListenerDropItem);
        Events.instance.AddListener<EventDropItemDestroy>(ListenerDropItemDestroy);
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<EventPlayerDropItem>(ListenerPlayerDropItem);
        Events.instance.RemoveListener<EventDropItem>(ListenerDropItem);
        Events.instance.RemoveListener<EventDropItemDestroy>(ListenerDropItemDestroy);
    }

    void ListenerPlayerDropItem(EventPlayerDropItem arg)
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player == null || arg.items.Count == 0)
            return;

        MyPlayer.instance.dropBox.Add(player.transform.position, arg.items);
    }

    void ListenerDropItem(EventDropItem arg)
    {
        // A box already shown (announced again by a load) keeps its object.
        if (objects.ContainsKey(arg.box.id))
            return;

        GameObject obj = PullObjects.Get(PREFAB);
        if (obj == null)
            return;

        obj.transform.position = arg.box.position;
        obj.transform.parent = transform;
        DropboxController controller = obj.GetComponent<DropboxController>();
        controller.id = arg.box.id;
        obj.SetActive(true);
        objects.Add(arg.box.id, controller);
    }

    void ListenerDropItemDestroy(EventDropItemDestroy arg)
    {
        DropboxController controller;
        if (!objects.TryGetValue(arg.id, out controller))
            return;

        objects.Remove(arg.id);
        if (controller != null)
            PullObjects.Return(controller.gameObject, false);
    }
}
