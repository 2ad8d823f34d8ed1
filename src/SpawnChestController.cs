/*
 * Chest version of the shared spawn controller: it collects LootChest objects and forwards chest
 * spawn and despawn events by unique id. MyPlayer.instance.chests supplies the despawned list, the
 * despawn check and the periodic CheckSpawn. Without cell loading it takes every active LootChest
 * in the scene at Init; with it, each loaded cell contributes its LootChest children, inactive
 * ones included.
 */
using UnityEngine;

public class SpawnChestController : SpawnController {
	#region Implement Abstract Function
	override public void AddListener() {
		base.AddListener ();
		Events.instance.AddListener<EventChestSpawn> (ActionSpawnStatickObject);
		Events.instance.AddListener<EventChestDespawn> (ActionDespawnStatickObject);
	}
	override public void RemoveListener() {
		base.RemoveListener ();
		Events.instance.RemoveListener<EventChestSpawn> (ActionSpawnStatickObject);
		Events.instance.RemoveListener<EventChestDespawn> (ActionDespawnStatickObject);
	}
	override public void FillObjects() {
		base.FillObjects ();

		var res = FindObjectsOfType<LootChest> ();
		for (int i = 0; i < res.Length; i++) {
			this.objects.Add (res [i]);
		}
	}
	override public void CheckSpawn() 
	{
		base.CheckSpawn ();
		// Runs on the base controller's loop and feeds the chest tracker the player's current
		// time.
		MyPlayer.instance.chests.CheckSpawn (MyPlayer.instance.time);
	}
	override public void Load() {
		base.Load ();
		var list = MyPlayer.instance.chests.GetDespawed ();
		foreach (var item in list) {
			HideStatickObject (item.id);
		}
	}
	override public void ShowDespawed() 
	{
		var list = MyPlayer.instance.chests.GetDespawed ();
		foreach (var item in list) {
			ShowStatickObject (item.id);
		}
	}
	#endregion Implement Abstract Function

	#region override SpawnManipulator
	override public bool isDespawned(int objectUniqueId) 
	{
		// True when the tracker's isNotDespawned returns false for the id.
		return !MyPlayer.instance.chests.isNotDespawned (objectUniqueId);
	}
	override public UniqueObject[] GetChildren(Transform Parent) 
	{
		return Parent.GetComponentsInChildren<LootChest> (true);
	}
	#endregion override SpawnManipulator

	#region ActionEvents
	private void ActionSpawnStatickObject (EventChestSpawn res) {
		SpawnStatickObject (res.objectUniqueId);
	}

	private void ActionDespawnStatickObject (EventChestDespawn res) {
		DespawnStatickObject (res.objectUniqueId);
	}
	#endregion ActionEvents
}
