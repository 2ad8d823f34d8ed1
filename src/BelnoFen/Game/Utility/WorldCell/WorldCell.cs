/*
 * Holds the object templates of one grid cell and spawns or returns their pooled instances.
 * WorldToCellLoad fills both template lists, sets curDist and status, and calls LoadPrefab and
 * DestroyPrefab. LoadPrefab builds a Content child, places static objects and then unique objects
 * under it, and marks the cell Load. DestroyPrefab marks the cell Unload, raises
 * WorldEvents.UpdateWorldCell with false and returns every spawned object to PullObjects. The two
 * spawned-object lists record what is out, so a load while they are filled spawns nothing new.
 */
using BelnoFen.Game.Utility.WorldCell;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BelnoFen.Game.Utility.WorldCell
{
	public class WorldCell : MonoBehaviour
	{
		/// <summary>
		/// Set by WorldToCellLoad from MyUtils.getSqrDistanceXZ and compared with squared limits
		/// there.
		/// </summary>
		public float curDist;

		public List<WorldStaticObjectTemplate> staticObjectListTemplate = new List<WorldStaticObjectTemplate>();

		private List<GameObject> staticObjectChild = new List<GameObject>();

		public List<WorldUniqueObjectTemplate> uniqueObjectListTemplate = new List<WorldUniqueObjectTemplate>();

		private List<UniqueObject> uniqueObjectChild = new List<UniqueObject>();

		public Status status = Status.Unload;

		protected GameObject goContent;

		/// <summary>
		/// Returns early when the container already exists, so a cell that loads again reuses one
		/// Content child at the cell's origin.
		/// </summary>
		protected void CreateContent()
		{
			if (goContent != null)
			{
				return;
			}

			goContent = new GameObject("Content");
			goContent.transform.parent = transform;
			goContent.transform.localPosition = Vector3.zero;
		}

		public IEnumerator LoadPrefab()
		{
			// Must run before the loaders, because they parent every spawned object to goContent.
			CreateContent();
			yield return LoadWorldStatic();
			yield return LoadWorldUnique();
			status = Status.Load;
		}

		IEnumerator LoadWorldStatic()
		{
			// Only an empty list spawns, so repeated loads don't duplicate objects or raise the
			// event again.
			if (staticObjectChild.Count == 0)
			{
				foreach (WorldStaticObjectTemplate objTemp in staticObjectListTemplate)
				{
					GameObject obj = PullObjects.Get(objTemp.name);
					// Templates whose name PullObjects can't supply are skipped, so this list may
					// be shorter than the templates.
					if (obj == null)
					{
						continue;
					}
					obj.transform.position = objTemp.position;
					obj.transform.rotation = objTemp.rotation;
					obj.transform.localScale = objTemp.scale;
					obj.transform.parent = goContent.transform;
					obj.SetActive(true);
					staticObjectChild.Add(obj);
				}

				WorldEvents.UpdateWorldCell(transform, true);
			}

			yield return null;
		}

		IEnumerator LoadWorldUnique()
		{
			if (uniqueObjectChild.Count == 0)
			{
				foreach (WorldUniqueObjectTemplate objTemp in uniqueObjectListTemplate)
				{
					GameObject obj = PullObjects.Get(objTemp.name);
					if (obj == null)
					{
						continue;
					}
					
					obj.transform.position = objTemp.position;
					obj.transform.rotation = objTemp.rotation;
					obj.transform.localScale = objTemp.scale;
					obj.transform.parent = goContent.transform;
					
					UniqueObject ui = obj.GetComponent<UniqueObject>();
					ui.typeId = objTemp.typeId;
					ui.uniqueId = objTemp.uniqueId;
					
					ui.Show();
					uniqueObjectChild.Add(ui);
				}

				WorldEvents.UpdateWorldCell(transform, true);
			}

			yield return null;
		}

		public void DestroyPrefab()
		{
			status = Status.Unload;
			WorldEvents.UpdateWorldCell(transform, false);
			DestroyPrefabStatic();
			DestroyPrefaUnique();
		}

		void DestroyPrefabStatic()
		{
			int lCnt = staticObjectChild.Count;
			// Walking from the end lets RemoveAt drop each item without shifting the ones not yet
			// returned.
			for (int a = lCnt; a > 0; a--)
			{
				PullObjects.Return(staticObjectChild[a - 1], false);
				staticObjectChild.RemoveAt(a - 1);
			}

			staticObjectChild.Clear();
		}

		void DestroyPrefaUnique()
		{
			int lCnt = uniqueObjectChild.Count;
			for (int a = lCnt; a > 0; a--)
			{
				uniqueObjectChild[a - 1].Hide();
				PullObjects.Return(uniqueObjectChild[a - 1].gameObject, false);
				uniqueObjectChild.RemoveAt(a - 1);
			}

			uniqueObjectChild.Clear();
		}
	}
}
