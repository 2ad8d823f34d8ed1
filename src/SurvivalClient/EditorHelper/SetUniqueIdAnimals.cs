/*
 * Gives every AnimalObject in the scene a uniqueId built from its type and a running count for
 * that type. The counts restart on each run because the dictionary is recreated, and numbering
 * follows the order FindObjectsOfType returns.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SurvivalClient.EditorHelper
{
    public class SetUniqueIdAnimals : MonoBehaviour
    {


        Dictionary<int, int> dicCount;
        int maxCount = 1000000;

        [ContextMenu("SetID")]
        public void Set()
        {
            dicCount = new Dictionary<int, int>();
            AnimalObject[] objs = GameObject.FindObjectsOfType<AnimalObject>();
            foreach (AnimalObject o in objs)
            {
                int id = DictGetValue(o.typeId);
                id++;
                // Example: the third animal of typeId 7 found gets 7 * 1000000 + 3 = 7000003.
                o.uniqueId = maxCount * o.typeId + id;
                DictSetVlue(o.typeId, id);

            }
        }

        /// <summary>
        /// Returns 0 for a type not yet seen, so the first animal of each type gets 1.
        /// </summary>
        int DictGetValue(int key)
        {
            if (!dicCount.ContainsKey(key))
            {
                return 0;
            }
            else
            {
                return dicCount[key];
            }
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
