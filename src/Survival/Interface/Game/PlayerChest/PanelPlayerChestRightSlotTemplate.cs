/*
 * One chest cell. Chest entries are saved records that hold only a template id, so the icon,
 * maximum durability and stacking rules come from ParseObjects' item templates. Clicking a filled
 * cell moves its item back to the inventory through ToInventory.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.PlayerChest {
    public class PanelPlayerChestRightSlotTemplate : SlotTemplate {
		public PanelPlayerChest panelPlayerChest;
		private SavePlayerItems myItem;

		public void SetTemplate (SavePlayerItems item) {
			if (item == null) {
				HideIcon ();
				return;
			}
			myItem = item;
			SetBtnInteractable (true);

			ItemTemplate itemInfo = ParseObjects.instance.items.GetTemplate (myItem.itemTemplateId);
			SetSprite(itemInfo.GetIcon());

			//для вещей одевающихся на тело
			if (itemInfo.properties.is_for_equip && itemInfo.max_stack == 1) {
				SetDurability (myItem.itemDurability, itemInfo.durability);
			} else {
				SetCount (myItem.itemCount);
			}

			SetIsEqiped (myItem.isEquipped);
		}

		public void BtnClick () {
			if (panelPlayerChest != null && myItem != null) {
				panelPlayerChest.ToInventory (myItem);
			}
		}

		public override void HideIcon () {
			base.HideIcon ();
			// With the button off and myItem null, an empty cell ignores clicks.
			SetBtnInteractable (false);
			myItem = null;
		}
	}
}
