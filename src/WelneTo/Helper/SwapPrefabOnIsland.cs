/*
 * Editor action that scatters prefabs over an island according to the terrain's splat map. The
 * rectangle between PointLD and PointRU is split into cellCount by cellCount cells. Cells whose
 * centre lies inside the polygon formed by PoligonParent's children get itemInCell random tries.
 * Each point is raycast onto a Map collider, where the _Control pixel's strongest channel picks a
 * weighted random template. That template is placed under newTestParent and set on the terrain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelnoFen.Utility;

namespace WelneTo.Helper
{
	[System.Serializable]
	public class PutTemplate
	{
		public GameObject Object;
		/// <summary>
		/// Relative weight in GetRandomObject: counts 1 and 3 pick the second object three times as
		/// often.
		/// </summary>
		public int Count = 1;
	}

	[System.Serializable]
	public class PutTemplates
	{
		public List<PutTemplate> templates;
		public string Channel = string.Empty;
	}

	public class SwapPrefabOnIsland : MonoBehaviour
	{
		public Transform newTestParent;
		public Transform PoligonParent;
		public Transform PointLD;
		public Transform PointRU;

		public List<PutTemplates> Templates;

		public int cellCount = 3;
		public int itemInCell = 3;

		[ContextMenu("SwapPrefabOnIsland")]
		public void SwapAround()
		{	
			StartCoroutine(SetPrefab());
		}

		public IEnumerator SetPrefab()
		{
			Debug.Log("SwapPrefabOnIsland Start");
			Vector3 pointLD = PointLD.transform.position;
			Vector3 pointRU = PointRU.transform.position;
            // With PointLD at 0 and PointRU at 300 on x and cellCount 3, dX is 100 and cell
            // centres fall at 50, 150 and 250.
            float dX = (pointRU.x - pointLD.x) / cellCount;
            float dZ = (pointRU.z - pointLD.z) / cellCount;

			Vector3[] poligon = new Vector3[PoligonParent.childCount];
			for (int i = 0; i < poligon.Length; i++) 
			{
				poligon[i] = PoligonParent.GetChild(i).position;
			}

			for (int x = 0; x < cellCount; x++)
			{
				for (int z = 0; z < cellCount; z++)
				{
                    Vector3 cellPos;
                    cellPos.x = pointLD.x + dX * x + dX/2f;
                    cellPos.z = pointLD.z + dZ * z + dZ/2f;
                    cellPos.y = 0;

					if (!MyUtils.PointInPoligon(cellPos, poligon))
					{
						continue;
					}

					for (int i = 0; i < itemInCell; i++)
					{
                        Vector3 pos = cellPos;
                        pos.x += Random.Range(-dX/2f, dX/2f);
                        pos.z += Random.Range(-dZ/2f, dZ/2f);

						// A centre inside the polygon doesn't keep the offset point inside it, so
						// each point is checked again.
						if (!MyUtils.PointInPoligon(pos, poligon))
						{
							continue;
						}

						Color c = GetTerrainColor(pos);
						if (c == Color.clear)
						{
							continue;
						}

						GameObject obj = GetObject(c);
						if (obj == null)
						{
							continue;
						}

						GameObject goObj = Instantiate(obj);
						// Keeps the prefab's name without the (Clone) suffix that Instantiate
						// adds.
						goObj.name = obj.name;
						goObj.transform.parent = newTestParent;
						goObj.transform.localScale = obj.transform.localScale;
						goObj.transform.position = pos;
                        SetOnTerrain.Set(goObj.transform, false);
	                    goObj.SetActive(true);
					}
				}
			}
			Debug.Log("SwapPrefabOnIsland End");
			yield return null;
		}

		Color GetTerrainColor(Vector3 position)
		{
			RaycastHit hit;
            if (Physics.Raycast(position + Vector3.up * 1000, Vector3.down, out hit) && hit.collider.tag == "Map")
			{
				Renderer rend = hit.transform.GetComponent<Renderer>();
				Material terrainMat = rend.sharedMaterial;
		        Texture2D alphaMaps = (terrainMat.GetTexture("_Control") as Texture2D);
		        // textureCoord is in UV, scaled here to pixels; u 0.5 on a 512-wide map gives
		        // column 256.
		        int x = (int)(alphaMaps.width * hit.textureCoord.x);
		        int y = (int)(alphaMaps.height * hit.textureCoord.y);
				return alphaMaps.GetPixel(x, y);
			}

			return Color.clear;
		}

		GameObject GetObject(Color color)
		{
			string channel = GetMaxChannel(color);
			PutTemplates putTemplate = Templates.Find(r => r.Channel == channel);
			return putTemplate == null ? null : GetRandomObject(putTemplate);
		}

		string GetMaxChannel(Color color)
		{
			string strChannel = "R";
			// Ties favour R, then G, then B; when alpha is the largest channel, the default R
			// stays.
			if (color.r >= color.g && color.r >= color.b && color.r >= color.a)
			{
				strChannel =  "R";
			}
			else if (color.g >= color.r && color.g >= color.b && color.g >= color.a)
			{
				strChannel = "G";
			}
			else if (color.b >= color.r && color.b >= color.g && color.b >= color.a)
			{
				strChannel = "B";
			}
			
			return strChannel;
		}

		GameObject GetRandomObject(PutTemplates putTemplate)
		{
			int count = 0;
			putTemplate.templates.ForEach(r => count += r.Count);
			// Random.Range with ints excludes the upper bound; with counts 1 and 3, draw 0 picks
			// the first object and draws 1 to 3 pick the second.
			int randomCount = Random.Range(0, count);
			foreach (PutTemplate item in putTemplate.templates) 
			{
				randomCount -= item.Count;
				if (randomCount < 0)
				{
					return item.Object;
				}
			}

			// Reached, for example, when the list is empty or all counts are zero.
			return null;
		}
	}
}
