/*
 * A craft-page slot holding one recipe. SetTemplate shows the recipe's icon and makes the toggle
 * usable. UpdateCount shows how many of the product the player owns. A click on a switched-on slot
 * passes the recipe to the craft panel, and HideIcon empties the slot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Craft
{
    public class PanelCraftSlotTemplate : SlotTemplate
    {
        public PanelCraft panelcraft;
        public RecipeTemplate myItem;

        public void SetTemplate(RecipeTemplate recipe)
        {
            // A null recipe empties the slot, the same as HideIcon.
            if (recipe == null)
            {
                HideIcon();
                return;
            }

            myItem = recipe;

            SetToogleInteractable(true);
            SetSprite(myItem.GetIcon());
        }

        public void UpdateCount()
        {
            if (myItem == null)
                return;

            int count = MyPlayer.instance.items.GetItemCountByTemplateId(myItem.product_item_id);
            if (count > 0)
            {
                SetCount(count);
            }
            else
            {
                // When none are owned, the bool overload of SetCount is called instead of showing
                // 0.
                SetCount(false);
            }
        }

        public void BtnClick()
        {
            // Acts only while the toggle is on, so switching a slot off sends nothing.
            if (_thisToogle.isOn 
                && panelcraft != null 
                && myItem != null)
                panelcraft.SelectItem(myItem);
        }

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
