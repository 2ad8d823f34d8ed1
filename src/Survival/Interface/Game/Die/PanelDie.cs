/*
 * Death screen. Init subscribes to the player-death event, which shows the panel. Show sets
 * objHide active only on HARD difficulty and marks the player as in a menu, and Hide clears that
 * flag. The listener is removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Die
{
    public class PanelDie : MonoBehaviour
    {
        public Button btnResurrect, btnMoveToPoint;

        public GameObject[] objHide;

        public void Init()
        {
            // Must be called before a death can open the panel, because nothing else here
            // subscribes.
            Events.instance.AddListener<EventPlayerDie>(ActionPlayerDie);
        }

        public void Hide()
        {
            MyPlayer.instance.inMenu = false;
            gameObject.SetActive(false);
        }

        public void Show()
        {
            // objHide entries are active on HARD and inactive on every other difficulty.
            bool isDialog = MyPlayer.instance.difficult.difficult == Difficult.HARD;
            for (int i = 0; i < objHide.Length; i++)
            {
                objHide[i].SetActive(isDialog);
            }

            MyPlayer.instance.inMenu = true;
            gameObject.SetActive(true);
        }

        void OnDestroy()
        {
            Events.instance.RemoveListener<EventPlayerDie>(ActionPlayerDie);
        }

        void ActionPlayerDie(EventPlayerDie res)
        {
            Show();
        }
    }
}
