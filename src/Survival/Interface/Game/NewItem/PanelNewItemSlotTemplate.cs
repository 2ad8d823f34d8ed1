/*
 * Fills one popup slot with an icon and a count or a delete mark, then runs its timed show and
 * hide cycle while keeping the owning panel's showingItem counter in step.
 */
using UnityEngine;

using UnityEngine.UI;

namespace Survival.Interface.Game.NewItem
{
	public class PanelNewItemSlotTemplate : SlotTemplate 
	{
		const float SHOW_TIME = 2f;
		
		public PanelNewItem panelNewItem;
		public Animator anim;

		public GameObject imgDelete;

		public void SetUpdateCount(PlayerItemsTemplate item, int delta)
		{
			if (item == null || item.itemInfo == null)
			{
				return;
			}

			SetSprite(item.itemInfo.GetIcon());
			SetCount(delta);
			imgDelete.SetActive(false);
			Show();
		}

		public void SetDelete(PlayerItemsTemplate item)
		{
			if (item == null || item.itemInfo == null)
			{
				return;
			}

			SetSprite(item.itemInfo.GetIcon());
			SetCount(false);
			imgDelete.SetActive(true);
			Show();
		}

		public void SetGold(int delta)
		{
			SetSprite(MyLoad.sprite("UI/Shop/coin", true));
			// The balance delta is negated, so a delta of -50 is shown as a count of 50.
			SetCount(-delta);
			imgDelete.SetActive(false);
			Show();
		}

		public override void Show()
		{
			panelNewItem.showingItem++;
			// Moving the slot to first sibling places the newest popup first among its siblings.
			transform.SetAsFirstSibling();
			gameObject.SetActive(true);
			anim.Play("Show");
			// With SHOW_TIME at 2, the Hide animation starts after 1 second, and the slot is
			// deactivated and freed for reuse after 2.
			Invoke("Hide", SHOW_TIME);
            Invoke("HideInvoke", SHOW_TIME-1);
		}

        void HideInvoke()
        {
            anim.Play("Hide");
        }

        public override void Hide()
		{
			panelNewItem.showingItem--;
			gameObject.SetActive(false);
		}
	}
}
