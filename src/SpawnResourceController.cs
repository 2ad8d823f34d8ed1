/*
 * Resource version of the shared spawn controller, working on ResourceObject components and the
 * MyPlayer.instance.resources tracker. Resource spawn and despawn events look up the object by
 * unique id and call SpawnObject or DespawnObject, which for resources run the material swap and
 * the dissolve. Load hides every resource the tracker lists as despawned, and ShowDespawed shows
 * them again.
 */
using UnityEngine;

public class SpawnResourceController : SpawnController {
	#region Implement Abstract Function
	override public void AddListener() {
		base.AddListener ();
		Events.instance.AddListener<EventResourceSpawn> (ActionSpawnStatickObject);
		Events.instance.AddListener<EventResourceDespawn> (ActionDespawnStatickObject);
	}
	override public void RemoveListener() {
		base.RemoveListener ();
		Events.instance.RemoveListener<EventResourceSpawn> (ActionSpawnStatickObject);
		Events.instance.RemoveListener<EventResourceDespawn> (ActionDespawnStatickObject);
	}
	override public void FillObjects() {
		base.FillObjects ();

		var res = FindObjectsOfType<ResourceObject> ();
		for (int i = 0; i < res.Length; i++) {
			this.objects.Add (res [i]);
		}
	}
	override public void CheckSpawn() 
	{
		base.CheckSpawn ();
		// Unlike the other trackers, this one is polled through CheckResources, still with the
		// player's current time and on every tick of the base loop.
		MyPlayer.instance.resources.CheckResources (MyPlayer.instance.time);
	}
	override public void Load() {
		base.Load ();
		var list = MyPlayer.instance.resources.GetDespawed ();
		for (int i = 0; i < list.Count; i++) {
			HideStatickObject (list [i].id);
		}
	}
	override public void ShowDespawed() 
	{
		var list = MyPlayer.instance.resources.GetDespawed ();
		for (int i = 0; i < list.Count; i++) {
			ShowStatickObject (list [i].id);
		}
	}
	#endregion Implement Abstract Function

	#region override SpawnManipulator
	override public bool isDespawned(int objectUniqueId) 
	{
		return !MyPlayer.instance.resources.isNotDespawned (objectUniqueId);
	}
	override public UniqueObject[] GetChildren(Transform Parent) 
	{
		// Passing true includes inactive resources, so resources already hidden in a cell are
		// still registered.
		return Parent.GetComponentsInChildren<ResourceObject> (true);
	}
	#endregion override SpawnManipulator

	#region ActionEvents
	private void ActionSpawnStatickObject (EventResourceSpawn res) {
		SpawnStatickObject (res.objectUniqueId);
	}

	private void ActionDespawnStatickObject (EventResourceDespawn res) {
		DespawnStatickObject (res.objectUniqueId);
	}
	#endregion ActionEvents
}
