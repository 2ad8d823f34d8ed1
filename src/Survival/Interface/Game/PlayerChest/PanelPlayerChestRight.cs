/*
 * Lists one player chest's contents on the chest screen, using PlayerChestManager.MAX_SIZE slots.
 * With 3 items in the chest, for example, slots 0 to 2 show them and the rest are cleared.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Interface.Game.PlayerChest {
    public class PanelPlayerChestRight : FillScrollBox {
		private int id;
		private DropBox box;

		/// <summary>
		/// кеш дочерних объектов
		/// </summary>
		private Dictionary<int,PanelPlayerChestRightSlotTemplate> childDict = new Dictionary<int, PanelPlayerChestRightSlotTemplate> ();

		public void ShowItems (int newId) {
			id = newId;
			// box is fetched again on every call, so moves made through PanelPlayerChest appear
			// once ShowItems runs.
			box = MyPlayer.instance.playerChest.Get(id);
			itemCountFill = box.items.Count;
			itemCountAll = PlayerChestManager.MAX_SIZE;

			FillItems (0);
			SetValueInItems ();
		}

		private void SetValueInItems () {
			for (int i=0; i < itemCountAll; i++) {
				PanelPlayerChestRightSlotTemplate child = GetChildObject(i);
				if (child) {
					if (i < itemCountFill) {
						child.SetTemplate (box.items [i]);
					} else {
						child.HideIcon ();
					}
				}
			}
		}

		private PanelPlayerChestRightSlotTemplate GetChildObject (int i) {
			if (!childDict.ContainsKey (i)) {
				// Keys are indices into childObject; each component lookup is cached.
				PanelPlayerChestRightSlotTemplate slot = childObject [i].GetComponent<PanelPlayerChestRightSlotTemplate> ();
				childDict.Add (i, slot);
			}
			return childDict [i];
		}
	}
}
