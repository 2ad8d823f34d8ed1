/*
 * Editor menu action that writes the world's object placements to ItemsPoint.bytes under
 * Assets/Resources/data/system, the asset that WorldToCellLoad reads back by the same resource
 * path. It gathers the active children of every WorldGroupeStaticObject and
 * WorldGroupeUniqueObject in the scene into template lists. It then puts them in a
 * WorldToCellPointCollection, calls FindvPoint on it and saves.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BelnoFen.Game.Utility.WorldCell
{
    public class WorldCellSave : MonoBehaviour
    {
		[ContextMenu("Save World Item Position from Group")]
		public void SaveWorldPosition()
		{
            string strPath = Application.dataPath + "/Resources/data/system/ItemsPoint.bytes";

			Debug.Log("Save Start");

			WorldToCellPointCollection  pCollection = new WorldToCellPointCollection();
			
			List<WorldStaticObjectTemplate> staticObjs = GetStaticObjectTemplate();
			List<WorldUniqueObjectTemplate> uniqueObjs = GetUniqueObjectsTemplate();

			Debug.Log("StaticObjects " + staticObjs.Count);
			Debug.Log("UniqueObjects " + uniqueObjs.Count);

			pCollection.StaticObjects = staticObjs.ToArray();
			pCollection.UniqueObjects = uniqueObjs.ToArray();

            // FindvPoint runs on the filled arrays before Save writes them.
            pCollection.FindvPoint();
			pCollection.Save(strPath);

			Debug.Log("Save End");
		}

		private List<WorldStaticObjectTemplate> GetStaticObjectTemplate()
		{
			List<WorldStaticObjectTemplate> worldItemsPoint = new List<WorldStaticObjectTemplate>();

			WorldGroupeStaticObject[] parents = FindObjectsOfType<WorldGroupeStaticObject>();
			foreach (WorldGroupeStaticObject goObject in parents)
			{
				Transform parent = goObject.transform;
				int count = parent.childCount;
				// Children are read from the last index down, so templates come out in reverse
				// hierarchy order.
				for (int i = count - 1; i >= 0; i--)
				{
					Transform child = parent.GetChild(i);
					if (!child.gameObject.activeSelf)
					{
						continue;
					}

					string name = child.name;
                    Vector3 pos = child.position;
                    // World scale is stored here, and WorldCell applies it as localScale when it
                    // spawns the object.
                    Vector3 scale = child.lossyScale;
					Quaternion rot = child.rotation;

                    worldItemsPoint.Add(new WorldStaticObjectTemplate(name,  pos, rot, scale));
				}
			}

			return worldItemsPoint;
		}

		private List<WorldUniqueObjectTemplate> GetUniqueObjectsTemplate()
		{
			List<WorldUniqueObjectTemplate> worldItemsPoint = new List<WorldUniqueObjectTemplate>();

			WorldGroupeUniqueObject[] parents = FindObjectsOfType<WorldGroupeUniqueObject>();
			foreach (WorldGroupeUniqueObject goObject in parents)
			{
				Transform parent = goObject.transform;
				int count = parent.childCount;
				for (int i = count - 1; i >= 0; i--)
				{
					Transform child = parent.GetChild(i);
					if (!child.gameObject.activeSelf)
					{
						continue;
					}

                    UniqueObject ui = child.GetComponent<UniqueObject>();
                    // Children without a UniqueObject are left out, since their typeId and
                    // uniqueId go into the template.
                    if (ui == null)
					{
						continue;
					}

					// Unlike static templates, unique ones also keep the tag.
					string tag  = child.tag;
					string name = child.name;
                    Vector3 pos = child.position;
                    Vector3 scale = child.lossyScale;
					Quaternion rot = child.rotation;
                    worldItemsPoint.Add(new WorldUniqueObjectTemplate(ui.typeId, ui.uniqueId, name, tag , pos, rot, scale));
				}
			}
			return worldItemsPoint;
		}
    }
}
