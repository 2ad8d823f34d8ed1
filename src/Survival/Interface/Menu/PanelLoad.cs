/*
 * Load screen panel that is only shown or hidden by switching its GameObject.
 */
using UnityEngine;

namespace Survival.Interface.Menu
{
    public class PanelLoad : MonoBehaviour
    {
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
