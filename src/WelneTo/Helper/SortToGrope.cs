/*
 * Editor action that moves each direct child whose name contains strPrefix under Groupe, leaving
 * the others in place. Walking from the last index keeps moved children from shifting the ones not
 * yet visited.
 */
using UnityEngine;

namespace WelneTo.Helper
{
	public class SortToGrope : MonoBehaviour
	{
		public string strPrefix;
		public Transform Groupe;

		[ContextMenu("Sort")]
		public void Sort()
		{
			int count= transform.childCount;
			for (int i = count - 1; i >= 0; i--)
			{
				Transform child = transform.GetChild(i);
				Transform parent = GetParent(child);
				if (parent != null)
				{
					child.transform.parent = parent;
				}
			}
		}

		Transform GetParent(Transform child)
		{
			if (child.name.Contains(strPrefix))
			{
				return Groupe;
			}

			return null;
		}
	}
}
