/*
 * Switches a resource's renderers between static and dissolving materials, and plays a dissolve
 * before hiding the resource on despawn. SpawnObject and Show restore the static set.
 * DespawnObject disables the collider, swaps in the dissolving set and drives its _SliceAmount
 * upward from 0 over about two time units, then deactivates the GameObject. Each material slot is
 * mapped by its position in the array, so staticMat and dissolvingMat must be parallel arrays of
 * equal length.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResourceObject : UniqueObject
{
	public Material[] dissolvingMat;
	public Material[] staticMat;

	private List<Renderer> rendsList;

	#region Implementation UniqueObject
	public override void Show ()
	{
		base.Show ();

		SetStaticMaterials ();
	}

	public override void SpawnObject ()
	{
		base.SpawnObject ();

		this.gameObject.SetActive (true);

		SetStaticMaterials ();

		SetCollider (true); 
	}

	public override void DespawnObject ()
	{
		base.DespawnObject ();

		SetCollider (false);

		StartCoroutine (Despawn ()); 
	}

	private IEnumerator Despawn ()
	{
		float time = 0;
		float timeMax = 2;
		SetDissolvingMaterials ();
		while (true) {

			// SetSliceAmount writes to the dissolving material assets themselves, so every
			// renderer using them shows the same slice value at once.
			SetSliceAmount (time / timeMax);
			time += TIME_DELTA;

			if (time > timeMax)
				break;

			yield return new WaitForSeconds (TIME_DELTA);
		}

		this.gameObject.SetActive (false);
	}
	#endregion Implementation UniqueObject

	#region Utility
	[ContextMenu ("SetStaticMaterials")]
	private void SetStaticMaterials ()
	{
		SetMaterials (dissolvingMat, staticMat);
	}

	[ContextMenu ("SetDissolvingMaterials")]
	private void SetDissolvingMaterials ()
	{
		SetMaterials (staticMat, dissolvingMat);
	}

	private void SetMaterials (Material[] fromMats, Material[] toMats)
	{
		FindRenderers ();
		// Renderers are scanned again on every call, because ClearRenderers drops the cached list
		// at the end.
		foreach (var r in rendsList) {
			var mats = r.sharedMaterials;

			for (int i = 0; i < mats.Length; i++) {
				var index = MaterialInArray (mats [i], fromMats);
				if (index >= 0) {
					mats [i] = toMats [index];
				}
			}

			r.sharedMaterials = mats;
		}

		ClearRenderers ();
	}

	private void SetSliceAmount (float value)
	{
		foreach (var item in dissolvingMat) {
			item.SetFloat ("_SliceAmount", value);	
		}
	}

	private void FindRenderers ()
	{
		if (rendsList != null)
			return;
		rendsList = new List<Renderer> ();

		if (this.transform.childCount == 0) {
			rendsList.AddRange (this.GetComponents<Renderer> ());
		} else {
			rendsList.AddRange (this.GetComponentsInChildren<Renderer> ());
		}
	}

	private void ClearRenderers ()
	{
		rendsList = null;
	}

	private int MaterialInArray (Material mat, Material[] materials)
	{
		for (int i = 0; i < materials.Length; i++) {
			var item = materials [i];
			if (item.Equals (mat)) {
				return i;
			}
		}
		return -1;
	}
	#endregion Utility
}
