/*
 * Tracks gathering on world resource objects, keyed by a unique object id. It caches a
 * ResourcesAction per object, applies hits through DoAction, rolls item drops in AddItem, and
 * despawns an object once its remaining repeats reach zero. Despawned ids are stored with the
 * player's time, and CheckResources raises respawn events once the timeout passes. Callers go
 * through GetResourceActions, then DoAction, then AddItem and CheckDespawn, because the drop roll
 * depends on the action count that DoAction increases.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceManager {

    /// <summary>
    /// Drop-chance multipliers for successive hits, repeating every four actions.
    /// </summary>
    private float[] repeatChance = {1f, 0.9f, 0.7f, 1f};
    private const int MAX_CHANCE = 100;
    /// <summary>
    /// Compared against differences of MyPlayer.instance.time, so the timeout is 300 in that
    /// clock's units.
    /// </summary>
    private const long DESPAWN_TIMEOUT = 5 * 60;

    private List<ResourceDespawed> despawnResource = new List<ResourceDespawed>();
    private Dictionary<int, ResourcesAction> resourceActions = new Dictionary<int, ResourcesAction>();

    public ResourceManager() {
        
    }

    public ResourcesAction GetResourceActions(int objectUniqueId, string tag) {
        // The cached action carries this object's hit state, repeat_count and action_count, from
        // one call to the next.
        if (resourceActions.ContainsKey(objectUniqueId)) {
            return resourceActions[objectUniqueId];
        }

        if (isNotDespawned(objectUniqueId)) {
            var action = ParseObjects.instance.resources.GetResourceAction(tag);
            resourceActions.Add(objectUniqueId, action);
            return action;
        }

        // Despawned objects get null, which DoAction treats as a failed action.
        return null;
    }

    public bool isNotDespawned(int objectUniqueId) {
        return despawnResource.Find(r => r.id == objectUniqueId) == null;
    }

    public bool DoAction(ResourcesAction action, string tag, byte selectAction,int damage) {
        if (action == null)
            return false;

        // A hit only counts when the chosen action id matches this resource's action id.
        if (action.id != selectAction)
            return false;

        action.repeat_count -= damage;
        action.action_count++;

        WorldEvents.AttackObject(Localization.GetText("#"+tag), action.repeat_count, action.repeat_max);

        return true;
    }

    public void CheckDespawn(ResourcesAction action, int objectUniqueId) {
        // An object despawns only when it is depleted and has despawn enabled; its cache entry is
        // dropped, so the next lookup after respawn calls ParseObjects again.
        if (action.repeat_count <= 0 && action.despawn != null && action.despawn.enable) {
            GenEventResourceDespawn(objectUniqueId);
            resourceActions.Remove(objectUniqueId);
            despawnResource.Add(new ResourceDespawed(objectUniqueId, MyPlayer.instance.time));
        }
    }

    public List<ResourceAddItem> AddItem(ResourcesAction action, byte weapon) {
        var chance = 0;
        var drops = new List<ResourceAddItem>();

        if (action.drop_all) {
            foreach (var item in action.add_item) {
                // The integer Random.Range excludes its upper bound, so the roll is 0 to 99, and a
                // chance of 100 or more always drops.
                chance = Random.Range(0, MAX_CHANCE);
                if (item.chance < chance)
                    continue;

                drops.Add(new ResourceAddItem(item.item_id, item.amount));
            }

            return drops;
        }

        var index = Random.Range(0, action.add_item.Length);
        var drop = action.add_item[index];

        var chanceItem = ChanceWeapon(drop, weapon);

        // Because DoAction has increased action_count, hits 1, 2, 3 and 4 use 1, 0.9, 0.7 and 1,
        // and hit 5 starts the cycle again. For example, chance_arm 50 on the third hit becomes
        // 35, so rolls 0 to 35 drop, which is 36 out of 100.
        var repeat = ((action.action_count - 1) % repeatChance.Length);
        chanceItem *= repeatChance[repeat];

        chance = Random.Range(0, MAX_CHANCE);
        // In this branch a failed roll returns null, not an empty list.
        if (chanceItem < chance)
            return null;

        drops.Add(new ResourceAddItem(drop.item_id, drop.amount));

        return drops;
    }

    /// <summary>
    /// Weapon code 0 picks chance and 1 picks chance_other; 2 and any other value pick chance_arm.
    /// </summary>
    private float ChanceWeapon(ResourcesActionAddItem item, byte weapon) {
        switch (weapon) {
            case 0:
                return item.chance;
            case 1:
                return item.chance_other;
            case 2:
                return item.chance_arm;
        }

        return item.chance_arm;
    }

    public bool ItemInAction(ResourcesAction action, int id) {

        foreach (var item in action.add_item) {
            if (item.item_id == id)
                return true;
        }

        return false;
    }

    private void GenEventResourceDespawn(int objectUniqueId) {
        Events.instance.Raise(new EventResourceDespawn(objectUniqueId));
    }

    public void CheckResources(long time) {
        // Walks backwards so that RemoveAt does not shift entries that have not been checked yet.
        for (int d = despawnResource.Count - 1; d >= 0; d--) {

            var elapsed = time - despawnResource[d].time;
            if (elapsed > DESPAWN_TIMEOUT) {
                EventResourceSpawn(despawnResource[d].id);
                despawnResource.RemoveAt(d);
            }
        }
    }

    private void EventResourceSpawn(int objectUniqueId) {
        Events.instance.Raise(new EventResourceSpawn(objectUniqueId));
    }

    public List<ResourceDespawed> GetDespawed() {
        return despawnResource;
    }

    public void SetDespawed(List<ResourceDespawed> despawed) {
        despawnResource = despawed;
    }
}

[System.Serializable]
public class ResourceDespawed {
    public int id;
    public long time;

    public ResourceDespawed(int id, long time) {
        this.id = id;
        this.time = time;
    }
}

public class ResourceAddItem {
    public int id;
    public int count;

    public ResourceAddItem(int id, int count) {
        this.id = id;
        this.count = count;
    }
}
