using System.Collections.Generic;
using UnityEngine;

namespace Survival.Building
{
    /// <summary>
    /// The post at one end of a wall. Walls that meet share their end, so of the posts standing at
    /// one spot only one is drawn. UpdateBeam runs when the wall is placed or loaded; a post that
    /// goes away (its wall returned to the pool) hands the drawing on to another post at its spot.
    /// </summary>
    public class WallBeam : MonoBehaviour
    {
        private static readonly List<WallBeam> beams = new List<WallBeam>();

        /// <summary>
        /// Posts closer than this stand at the same spot.
        /// </summary>
        public float sameSpot = 0.1f;

        private bool shown = true;

        void OnEnable()
        {
            beams.Add(this);
        }

        void OnDisable()
        {
            beams.Remove(this);
            if (shown && beams.Find(b => b.shown && Near(b)) == null)
            {
                WallBeam other = beams.Find(Near);
                if (other != null)
                {
                    other.Show(true);
                }
            }
        }

        /// <summary>
        /// Drawn unless another post at this spot already is.
        /// </summary>
        public void UpdateBeam()
        {
            Show(beams.Find(b => b != this && b.shown && Near(b)) == null);
        }

        private bool Near(WallBeam other)
        {
            return (other.transform.position - transform.position).sqrMagnitude <= sameSpot * sameSpot;
        }

        private void Show(bool value)
        {
            shown = value;
            foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
            {
                r.enabled = value;
            }
        }
    }
}
