/*
 * Owns the placed buildings, keyed by a small integer unique id. It tracks which ids are in use so
 * that new buildings can reuse gaps, and it keeps a list of expiry times for temporary buildings.
 * Spawning and despawning go through WorldEvents. CheckDespawn removes buildings whose expiry has
 * passed. Buildings loaded through SetBuildings need Load afterwards, so that the id list is
 * rebuilt and spawn events fire before any new id is allocated.
 */
using System.Collections.Generic;
using UnityEngine;
using Survival.Building;

public class BuildingManager {
    /// <summary>
    /// This holds the unique ids currently in use, kept in step with the buildings dictionary.
    /// </summary>
    private readonly List<int> pullItemId = new List<int>();

    public List<ResourceDespawed> despawnList = new List<ResourceDespawed>();
    public Dictionary<int, BuildingTemplate> buildings = new Dictionary<int, BuildingTemplate>();

    public void Load() {
        pullItemId.Clear();
        foreach (int uniqueId in buildings.Keys) {
            BuildingTemplate template = buildings[uniqueId];
            pullItemId.Add(template.buildingUniqueId);
            WorldEvents.BuildingSpawn(template);
        }
    }

    public void Clear() {
        foreach (int id in pullItemId) {
            WorldEvents.BuildingDespawn(id);
        }
        pullItemId.Clear();
        buildings.Clear();
    }

    /// <summary>
    /// Unknown item ids are ignored. A non-zero despawn_time schedules removal at
    /// MyPlayer.instance.time plus that amount.
    /// </summary>
    public void BuildingSpawn(int buildingId, int clickObjectId, Vector3 pos, int heading) {
        ItemTemplate item = ParseObjects.instance.items.GetTemplate(buildingId);
        if (item == null) {
            return;
        }
        BuildingTemplate template = new BuildingTemplate();
        template.buildingUniqueId = GetNewObjectId();
        template.buildingId       = buildingId;
        template.childId          = clickObjectId;
        template.pos              = (SerializableVector3)pos;
        template.heading          = heading;
        template.currentHp        = item.durability;
        buildings.Add(template.buildingUniqueId, template);
        if (item.properties.despawn_time != 0) {
            despawnList.Add(new ResourceDespawed(template.buildingUniqueId, MyPlayer.instance.time + item.properties.despawn_time));
        }
        WorldEvents.BuildingSpawn(template);
    }

    public void BuildingDespawn(int id) {
        WorldEvents.BuildingDespawn(id);
        ClearId(id);
        buildings.Remove(id);
        despawnList.RemoveAll(r => r.id == id);
    }

    /// <summary>
    /// Iterates backwards so that RemoveAt does not skip the following entry.
    /// </summary>
    public void CheckDespawn(long time) {
        for (int i = despawnList.Count - 1; i >= 0; i--) {
            if (despawnList[i].time <= time) {
                WorldEvents.BuildingDespawn(despawnList[i].id);
                pullItemId.Remove(despawnList[i].id);
                buildings.Remove(despawnList[i].id);
                despawnList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Sorts the used ids and returns the first gap after the lowest one. For example, [1, 2, 4]
    /// gives 3, [1, 2, 3] gives 4, and an empty list gives 1. Ids below the lowest are not reused,
    /// so [2, 3] gives 4. The new id is recorded before it is returned.
    /// </summary>
    private int GetNewObjectId() {
        if (pullItemId.Count == 0) {
            pullItemId.Add(1);
            return pullItemId[pullItemId.Count - 1];
        }
        pullItemId.Sort((int v1, int v2) => v1.CompareTo(v2));
        for (int i = 0; i < pullItemId.Count - 1; i++) {
            if (pullItemId[i + 1] - pullItemId[i] > 1) {
                pullItemId.Add(pullItemId[i] + 1);
                return pullItemId[pullItemId.Count - 1];
            }
        }
        pullItemId.Add(pullItemId[pullItemId.Count - 1] + 1);
        return pullItemId[pullItemId.Count - 1];
    }

    private void ClearId(int id) {
        pullItemId.Remove(id);
    }

    /// <summary>
    /// Returns the live dictionary, so changes made by callers affect this manager directly.
    /// </summary>
    public Dictionary<int, BuildingTemplate> GetBuildings() {
        return buildings;
    }

    public void SetBuildings(Dictionary<int, BuildingTemplate> dict) {
        buildings = dict;
    }

    public List<ResourceDespawed> GetDespawed() {
        return despawnList;
    }

    public void SetDespawed(List<ResourceDespawed> despawed) {
        despawnList = despawed;
    }
}
