/*
 * Lists the player's inventory on the chest screen, one slot per bag space. Slots up to the item
 * count show items and the rest are cleared; a bag size of 20 with 7 items, for example, fills
 * slots 0 to 6 and empties slots 7 to 19.
 */
using System.Collections.Generic;
using UnityEngine;
using Survival.Interface.Game.Player;

namespace Survival.Interface.Game.PlayerChest {
    public class PanelPlayerChestLeft : FillScrollBox {
        private List<PlayerItemsTemplate> itemsSelect = new List<PlayerItemsTemplate>();
        /// <summary>
        /// кеш дочерних объектов
        /// </summary>
        private Dictionary<int, PanelPlayerChestLeftSlotTemplate> childDict = new Dictionary<int, PanelPlayerChestLeftSlotTemplate>();
        
        public void ShowItems () {
			itemsSelect = MyPlayer.instance.items.Items;
			itemCountFill = itemsSelect.Count;
			// The scroll box is sized to the bag's capacity, not to the number of items.
			itemCountAll = MyPlayer.instance.bag.size;

			FillItems (0);
			SetValueInItems ();
		}

		private void SetValueInItems () {
			for (int i=0; i < itemCountAll; i++) {
				PanelPlayerChestLeftSlotTemplate child = GetChildObject(i);
				// A child without the slot component is skipped.
				if (child) {
					if (i < itemCountFill) {
						child.SetTemplate (itemsSelect [i]);
					} else {
						child.HideIcon ();
					}
				}
			}
		}
        private PanelPlayerChestLeftSlotTemplate GetChildObject(int i)
        {
            // Keys are indices into childObject; the component is looked up once per index and
            // then reused.
            if (!childDict.ContainsKey(i))
            {
                PanelPlayerChestLeftSlotTemplate slot = childObject[i].GetComponent<PanelPlayerChestLeftSlotTemplate>();
                childDict.Add(i, slot);
            }
            return childDict[i];
        }
    }
}
