using UnityEngine;

namespace Survival.Interface.Game.Tutorial
{
    /// <summary>
    /// The tutorial's target marker. SetTargetPosition shows it on the screen over a world point,
    /// held inside the screen's edge while the point is off screen. Once the player is within
    /// ATTACK_RANGE of the point, the reach in which the action button works, the marker hides and
    /// raises WorldEvents.TargetFind. It also hides, without raising, when the tutorial is over.
    /// </summary>
    public class TargetUI : MonoBehaviour
    {
        /// <summary>
        /// Screen pixels kept between the marker and the screen's edge.
        /// </summary>
        public float border = 50f;

        private Vector3 target;
        private bool search;
        private Transform player;

        public void SetTargetPosition(Vector3 position)
        {
            target = position;
            search = true;
            gameObject.SetActive(true);
        }

        void Update()
        {
            if (!search)
            {
                return;
            }
            if (MyPlayer.instance.tutorial.tutorialQuest)
            {
                Hide();
                return;
            }
            if (player == null)
            {
                GameObject o = GameObject.FindGameObjectWithTag("Player");
                if (o == null)
                {
                    return;
                }
                player = o.transform;
            }

            if (Vector3.Distance(player.position, target) <= MyPlayer.instance.stats.GetStatValue(StatEnum.ATTACK_RANGE))
            {
                Hide();
                WorldEvents.TargetFind();
                return;
            }

            Vector3 p = Camera.main.WorldToScreenPoint(target);
            // A point behind the camera is shown at the bottom edge.
            if (p.z < 0)
            {
                p.y = 0;
            }
            transform.position = new Vector3(Mathf.Clamp(p.x, border, Screen.width - border), Mathf.Clamp(p.y, border, Screen.height - border), 0);
        }

        private void Hide()
        {
            search = false;
            gameObject.SetActive(false);
        }
    }
}
