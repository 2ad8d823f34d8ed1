/*
 * Shared base for quick-item slots. SetItem binds a player item, stores its object id in
 * MyPlayer.instance.fastItems at slotId, shows the icon plus durability or count, and subscribes
 * to item count, durability and delete events. The handlers react only to events for the bound
 * item: they refresh the value, or empty the slot when the item is deleted. HideIcon unbinds,
 * writes 0 into the saved slot and unsubscribes, and OnDestroy also unsubscribes. Subclasses
 * decide what ClickSlot does.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Inventory
{
    public class PanelInventoryFastSlotTemplate : SlotTemplate
    {
        /// <summary>
        /// Index into MyPlayer.instance.fastItems.
        /// </summary>
        public int slotId;
        public PlayerItemsTemplate itemTemplate;

        public void SetItem(PlayerItemsTemplate itemTemplate)
        {
            // Null items, or items without template data, leave the slot unchanged.
            if (itemTemplate == null || itemTemplate.itemInfo == null)
                return;

            this.itemTemplate = itemTemplate;

            // Persists the binding, and PanelInventoryFast.Load reads these ids back.
            MyPlayer.instance.fastItems[slotId] = itemTemplate.itemObjectId;

            SetSprite(itemTemplate.itemInfo.GetIcon());
            UpdateValue();
            SetBtnInteractable(true);
            SetToogleInteractable(true);

            // Listeners are added on every SetItem (the hub takes each once); HideIcon and OnDestroy
            // remove them.
            Events.instance.AddListener<EventItemUpdateCount>(ActionItemUpdateCount);
            Events.instance.AddListener<EventItemUpdateDurability>(ActionItemUpdateDurability);
            Events.instance.AddListener<EventItemDelete>(ActionItemDelete);
        }

        public void UpdateValue()
        {
            // Single-stack equipment shows current durability against the template maximum.
            // Everything else shows its count.
            if (itemTemplate.itemInfo.properties.is_for_equip && itemTemplate.itemInfo.max_stack == 1)
            {
                SetDurability(itemTemplate.itemDurability, itemTemplate.itemInfo.durability);
            }
            else
            {
                SetCount(itemTemplate.itemCount);
            }
        }

        #region OVERRIDE

        public override void HideIcon()
        {
            base.HideIcon();

            SetToogleInteractable(false);
            itemTemplate = null;

            MyPlayer.instance.fastItems[slotId] = 0;

            // After unsubscribing, an empty slot gets no item events until SetItem binds it again.
            Events.instance.RemoveListener<EventItemUpdateCount>(ActionItemUpdateCount);
            Events.instance.RemoveListener<EventItemUpdateDurability>(ActionItemUpdateDurability);
            Events.instance.RemoveListener<EventItemDelete>(ActionItemDelete);
        }

        void OnDestroy()
        {
            Events.instance.RemoveListener<EventItemUpdateCount>(ActionItemUpdateCount);
            Events.instance.RemoveListener<EventItemUpdateDurability>(ActionItemUpdateDurability);
            Events.instance.RemoveListener<EventItemDelete>(ActionItemDelete);
        }

        /// <summary>
        /// Does nothing here, and subclasses override it.
        /// </summary>
        public virtual void ClickSlot()
        {
        }

        void ActionItemUpdateCount(EventItemUpdateCount res)
        {
            // Events name the item that changed, and only a match by itemObjectId refreshes this
            // slot.
            if (itemTemplate != null
                && itemTemplate.itemObjectId == res.item.itemObjectId)
            {
                UpdateValue();
            }
        }

        void ActionItemUpdateDurability(EventItemUpdateDurability res)
        {
            if (itemTemplate != null
                && itemTemplate.itemObjectId == res.item.itemObjectId)
            {
                UpdateValue();
            }
        }

        void ActionItemDelete(EventItemDelete res)
        {
            // Deleting the bound item empties the slot and clears its saved quick-slot id.
            if (itemTemplate != null
                && itemTemplate.itemObjectId == res.item.itemObjectId)
            {
                HideIcon();
            }
        }

        #endregion
    }
}
