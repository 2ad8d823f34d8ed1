/*
 * Quick-use slot on the game HUD. Clicking a buildable item opens the building panel for it, and
 * any other item is used through the player. HideIcon also switches off the slot's button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Inventory
{
    public class PanelFastInventorySlot : PanelInventoryFastSlotTemplate
    {
        public Building.PanelBuilding panelBuilding;

        #region OVERRIDE

        public override void HideIcon()
        {
            base.HideIcon();

            SetBtnInteractable(false);
            itemTemplate = null;
            
            MyPlayer.instance.fastItems[slotId] = 0;
        }

        public override void ClickSlot()
        {
            if (itemTemplate.itemInfo.properties.is_for_build)
            {
                panelBuilding.Show(itemTemplate);
            }
            else
            {
                MyPlayer.instance.ActionItem(itemTemplate);
            }
        }

        #endregion
    }
}
