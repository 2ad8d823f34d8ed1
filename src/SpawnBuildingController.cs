/*
 * Keeps a list of placed building blocks in step with building spawn and despawn events, and polls
 * building despawn on a timer. Init must run to start both. A spawn event asks BuildScript to
 * create a block under parent and records it. A despawn event finds the block by uniqueId, returns
 * its GameObject to the pool and drops it from the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Survival.Building;

public class SpawnBuildingController : MonoBehaviour
{
	private const float WAIT_TIME = 5f;

	private static SpawnBuildingController _instance;

	public Transform parent;

	public BuildScript buildScript;

	public List<BuildBlock> buildings = new List<BuildBlock> ();

	public static SpawnBuildingController instance
	{
		get {
			// Looked up once with FindObjectOfType and then cached; it stays null if the scene has
			// no such controller.
			if (_instance == null)
			{
				_instance = FindObjectOfType<SpawnBuildingController>();
			}
			
			return _instance;
		}
	}

	public void Init() {
		StartCoroutine (CheckTimeDespawn ());
		Events.instance.AddListener<EventBuildingSpawn> (BuildingSpawnListener);
		Events.instance.AddListener<EventBuildingDespawn> (BuildingDespawnListener);
	}

	#region Clear
	void OnDestroy () {
		Events.instance.RemoveListener<EventBuildingSpawn> (BuildingSpawnListener);
		Events.instance.RemoveListener<EventBuildingDespawn> (BuildingDespawnListener);
	}
	#endregion Clear

	#region SpawnManipulation
	void BuildingSpawnListener(EventBuildingSpawn arg) {
		var bb = buildScript.BuildingSpawn (arg.building, parent);
		if (bb == null)
			return;
		this.buildings.Add (bb);
	}
	void BuildingDespawnListener(EventBuildingDespawn arg) {
		// Find returns the first block with this id, so each event removes only one entry.
		var bb = buildings.Find (r => r.uniqueId == arg.id);
		if (bb == null)
			return;
		PullObjects.Return (bb.gameObject, true);
		this.buildings.Remove (bb);
	}
	#endregion SpawnManipulation

	#region Despawn
	IEnumerator CheckTimeDespawn ()
	{
		while (true) {
			MyPlayer.instance.buildings.CheckDespawn (MyPlayer.instance.time);
			yield return new WaitForSeconds (WAIT_TIME);
		}
	}
	#endregion Despawn

	#region Utility
	public BuildBlock GetBuildBlock(int id) {
		return buildings.Find (r => r.uniqueId == id);
	}
	#endregion Utility
}
