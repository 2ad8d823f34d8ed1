/*
 * Binds the shared spawn controller to animals: animal spawn and despawn events are routed by
 * unique id to the matching object, and MyPlayer.instance.animals supplies the despawn state. The
 * objects come either from every active AnimalObject in the scene or, in cell mode, from each
 * loaded cell's AnimalObject children, inactive ones included.
 */
using UnityEngine;

public class SpawnAnimalController : SpawnController {
	#region Implement Abstract Function
	override public void AddListener() {
		base.AddListener ();
		Events.instance.AddListener<EventAnimalSpawn> (ActionSpawnStatickObject);
		Events.instance.AddListener<EventAnimalDespawn> (ActionDespawnStatickObject);
	}
	override public void RemoveListener() {
		base.RemoveListener ();
		Events.instance.RemoveListener<EventAnimalSpawn> (ActionSpawnStatickObject);
		Events.instance.RemoveListener<EventAnimalDespawn> (ActionDespawnStatickObject);
	}
	override public void FillObjects() {
		base.FillObjects ();

		var res = FindObjectsOfType<AnimalObject> ();
		for (int i = 0; i < res.Length; i++) {
			this.objects.Add (res [i]);
		}
	}
	override public void CheckSpawn() {
		base.CheckSpawn ();
		// Passes the player's current time to the animal tracker on each tick of the base loop.
		MyPlayer.instance.animals.CheckSpawn (MyPlayer.instance.time);
	}
	override public void Load() {
		base.Load ();
		var list = MyPlayer.instance.animals.GetDespawed ();
		// Calls Hide, not DespawnObject, for each animal listed as despawned; ShowDespawed calls
		// Show over the same list.
		foreach (var item in list) {
			HideStatickObject (item.id);
		}
	}
	override public void ShowDespawed() {
		var list = MyPlayer.instance.animals.GetDespawed ();
		foreach (var item in list) {
			ShowStatickObject (item.id);
		}
	}
	#endregion Implement Abstract Function

	#region override SpawnManipulator
	override public bool isDespawned(int objectUniqueId) 
	{
		// Inverts the tracker's isNotDespawned check.
		return !MyPlayer.instance.animals.isNotDespawned (objectUniqueId);
	}
	override public UniqueObject[] GetChildren(Transform Parent) 
	{
		return Parent.GetComponentsInChildren<AnimalObject> (true);
	}
	#endregion override SpawnManipulator

	#region ActionEvents
	private void ActionSpawnStatickObject (EventAnimalSpawn res) {
		SpawnStatickObject (res.objectUniqueId);
	}

	private void ActionDespawnStatickObject (EventAnimalDespawn res) {
		DespawnStatickObject (res.objectUniqueId);
	}
	#endregion ActionEvents
}
