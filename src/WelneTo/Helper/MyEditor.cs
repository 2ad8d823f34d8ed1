/*
 * Editor helper that drops a transform onto the highest surface tagged Map or StaticResource below
 * it, and can also turn its up axis to that surface's normal. The context menu runs it on this
 * object or on each direct child. GetPoint also returns the point for other callers.
 */
using UnityEngine;
using System.Collections.Generic;
using WelneTo.Helper;


namespace WelneTo.Helper
{
    [ExecuteInEditMode]
    public class SetOnTerrain : MonoBehaviour
    {
        public bool isRotate;
        [ContextMenu("SetOnTerrain child")]
        public void SetChilds()
        {
            // Each child is placed on its own ray, so placing one child does not depend on where
            // another was placed.
            int count = transform.childCount;
            for (int i = count - 1; i >= 0; i--)
            {
                Transform t = transform.GetChild(i);
                Set(t, isRotate);
            }
        }

        [ContextMenu("SetOnTerrain")]
        public void Set()
        {
            Set(transform, isRotate);
        }

        /// <summary>
        /// When isRotate is false, only the position changes and the rotation is kept.
        /// </summary>
        public static void Set(Transform obj, bool isRotate)
        {
            TerrainPoint p = GetPoint(obj);

            obj.position = p.point;
            if (isRotate)
            {
                obj.up = p.normal;
            }
        }


        public static TerrainPoint GetPoint(Transform obj)
        {
            return GetPoint(obj, obj.transform.position);
        }

        /// <summary>
        /// If nothing tagged below is hit, it returns the given position and the object's current
        /// up, so Set leaves the object where it is.
        /// </summary>
        public static TerrainPoint GetPoint(Transform obj, Vector3 pos)
        {
            List<RaycastHit> list = FindPointOnMap(obj, pos);

            if (list.Count > 0)
            {
                RaycastHit hit = FindMaxY(list);
                return new TerrainPoint(hit.point, hit.normal);

            }
            else
            {
                return new TerrainPoint(pos, obj.up);
            }
        }
        /*
         * Вычесление всех пересечений луча с лэйером
         */
        private static List<RaycastHit> FindPointOnMap(Transform obj, Vector3 pos)
        {
            List<RaycastHit> list = new List<RaycastHit>();
            // The ray starts 1000 units above pos, so surfaces higher than that are not found.
            RaycastHit[] hits = Physics.RaycastAll(pos + Vector3.up * 1000, Vector3.down);
            foreach (RaycastHit h in hits)
            {
                try
                {
                    if (h.collider.CompareTag("Map")
                     || h.collider.CompareTag("StaticResource"))
                    {
                        // Skips the object's own collider so it cannot land on itself.
                        if (!h.collider.gameObject.Equals(obj.gameObject))
                        {

                            list.Add(h);
                        }
                    }
                }
                catch
                {
                    // A hit that throws during the tag check is logged by collider name and left
                    // out of the list.
                    Debug.Log(h.collider.name);
                }
            }

            return list;
        }


        /*
 * Нахождение максимальной высоты
 */

        private static RaycastHit FindMaxY(List<RaycastHit> list)
        {
            // Keeps the hit with the largest y. For example, hits at y 12 and y 40 return the one
            // at 40. The caller only calls this when the list is not empty.
            int id = 0;
            float max = list[0].point.y;

            for (int i = 1; i < list.Count; i++)
            {
                if (list[i].point.y > max)
                {
                    id = i;
                    max = list[i].point.y;
                }
            }
            return list[id];
        }
    }

    public class TerrainPoint
    {
        public Vector3 point;
        public Vector3 normal;
        public TerrainPoint(Vector3 point, Vector3 normal)
        {
            this.point = point;
            this.normal = normal;
        }
    }
}
