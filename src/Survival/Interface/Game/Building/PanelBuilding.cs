using UnityEngine;

namespace Survival.Interface.Game.Building
{
    /// <summary>
    /// The building HUD. Show opens it for a buildable item and hands the item's name to
    /// BuildScript, which puts the part's preview in front of the player; the HUD's own buttons
    /// then place, turn or cancel it. While it is open the action button is held off.
    /// </summary>
    public class PanelBuilding : MonoBehaviour
    {
        public BuildScript buildScript;
        public JoystickController joystick;

        /// <summary>
        /// Activating first lets BuildScript's OnEnable reset to move mode before the part is
        /// chosen.
        /// </summary>
        public void Show(PlayerItemsTemplate item)
        {
            gameObject.SetActive(true);
            joystick.isBuild = true;
            MenuSound.BuildMode();

            buildScript.SetBuildType(item.itemInfo.itemName);
        }

        /// <summary>
        /// Handler of the HUD's close button; BuildScript's OnDisable drops an unplaced preview.
        /// </summary>
        public void Hide()
        {
            joystick.isBuild = false;
            gameObject.SetActive(false);
        }
    }
}
