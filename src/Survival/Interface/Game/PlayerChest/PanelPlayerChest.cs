/*
 * Moves items between the player's inventory on the left and the chest chosen by id on the right.
 * Once Init has subscribed, an EventPlayerChestOpen stores the chest id and activates the panel,
 * and OnEnable fills both sides. Each move checks for room first, adds the item to the
 * destination, removes it from the source and redraws both sides.
 */
using UnityEngine;
using Survival.Interface.Game.Player;

namespace Survival.Interface.Game.PlayerChest {
    public class PanelPlayerChest : MonoBehaviour {
		public PanelPlayerChestLeft left;
		public PanelPlayerChestRight right;
		public int id;

		public void Init () {
			Events.instance.AddListener<EventPlayerChestOpen> (ListenerPlayerChestOpen);
		}

		public void OnDestroy () {
			Events.instance.RemoveListener<EventPlayerChestOpen> (ListenerPlayerChestOpen);
		}

		private void ListenerPlayerChestOpen(EventPlayerChestOpen arg) {
			// id is set before Show so that OnEnable fills the right side with this chest.
			id = arg.id;
			Show ();
		}

		void OnEnable () {
			ShowItems ();
		}

		private void ShowItems () {
			left.ShowItems ();
			right.ShowItems (id);
		}

		public void Hide () {
			gameObject.SetActive (false);
			WorldEvents.LootClose ();
		}

		public void Show () {
			gameObject.SetActive (true);
		}

		public void ToChest (PlayerItemsTemplate item) {
			// The chest stores the item's save form, not the live inventory object.
			SavePlayerItems saveItem = item.ItemFoSave ();

			// If the chest has no room, the item stays in the inventory and nothing is redrawn.
			if (!MyPlayer.instance.playerChest.CheckAdd (id, saveItem)) {
				return;
			}

			MyPlayer.instance.playerChest.Add (id, saveItem);
			MyPlayer.instance.DeleteItem (item);
			ShowItems ();
		}

		public void ToInventory (SavePlayerItems item) {
			// Checks that the inventory can take this template and count before anything moves.
			if (!MyPlayer.instance.ChackAddItem (item.itemTemplateId, item.itemCount)) {
				return;
			}

			MyPlayer.instance.AddItem (item, true);
			MyPlayer.instance.playerChest.Delete (id, item);
			ShowItems ();
		}
	}
}
