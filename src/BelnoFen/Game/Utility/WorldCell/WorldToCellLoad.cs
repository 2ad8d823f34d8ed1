/*
 * Streams world cells in and out around the object tagged Player. Start reads the ItemsPoint
 * asset, makes one WorldCell under WorldObject for each cell that holds a template, records it in
 * a square grid, and then drops the template arrays. Every second, once the player's cell changes,
 * UpdateCells measures the squared XZ distance from each cell to the player. It queues cells
 * inside the load limit and destroys cells past the unload limit. Queued cells load one at a time,
 * nearest first, with a physics step between them.
 */
using System;
using BelnoFen.Game.Utility.WorldCell;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelnoFen.Utility;
using UnityEngine.Serialization;

namespace BelnoFen.Game.Utility.WorldCell
{
	public class WorldToCellLoad : MonoBehaviour
	{
		public Transform WorldObject;
		
		private WorldCell[,] dictResourcesCell;
		
		private Transform _TargetPoint;
        
		/// <summary>
		/// These are unsquared defaults; UpdateCameraDistance replaces both with squared limits
		/// before any cell is checked.
		/// </summary>
		private float distLoad = 750;
        private float distDestroy = 875;
		
		List<WorldCell> cellToLoad = new List<WorldCell>();
		
		private WorldToCellPointCollection worldPoint;
		
		private float cameraDistance;
		private int cellCount;
		private int cellSize;
		private Vector3 oldPlayerPos;

        
        /// <summary>
        /// Looks the player up by tag again on each access until one is found; while none exists,
        /// UpdateCells does nothing.
        /// </summary>
        private Transform TargetPoint
        {
            get
            {
                if (_TargetPoint == null)
                {
	                GameObject o = GameObject.FindGameObjectWithTag("Player");
                    if (o)
                    {
                        _TargetPoint = o.transform;
                    }
                }

                return _TargetPoint;
            }
            set
            {
                _TargetPoint = value;
            }
        }

        void Start()
        {
	        UpdateCameraDistance();
	        // The UpdateCells call inside UpdateCameraDistance returns early because the grid is
	        // not built yet, so the NaN mark lasts until the timer's first check.
	        WorldCellLoad();
            StartCoroutine(UpdateCellsFromTimer());
        }
		
		void OnDestroy()
        {
        }

		public void UpdateCameraDistance()
		{
			this.cameraDistance = MyGameManager.cameraDistance;
			// The limits are kept squared, so getSqrDistanceXZ is compared against them; e.g.
			// cameraDistance 500 gives load 750 squared and unload 875 squared.
			this.distLoad = this.cameraDistance * 1.5f;
			this.distDestroy = this.cameraDistance * 1.75f;
			this.distLoad = this.distLoad * this.distLoad;
			this.distDestroy = this.distDestroy * this.distDestroy;
			// No cell equals NaN, so UpdateCells checks every cell against the new limits, also at
			// the start in cell 0,0.
			this.oldPlayerPos.x = float.NaN;
			this.UpdateCells();
		}

		void WorldCellLoad()
		{
			this.worldPoint = WorldToCellPointCollection.LoadFromBinTextAsset("data/system/ItemsPoint");
			this.worldPoint.InitSize();
			// One more than the collection's count per side, so indices 0 through
			// worldPoint.cellCount fit.
			this.cellCount = this.worldPoint.cellCount + 1;
			this.dictResourcesCell = new WorldCell[this.cellCount, this.cellCount];

            PointLoadStaticObjects();
            PointLoadUniqueObject();

			this.worldPoint.StaticObjects = null;
			this.worldPoint.UniqueObjects = null;
		}

        void PointLoadStaticObjects()
        {
            int lenghtStaticObjects = this.worldPoint.StaticObjects.Length;
            for (int i = 0; i < lenghtStaticObjects; i++)
            {
                Vector3 cell = this.worldPoint.GetCell(this.worldPoint.StaticObjects[i].position);
                // Cell (3, 0, 5) gives the name 3_5, which FindChild looks for among WorldObject's
                // children.
                string cellName = cell.x + "_" + cell.z;
                Transform trsWorldObjectCell = FindChild(cellName, cell);
                WorldCell wSCell = GetWorldObject(trsWorldObjectCell, cell);
	            wSCell.staticObjectListTemplate.Add(this.worldPoint.StaticObjects[i]);
			}
        }

