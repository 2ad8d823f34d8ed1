/*
 * Shows short popups for inventory changes. Each item count change, item deletion or gold balance
 * change arrives as an event, takes a slot from a reusable pool and fills it. New popups start
 * only while fewer than MAX_ITEM are showing; extra events are dropped, not queued. The
 * showingItem counter is shared with the slots, which raise it when shown and lower it when
 * hidden.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Interface.Game.NewItem
{
	public class PanelNewItem : MonoBehaviour 
	{
		const byte MAX_ITEM = 5;
		
		public GameObject template;
		public byte showingItem;

		List<PanelNewItemSlotTemplate> pullList = new List<PanelNewItemSlotTemplate>();
		
		void OnEnable()
		{
			Events.instance.AddListener<EventUpdateBalance>(UpdateBalanceListener);
			Events.instance.AddListener<EventItemUpdateCount>(ActionItemUpdateCount);
			Events.instance.AddListener<EventItemDelete>(ActionItemDelete);
		}

		void OnDisable()
		{
			Events.instance.RemoveListener<EventUpdateBalance>(UpdateBalanceListener);
			Events.instance.RemoveListener<EventItemUpdateCount>(ActionItemUpdateCount);
			Events.instance.RemoveListener<EventItemDelete>(ActionItemDelete);
		}

		void ActionItemUpdateCount(EventItemUpdateCount arg)
		{
			// showingItem is raised by the slot's Show and lowered by its Hide, so while 5 popups
			// are visible this event shows nothing.
			if (showingItem >= MAX_ITEM)
			{
				return;
			}
			
			PanelNewItemSlotTemplate newItemSlotTemplate = GetTemplate();
			newItemSlotTemplate.SetUpdateCount(arg.item, arg.delta);
		}

		void ActionItemDelete(EventItemDelete arg)
		{
			if (showingItem >= MAX_ITEM)
			{
				return;
			}

			PanelNewItemSlotTemplate newItemSlotTemplate = GetTemplate();
			newItemSlotTemplate.SetDelete(arg.item);
		}

		void UpdateBalanceListener(EventUpdateBalance arg)
		{
			// The purchase sound plays before the cap check, so it is heard even when no popup
			// appears.
			PlayerSound.BuyItem();
			
			if (showingItem >= MAX_ITEM)
			{
				return;
			}
			
			PanelNewItemSlotTemplate newItemSlotTemplate = GetTemplate();
			newItemSlotTemplate.SetGold(arg.delta);
		}

		PanelNewItemSlotTemplate GetTemplate()
		{
			// A slot counts as free when its GameObject is inactive, which its Hide sets; a new
			// clone is made only when no pooled slot is free.
			foreach (PanelNewItemSlotTemplate panelNewItemSlotTemplate in pullList)
            {
                if (!panelNewItemSlotTemplate.gameObject.activeSelf)
                {
                    return panelNewItemSlotTemplate;
                }
            }

			GameObject clone = Instantiate(template.gameObject);
            clone.transform.SetParent(template.transform.parent);
            clone.transform.localScale = template.transform.localScale;
			
			PanelNewItemSlotTemplate newSlot = clone.GetComponent<PanelNewItemSlotTemplate>();
            pullList.Add(newSlot);

            return newSlot;
		}
	}
}
