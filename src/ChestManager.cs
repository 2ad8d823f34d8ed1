/*
 * Tracks chests that have been opened and chests that were emptied and wait to return. GetChest
 * builds a chest's contents from ParseObjects once per id and caches it. CheckDestroy moves an
 * emptied chest to the despawn list and raises a despawn event. CheckSpawn, given the current
 * time, raises a spawn event for each entry older than the timeout and drops it from the list.
 */
using System.Collections.Generic;

public class ChestManager
{
    const long DESPAWN_TIMEOUT = 5 * 60; //seconds

    List<ResourceDespawed> despawnObject = new List<ResourceDespawed>();
    Dictionary<int, ChestInteract> interactObject = new Dictionary<int, ChestInteract>();

    public ChestInteract GetChest(int type, int objectUniqueId)
    {
        if (interactObject.ContainsKey(objectUniqueId))
        {
            return interactObject[objectUniqueId];
        }
        
        // An id still on the despawn list yields null, so an emptied chest can't be opened again
        // until CheckSpawn clears it.
        if (isNotDespawned(objectUniqueId))
        {
            var chest = new ChestInteract();
            chest.type = type;
			chest.objectUniqueId = objectUniqueId;
            chest.items = ParseObjects.instance.chest.GetItemSave(type);
			chest.money = ParseObjects.instance.chest.GetMoney(type);
			interactObject.Add(objectUniqueId, chest);
            return chest;
        }

        return null;
    }
	
	public bool isNotDespawned(int objectUniqueId)
	{
        return despawnObject.Find((r) => { return r.id == objectUniqueId; }) == null;
	}
	
    public void CheckDestroy(ChestInteract chest)
    {
        if (chest.items.Count <= 0)
        {
            EventDespawn(chest.objectUniqueId);
            interactObject.Remove(chest.objectUniqueId);
            // The stamp comes from MyPlayer.instance.time, so the time passed to CheckSpawn must
            // use the same clock for the timeout to hold.
            despawnObject.Add(new ResourceDespawed(chest.objectUniqueId, MyPlayer.instance.time));
        }
    }

    private void EventDespawn(int objectUniqueId)
    {
        Events.instance.Raise(new EventChestDespawn(objectUniqueId));
    }

    public void CheckSpawn(long time)
    {
        // Walking backwards lets RemoveAt drop an entry without skipping the next one. The test is
        // strict: a chest stamped at 1000 comes back at 1301, not at 1300.
        for (var i = despawnObject.Count - 1; i >= 0; i--)
        {
            var elapsed = time - despawnObject[i].time;
            if (elapsed > DESPAWN_TIMEOUT)
            {
                EventSpawn(despawnObject[i].id);
                despawnObject.RemoveAt(i);
            }
        }
    }

    private void EventSpawn(int objectUniqueId)
    {
        Events.instance.Raise(new EventChestSpawn(objectUniqueId));
    }
	
	/// <summary>
	/// This getter and the setters below hand out or replace the live collections themselves, and
	/// no copy is made here.
	/// </summary>
	public List<ResourceDespawed> GetDespawed()
	{
		return despawnObject;
	}

    public void SetDespawed(List<ResourceDespawed> despawed)
    {
        despawnObject = despawed;
    }

    public Dictionary<int, ChestInteract> GetInteractObject()
    {
        return interactObject;
    }

    public void SetInteractObject(Dictionary<int, ChestInteract> dict)
    {
		interactObject = dict;
    }
}

[System.Serializable]
public class ChestInteract
{
    public int type;
    public int objectUniqueId;
    public bool isOpen;
    public List<SavePlayerItems> items;
    public ChestTemplateMoney money;
}