        void PointLoadUniqueObject()
        {
            int lenghtUniqueObjects = this.worldPoint.UniqueObjects.Length;
            for (int i = 0; i < lenghtUniqueObjects; i++)
            {
                Vector3 cell = this.worldPoint.GetCell(this.worldPoint.UniqueObjects[i].position);
                string cellName = cell.x + "_" + cell.z;
                Transform trsWorldObjectCell = FindChild(cellName, cell);
                WorldCell wSCell = GetWorldObject(trsWorldObjectCell, cell);
                wSCell.uniqueObjectListTemplate.Add(this.worldPoint.UniqueObjects[i]);
            }
        }

        Transform FindChild(string cellName, Vector3 cellPos)
        {
            Transform trsWorldObjectCell = this.WorldObject.Find(cellName);
            if (trsWorldObjectCell == null)
            {
                GameObject o = new GameObject();
                o.transform.parent = this.WorldObject;
                o.name = cellName;
                // A new cell object is placed at GetPosition for its cell, the point that
                // UpdateCells measures distance from.
                o.transform.position = this.worldPoint.GetPosition(cellPos);
                trsWorldObjectCell = o.transform;
            }

            return trsWorldObjectCell;
        }

        WorldCell GetWorldObject(Transform cell, Vector3 cellPos)
        {
            WorldCell wSCell = cell.GetComponent<WorldCell>();
            // The first template in a cell adds the component and stores it in the grid; later
            // templates for that cell reuse it.
            if (wSCell == null)
            {
                wSCell = cell.gameObject.AddComponent<WorldCell>();
                this.dictResourcesCell[(int)cellPos.x, (int)cellPos.z] = wSCell;
            }

            return wSCell;
        }

		public void UpdateCells()
        {
            if (this.TargetPoint == null) 
            {
                return;
            }

            if (this.dictResourcesCell == null)
            {
                return ;
            }

            Vector3 cpos = this.worldPoint.GetCell(TargetPoint.position);
            // Only x and z are compared, and an unchanged cell skips the whole scan.
            if (cpos.x == this.oldPlayerPos.x && cpos.z == this.oldPlayerPos.z)
            {
                return ;
            }

            this.oldPlayerPos = cpos;

            for (int x = 0; x < this.cellCount; x++)
            {
                for (int z = 0; z < this.cellCount; z++)
                {
                    WorldCell wrc = this.dictResourcesCell[x,  z];
                    if (wrc == null)
                    {
                        continue;
                    }

                    wrc.curDist = MyUtils.getSqrDistanceXZ(wrc.transform.position, TargetPoint.position);
                    // Between the two limits a cell keeps its state; with cameraDistance 500, a
                    // cell about 800 away neither loads nor unloads.
                    if (wrc.status != Status.Load && wrc.curDist <= this.distLoad)
                    {
                        wrc.status = Status.Loadind;
                        this.Load(wrc);
                    }
                    else if (wrc.status != Status.Unload && wrc.curDist >= this.distDestroy)
                    {
                        wrc.DestroyPrefab();
                    }
                }
            }
        }
		
		public void Load(WorldCell cell)
        {
		
            this.cellToLoad.Add(cell);
            // Sorted by descending curDist so the last item is the nearest; curDist 400 and 100
            // give [400, 100], and 100 loads first.
            this.cellToLoad.Sort( (WorldCell v1, WorldCell v2) => {return v2.curDist.CompareTo(v1.curDist);} );

            // The coroutine starts only when the queue goes from empty to one item; while it runs,
            // it picks up later additions.
            if (this.cellToLoad.Count == 1)
            {
                StartCoroutine(LoadPrefab());
            }
        }
		
		 IEnumerator LoadPrefab()
        {
            while (this.cellToLoad.Count > 0)
            {
                int i = this.cellToLoad.Count - 1;
                WorldCell wCell = this.cellToLoad[i];

                yield return wCell.LoadPrefab();

                // Removed by reference, since sorts during the yield may have moved it from the
                // last index.
                this.cellToLoad.Remove(wCell);
                if (this.cellToLoad.Count == 0)
                {
                    break;
                }

                // Waiting one physics step spreads cell loads over several frames.
                yield return new WaitForFixedUpdate();
            }
        }
		
		IEnumerator UpdateCellsFromTimer()
        {
            while (true) 
            {
                UpdateCells();
                // Cells are rechecked once per second rather than every frame.
                yield return new WaitForSeconds(1f);
            }
        }
		
	}
}
