/*
 * Pairs the inventory's quick-slot row (fastSlots) with the HUD copies (fastInventoryslot) by
 * index, so fastInventoryslot needs at least as many entries as fastSlots. On Start, Load rebuilds
 * both rows from the player's saved quick-item ids, where 0 marks an empty slot. ClickSlot puts
 * the item selected in the inventory into the clicked index of both rows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Inventory
{
    public class PanelInventoryFast : MonoBehaviour
    {
        public PanelInventory panelInventory;

        public PanelInventoryFastSlot[] fastSlots;
        public PanelFastInventorySlot[] fastInventoryslot;

        void Start()
        {
            Load();
        }

        public void Load()
        {
            for (int i = 0; i < fastSlots.Length; i++)
            {
                // Reads fastItems up to fastSlots.Length, so the saved array must be at least that
                // long.
                int fastId = MyPlayer.instance.fastItems[i];
                if (fastId != 0)
                {
                    fastSlots[i].SetItem(MyPlayer.instance.items.GetItemById(fastId));
                    fastInventoryslot[i].SetItem(MyPlayer.instance.items.GetItemById(fastId));
                }
                else
                {
                    fastSlots[i].HideIcon();
                    fastInventoryslot[i].HideIcon();
                }
            }
        }

        public void ClickSlot(int slotId)
        {
            // First removes the selected item, matched by itemObjectId, from any slot already
            // holding it, so the item ends up in only the clicked slot.
            for (int i = 0; i < fastSlots.Length; i++)
            {
                if (fastSlots[i].itemTemplate != null
                    && panelInventory.selectItem != null
                    && fastSlots[i].itemTemplate.itemObjectId == panelInventory.selectItem.itemObjectId)
                {
                    fastSlots[i].HideIcon();
                    fastInventoryslot[i].HideIcon();
                }
            }
            if (!MyPlayer.instance.tutorial.tutorialQuest
                && panelInventory.selectItem != null
                && MyPlayer.instance.tutorial.SelectItemId == panelInventory.selectItem.itemInfo.itemId)
            {
                WorldEvents.TutorialNextStep();
            }
            // SetItem ignores a null selection, so the slot keeps what it had.
            fastSlots[slotId].SetItem(panelInventory.selectItem);
            fastInventoryslot[slotId].SetItem(panelInventory.selectItem);

            // Clears the inventory selection, so the next assignment needs a new pick.
            panelInventory.DisableToggle();
        }
    }
}
