/*
 * Editor action that sets every ResourceObject under each UniqueIdGroupResources to the group's
 * Type, with a uniqueId of Type times 1000000 plus a count starting at 0. The count carries across
 * groups of one Type, so two type-5 groups of two objects each give 5000000 through 5000003.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SurvivalClient.EditorHelper
{
	public class SetUniqueIdResources : MonoBehaviour
	{
		private Dictionary<int, int> dicCount;
		int maxCount = 1000000;

		[ContextMenu("SetID")]
		public void Set ()
		{
			dicCount = new Dictionary<int, int>();
			UniqueIdGroupResources[] groups = FindObjectsOfType<UniqueIdGroupResources>();
			foreach (UniqueIdGroupResources parent in groups) 
			{
				int count = DictGetValue(parent.Type);
				ResourceObject[] resources = parent.gameObject.GetComponentsInChildren<ResourceObject>();
				for (int i = 0; i < resources.Length; i++) 
				{
					resources[i].typeId = parent.Type;
					resources[i].uniqueId = maxCount * parent.Type + count;
					count++;
				}

				DictSetVlue(parent.Type, count);
			}
		}

		int DictGetValue(int key)
		{
			if (!dicCount.ContainsKey(key))
			{
				return 0;
			}

			return dicCount[key];
		}

		void DictSetVlue(int key, int val)
		{
			if (!dicCount.ContainsKey(key))
			{
				dicCount.Add(key, val);
			}
			else
			{
				dicCount[key] = val;
			}
		}
	}
}
