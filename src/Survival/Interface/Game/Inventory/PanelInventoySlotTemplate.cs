/*
 * Bag cell of the inventory grid. SetTemplate binds a player item and shows its icon, durability
 * for single-stack equipment or a count otherwise, and the equipped mark. A toggle click reports
 * selection or deselection to PanelInventory, and HideIcon empties the cell and disables its
 * toggle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Inventory
{
    public class PanelInventoySlotTemplate : SlotTemplate
    {
        public PanelInventory panelInventory;

        PlayerItemsTemplate myItem;

        public void SetTemplate(PlayerItemsTemplate item)
        {
            // An item with no template shows as an empty cell.
            if (
                item == null 
                || item.itemInfo == null
                )
            {
                HideIcon();
                return;
            }

            myItem = item;

            SetToogleInteractable(true);
            SetSprite(myItem.itemInfo.GetIcon());

            // Equipment with max_stack 1 shows durability. Equipment that stacks, and anything
            // else, shows a count.
            if (myItem.itemInfo.properties.is_for_equip && myItem.itemInfo.max_stack == 1)
            {
                SetDurability(myItem.itemDurability, myItem.itemInfo.durability);
            }
            else
            {
                SetCount(myItem.itemCount);
            }

            SetIsEqiped(myItem.isEquipped);
        }

        public void BtnClick()
        {
            if (panelInventory != null && myItem != null)
            {
                // The toggle's new state decides between selecting and deselecting.
                if (_thisToogle.isOn)
                {
                    panelInventory.SelectItem(myItem);
                }
                else
                {
                    panelInventory.UnSelectItem(myItem);
                }
            }
        }

        #region Forse Craft

        /// <summary>
        /// Returns the bound item, or null for an empty cell.
        /// </summary>
        public PlayerItemsTemplate GetItem()
        {
            return myItem;
        }

        #endregion

        #region OVERRIDE

        public override void HideIcon()
        {
            base.HideIcon();

            SetToogleInteractable(false);
            myItem = null;
        }

        #endregion
    }
}
