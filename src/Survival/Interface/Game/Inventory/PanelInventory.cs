/*
 * Bag grid of the game inventory, built on FillScrollBox. ShowItems takes the player's item list
 * and bag size, sizes the grid, fills one slot per item and empties the rest, then clears the
 * selection and refreshes the Use, Drop and Trash buttons. While enabled it listens for item
 * count, durability, delete and equip events and redraws the whole grid on each one. Slots report
 * toggles through SelectItem and UnSelectItem, which keep selectItem, the info panel and the
 * buttons in step. The button handlers act on selectItem through the player.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Survival.Interface.Game.Inventory
{
    public class PanelInventory : FillScrollBox
    {
        public PanelInventoryInfo panelInfo;
        public Button btnUse, btnDrop, btnTrash;
        public Transform itemAddNew;

        /// <summary>
        /// Item of the switched-on slot, or null. The fast panel and every button handler read it.
        /// </summary>
        public PlayerItemsTemplate selectItem;

        List<PlayerItemsTemplate> itemsSelect = new List<PlayerItemsTemplate>();
        /// <summary>
        /// Slot components cached by grid index and filled on first lookup.
        /// </summary>
        Dictionary<int, PanelInventoySlotTemplate> childDict = new Dictionary<int, PanelInventoySlotTemplate>();

        public void OnEnable()
        {
            // Redraws before subscribing, so the grid is current as soon as the panel opens.
            ShowItems();

            Events.instance.AddListener<EventItemUpdateCount>(ActionItemUpdateCount);
            Events.instance.AddListener<EventItemUpdateDurability>(ActionItemUpdateDurability);
            Events.instance.AddListener<EventItemDelete>(ActionItemDelete);
            Events.instance.AddListener<EventItemEqip>(ActionItemEqip);
        }

        /// <summary>
        /// Unsubscribes on disable, so a hidden inventory does no redraws.
        /// </summary>
        public void OnDisable()
        {
            Events.instance.RemoveListener<EventItemUpdateCount>(ActionItemUpdateCount);
            Events.instance.RemoveListener<EventItemUpdateDurability>(ActionItemUpdateDurability);
            Events.instance.RemoveListener<EventItemDelete>(ActionItemDelete);
            Events.instance.RemoveListener<EventItemEqip>(ActionItemEqip);
        }
        void ActionItemUpdateCount(EventItemUpdateCount arg)
        {
            // Every handler calls ShowItems, and ShowItems ends in DisableToggle, so any item
            // event also drops the current selection.
            ShowItems();
        }

        void ActionItemUpdateDurability(EventItemUpdateDurability arg)
        {
            ShowItems();
        }

        void ActionItemDelete(EventItemDelete arg)
        {
            ShowItems();
        }

        void ActionItemEqip(EventItemEqip arg)
        {
            ShowItems();
        }

        public void ShowItems()
        {
            itemsSelect = MyPlayer.instance.items.Items;

            // itemCountFill is the number of items owned and itemCountAll the number of bag cells.
            // With 4 items in a 12-cell bag, cells 0-3 are filled and 4-11 are empty.
            itemCountFill = itemsSelect.Count;
            itemCountAll = MyPlayer.instance.bag.size;

            // One extra element is counted in the height. itemAddNew is then moved after all
            // slots.
            FillItems(1);

            // Moved to the end after FillItems, because FillItems may have appended new clones
            // behind it.
            itemAddNew.transform.SetAsLastSibling();

            SetValueInItems();
            DisableToggle();
            UpdateAllBtn();
        }

        void SetValueInItems()
        {
            // Loops over bag cells only, so items beyond the bag size get no slot.
            for (int i = 0; i < itemCountAll; i++)
            {
                PanelInventoySlotTemplate child = GetChildObject(i);

                // Unity's null test skips cells that have no slot component.
                if (child)
                {
                    if (i < itemCountFill)
                    {
                        child.SetTemplate(itemsSelect[i]);
                    }
                    else
                    {
                        child.HideIcon();
                    }
                }
            }
        }

        public void DisableToggle()
        {
            for (int i = 0; i < itemCountAll; i++)
            {
                PanelInventoySlotTemplate child = GetChildObject(i);
                if (child)
                {
                    child.SetToogleIsOn(false);
                }
            }

            // Clearing the toggles also clears the info panel and the selection, so no button
            // stays enabled for an item that is not shown.
            panelInfo.Hide();
            selectItem = null;
            UpdateAllBtn();
        }

        public void SelectItem(PlayerItemsTemplate clickItem)
        {
            selectItem = clickItem;
            panelInfo.Show(selectItem);
            UpdateAllBtn();

            // Advances the tutorial when tutorialQuest is false and the chosen item's id equals
            // the tutorial's SelectItemId.
            if (!MyPlayer.instance.tutorial.tutorialQuest &&
                MyPlayer.instance.tutorial.SelectItemId == selectItem.itemInfo.itemId)
            {
                WorldEvents.TutorialNextStep();
            }
        }

        public void UnSelectItem(PlayerItemsTemplate clickItem)
        {
            // Clears the selection only if the info panel was showing this exact item. Switching
            // off an old slot after picking a new one therefore keeps the new choice.
            bool result = panelInfo.Clear(clickItem);
            if (result)
            {
                selectItem = null;
                UpdateAllBtn();
            }
        }

        void UpdateAllBtn()
        {
            UpdateBtnUse();
            UpdateBtnDrop();
            UpdateBtnTrash();
        }

        void UpdateBtnUse()
        {
            // Use needs a selected item that can be equipped or used.
            btnUse.interactable =
                selectItem != null &&
                (selectItem.itemInfo.properties.is_for_equip ||
                selectItem.itemInfo.properties.is_for_use)
            ;
        }

        public void ClickBtnUse()
        {
            MyPlayer.instance.ActionItem(selectItem);
        }

        void UpdateBtnDrop()
        {
            // Equipped items can't be dropped.
            bool enable =
                selectItem != null
                && !selectItem.isEquipped
            ;
            btnDrop.interactable = enable;
        }

        public void ClickBtnDrop()
        {
            PlayerSound.DropItems();

            // DropItem runs before DeleteItem, while selectItem still refers to the bag entry.
            MyPlayer.instance.DropItem(selectItem);
            MyPlayer.instance.DeleteItem(selectItem);
        }

        void UpdateBtnTrash()
        {
            // Trash follows the same rule as Drop: no equipped items.
            bool enable =
                selectItem != null
                && !selectItem.isEquipped
            ;
            btnTrash.interactable = enable;
        }

        public void ClickBtnTrash()
        {
            MyPlayer.instance.DeleteItem(selectItem);
        }

        PanelInventoySlotTemplate GetChildObject(int i)
        {
            if (!childDict.ContainsKey(i))
            {
                // Reads childObject from FillScrollBox, so FillItems must already have created
                // cell i.
                PanelInventoySlotTemplate template = childObject[i].GetComponent<PanelInventoySlotTemplate>();
                childDict.Add(i, template);
            }

            return childDict[i];
        }
    }
}
