/*
 * Shows the panel unless the saved NotShowPanelAfterResurrect flag is set; each Hide saves the
 * toggle's current state to that flag for later Show calls.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.AfterResurrect
{
    public class PanelAfterResurrect:MonoBehaviour
    {
        public Toggle toggleNotShow;

        public void Show()
        {
            if (PlayerPrefsX.GetBool("NotShowPanelAfterResurrect"))
                return;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            PlayerPrefsX.SetBool("NotShowPanelAfterResurrect", toggleNotShow.isOn);
            gameObject.SetActive(false);
        }
    }
}
