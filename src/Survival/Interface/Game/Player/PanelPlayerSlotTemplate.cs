/*
 * One entry in PanelPlayer's item list: its toggle mirrors whether the item is equipped, and
 * turning the toggle on asks PanelPlayer to equip the item.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Player {
    public class PanelPlayerSlotTemplate : SlotTemplate {
		public PanelPlayer panelPlayer;
		private PlayerItemsTemplate myItem;

		public void SetTemplate (PlayerItemsTemplate item) {
			if (item == null || item.itemInfo == null) {
			  HideIcon ();
			  return;
			}
			myItem = item;
			SetToogleInteractable (true);
			_thisToogle.isOn = myItem.isEquipped;

			SetSprite(myItem.itemInfo.GetIcon());

			//для вещей одевающихся на тело
			if (myItem.itemInfo.properties.is_for_equip && myItem.itemInfo.max_stack == 1) {
				SetDurability (myItem.itemDurability, myItem.itemInfo.durability);
			} else {
				SetCount (myItem.itemCount);
			}
		}

		public void BtnClick () {
			// The isFilling check ignores toggles switched on while PanelPlayer is setting the
			// entries.
			if (_thisToogle.isOn && panelPlayer != null && !panelPlayer.isFilling) {
				panelPlayer.SelectItem (myItem);
			}
		}
        public PlayerItemsTemplate GetItem()
        {
            return myItem;
        }
        public override void HideIcon () {
            base.HideIcon();
            // A cleared entry is made non-interactable and switched off, so it can't be picked.
            SetToogleInteractable (false);
			_thisToogle.isOn = false;
			myItem = null;
		}
	}
}
