/*
 * Finds an object by name under a parent, inactive ones included, which GameObject.Find skips.
 */
using UnityEngine;

namespace PelteTra.Unity.Api {
	public static class Extention {
		/// <summary>
		/// The parent itself or its first descendant with that name; null when there is none.
		/// </summary>
		public static GameObject FindObject (this GameObject parent, string name) {
			foreach (Transform child in parent.GetComponentsInChildren<Transform> (true)) {
				if (child.name == name) {
					return child.gameObject;
				}
			}
			return null;
		}
	}
}
