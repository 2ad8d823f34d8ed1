/*
 * Quick slot in the inventory view. A click passes this slot's index to PanelInventoryFast, and
 * does nothing if no panel is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Inventory
{
    public class PanelInventoryFastSlot : PanelInventoryFastSlotTemplate
    {
        public PanelInventoryFast fastInventory;

        #region OVERRIDE

        public override void ClickSlot()
        {
            if (fastInventory)
            {
                fastInventory.ClickSlot(slotId);
            }
        }

        #endregion
    }
}
