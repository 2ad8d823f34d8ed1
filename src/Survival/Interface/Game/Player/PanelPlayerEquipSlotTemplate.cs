/*
 * One body-slot button on the character screen. It shows the equipped item's icon with either its
 * inventory-wide count or its durability, and its toggle selects or deselects this slot on
 * PanelPlayer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Player {
    public class PanelPlayerEquipSlotTemplate : SlotTemplate {
        public GameObject backImage;
		public PanelPlayer panelPlayer;
		public string slotName;
		public bool showCount;
		private PlayerItemsTemplate myItem;

		public void SetTemplate (PlayerItemsTemplate item) {
			// An item with no template shows as an empty slot.
			if (item == null || item.itemInfo == null) {
			  HideIcon ();
			  return;
			}
			myItem = item;
            backImage.SetActive(true);
			SetSprite(myItem.itemInfo.GetIcon());

			//для пополняемых вещей изменяется количество
			if (showCount) {
				// The count is the total of all inventory items that share this template id, not
				// just this one stack.
				SetCount (MyPlayer.instance.items.GetItemCountByTemplateId (myItem.itemInfo.itemId));
			} else {
				SetDurability (myItem.itemDurability, myItem.itemInfo.durability);
			}
		}

		public void BtnClick () {
			if (_thisToogle.isOn && panelPlayer != null) {
				panelPlayer.SelectSlot (this);
			} else {
				// Turning the toggle off clears the selection, which returns PanelPlayer to the
				// stats view.
				panelPlayer.SelectSlot (null);
			}
		}

		public override void HideIcon () {
            base.HideIcon();
            // Hiding the back image along with the icon makes the slot look empty.
            backImage.SetActive(false);
			myItem = null;
		}
	}
}
