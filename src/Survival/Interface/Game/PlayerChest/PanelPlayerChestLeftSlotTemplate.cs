/*
 * One inventory cell on the chest screen; clicking a filled cell sends its item to the chest
 * through PanelPlayerChest.ToChest.
 */
using UnityEngine;
using UnityEngine.UI;
using Survival.Interface.Game.Player;

namespace Survival.Interface.Game.PlayerChest {
    public class PanelPlayerChestLeftSlotTemplate : SlotTemplate {

		public PanelPlayerChest panelPlayerChest;
		private PlayerItemsTemplate myItem;

		public void SetTemplate (PlayerItemsTemplate item) {
			if (item == null || item.itemInfo == null) {
				HideIcon ();
				return;
			}

			myItem = item;
			SetBtnInteractable (true);
			SetSprite(myItem.itemInfo.GetIcon());

			// для вещей одевающихся на тело
			if (myItem.itemInfo.properties.is_for_equip && myItem.itemInfo.max_stack == 1) {
				SetDurability (myItem.itemDurability, myItem.itemInfo.durability);
			} else {
				SetCount (myItem.itemCount);
			}
			// Equipped items are still listed here and are marked as equipped.
			SetIsEqiped (myItem.isEquipped);
		}

		public void BtnClick () {
			if (panelPlayerChest != null && myItem != null) {
				panelPlayerChest.ToChest (myItem);
			}
		}

		public override void HideIcon () {
			base.HideIcon ();
			// With the button off and myItem cleared, a click on an empty cell does nothing.
			SetBtnInteractable (false);
			myItem = null;
		}
	}
}
