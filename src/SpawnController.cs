/*
 * Base for controllers that spawn and despawn scene objects identified by uniqueId; subclasses
 * supply the event hooks, object lookup and tracker calls through virtual methods. Init starts a
 * loop that calls CheckSpawn every WAIT_TIME seconds and registers the subclass listeners. It then
 * either collects all objects at once through FillObjects or, when LoadPart is set, adds and
 * removes objects as world cells load and unload. Spawn, despawn, show and hide requests are
 * resolved by unique id against the objects list, and ignored when no entry matches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpawnController : MonoBehaviour {
	private const float WAIT_TIME = 5f;
	public bool LoadPart;
	public List<UniqueObject> objects = new List<UniqueObject>();

	#region Unity
	public void Init ()
	{
		StartCoroutine (CheckTimeSpawn ());
		AddListener ();

		if (LoadPart)
			Events.instance.AddListener<EventUpdateWorldCell> (ActionUpdateObjectsList);
		else
			FillObjects ();
	}

	void OnDestroy () {
		if (LoadPart)
			Events.instance.RemoveListener<EventUpdateWorldCell> (ActionUpdateObjectsList);

		RemoveListener ();
	}

	void ActionUpdateObjectsList(EventUpdateWorldCell res) 
	{
		if (res.isLoad) {
			this.AddObjects (res.WorldCell);
		} else {
			this.RemoveObjects (res.WorldCell);
		}
	}
	#endregion Unity

	#region Events
	public virtual void AddListener() {
	}
	public virtual void RemoveListener() {
	}
	public virtual void FillObjects() {
	}
	#endregion Events

	#region Save
	public virtual void Load() {
	}
	#endregion Save

	#region ShowHide
	public virtual void ShowDespawed() {
	}
	protected void HideStatickObject(int id) {
		var obj = GetObjectsById (id);
		if (obj)
			obj.Hide ();
	}
	protected void ShowStatickObject(int id) {
		var obj = GetObjectsById (id);
		if (obj)
			obj.Show ();
	}
	#endregion ShowHide

	#region SpawnManipulation
	protected void DespawnStatickObject(int id) {
		var obj = GetObjectsById (id);
		if (obj)
			obj.DespawnObject ();
	}
	protected void SpawnStatickObject(int id) {
		var obj = GetObjectsById (id);
		if (obj)
			obj.SpawnObject ();
	}
	#endregion SpawnManipulation

	#region Despawn
	IEnumerator CheckTimeSpawn ()
	{
		while (true) {
			CheckSpawn ();
			yield return new WaitForSeconds (WAIT_TIME);
		}
	}

	public virtual void CheckSpawn() {
	}
	#endregion Despawn

	#region Utility
	protected UniqueObject GetObjectsById(int objectUniqueId) {
		// The null test skips entries whose objects were destroyed; if an id appears twice, the
		// first match wins.
		return objects.Find (r => r != null && r.uniqueId == objectUniqueId);
	}
	private void AddObjects(Transform Parent) 
	{
		UniqueObject[] res = GetChildren(Parent);
		if (res == null) return;
		for (int i = 0; i < res.Length; i++) {
			objects.Add (res [i]);
			// Objects already recorded as despawned are despawned as soon as their cell loads, so
			// they do not reappear.
			if (isDespawned (res [i].uniqueId)) {
				DespawnStatickObject (res [i].uniqueId);
			}
		}
	}
	public virtual UniqueObject[] GetChildren(Transform Parent) 
	{
		// The base version returns null, so cell updates add or remove nothing unless a subclass
		// overrides this.
		return null;
	}
	//return isDespawned Object
	public virtual bool isDespawned(int objectUniqueId) 
	{
		return false;
	}
	private void RemoveObjects(Transform Parent) 
	{
		UniqueObject[] res = GetChildren(Parent);
		if (res == null) return;
		for (int i = 0; i < res.Length; i++) 
		{
			this.objects.RemoveAll (r => r != null && r.uniqueId == res [i].uniqueId);
		}
	}
	#endregion Utility

	#region APIspawnObjects
	public List<Vector3> GetObject(string tag)
	{
		var list = new List<Vector3> ();

		for (int i = 0; i < objects.Count; i++) {
			if (objects [i] != null && objects [i].tag.CompareTo (tag) == 0)
				list.Add (objects [i].transform.position);
		}

		return list;
	}
	#endregion APIspawnObjects
}
