/*
 * Editor action that gives every LootChest a uniqueId of typeId times 1000000 plus a per-type
 * count starting at 1; the third chest of type 2 found gets 2000003.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SurvivalClient.EditorHelper
{
	public class SetUniqueIdChest : MonoBehaviour
	{
		private Dictionary<int, int> dicCount;
		int maxCount = 1000000;

		[ContextMenu("SetID")]
		public void Set ()
		{
			// Counts restart on each run, so all IDs are reassigned from scratch.
			dicCount = new Dictionary<int, int>();
			LootChest[] chests = FindObjectsOfType<LootChest>();
			foreach (LootChest item in chests)
			{
				int count = DictGetValue(item.typeId);
				count++;
				item.uniqueId = maxCount * item.typeId + count;
				DictSetVlue(item.typeId, count);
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
