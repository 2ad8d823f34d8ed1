/*
 * Shows the loot window for a dropbox or a world chest, opened through the loot events once Init
 * has subscribed to them. A chest can pass through a locked view that spends one template-1000
 * item, a gold view, and the item list; a dropbox goes straight to the item list. CurrentLootItems
 * and CurrentLootIcons run parallel by index, and freeSlots tracks bag space left after the ticked
 * entries. Taking hands the source to MyPlayer, then ClosePanel unpauses and tears down the icons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PanelLoot : MonoBehaviour
{
    public GameObject PanelTake;

    public GameObject PanelOpen;

    public GameObject PanelGold;

    public Button BtnOpenCheset;

    public Text textGoldCount;

    public GridLayoutGroup grid;

    public RectTransform Content;
    public List<SavePlayerItems> CurrentLootItems;

    public List<LootItemIconTemplate> CurrentLootIcons;

    public Text FreeSlotsCount;

    /// <summary>
    /// Bag slots still free after the ticked entries; set in OpenPanel and adjusted by CheckSlots.
    /// </summary>
    private int freeSlots;

    public GameObject template;

    public Button TakeAllButton;

    public Button TakeAllSelect;
    public PanelInteraction panelInteraction;

    /// <summary>
    /// Entries ticked through CheckSlots; emptied by each OpenPanel.
    /// </summary>
    private List<SavePlayerItems> SelectedLootItems;

    /// <summary>
    /// TakeAll and TakeSelected act on whichever of box and chest is non-null; ClosePanel clears
    /// both.
    /// </summary>
    private DropBox box;

    private ChestInteract chest;

    /// <summary>
    /// Must run before any loot event is raised; OnDestroy removes the same listeners.
    /// </summary>
    public void Init()
    {
        Events.instance.AddListener<EventLootOpenBox>(ListenerLootOpenBox);
        Events.instance.AddListener<EventLootOpenChest>(ListenerLootOpenChest);
    }

    public void OnDestroy()
    {
        Events.instance.RemoveListener<EventLootOpenBox>(ListenerLootOpenBox);
        Events.instance.RemoveListener<EventLootOpenChest>(ListenerLootOpenChest);
    }

    private void ListenerLootOpenBox(EventLootOpenBox arg)
    {
        SetLootItems(arg.box);
        OpenPanel();
    }

    private void ListenerLootOpenChest(EventLootOpenChest arg)
    {
        SetLootItems(arg.chest);
        OpenPanel();
    }

    /// <summary>
    /// Destroys every icon instance, empties both lists, hides the panel, unpauses and raises the
    /// close event.
    /// </summary>
    public void ClosePanel()
    {
        box = null;
        chest = null;
        CurrentLootIcons.ForEach(delegate (LootItemIconTemplate child)
        {
            Destroy(child.gameObject);
        });
        CurrentLootIcons = new List<LootItemIconTemplate>();
        CurrentLootItems = new List<SavePlayerItems>();
        base.gameObject.SetActive(false);
        MApplication.instance.pause = false;
        WorldEvents.LootClose();
    }

    /// <summary>
    /// Sizes Content to whole rows: 7 entries in a 3-column grid give 7 / 3 = 2 rows plus 1 for the
    /// remainder, so 3 rows of cellSize.y. Take-all is enabled only when there is a free slot for
    /// every entry, counting none as stackable. Relies on SetLootItems having filled
    /// CurrentLootItems first.
    /// </summary>
    public void OpenPanel()
    {
        MApplication.instance.pause = true;
        Content.sizeDelta = new Vector2(0f, Content.GetComponent<GridLayoutGroup>().cellSize.y * (CurrentLootItems.Count / grid.constraintCount + ((CurrentLootItems.Count % grid.constraintCount != 0) ? 1 : 0)));
        base.gameObject.SetActive(true);
        freeSlots = MyPlayer.instance.bag.size - MyPlayer.instance.items.Items.Count;
        FreeSlotsCount.text = Localization.GetText("#FreeSlots") + freeSlots;
        TakeAllButton.interactable = freeSlots - CurrentLootItems.Count >= 0;
        SelectedLootItems = new List<SavePlayerItems>();
    }

    public void SetLootItems(DropBox box)
    {
        PanelTake.SetActive(true);
        PanelOpen.SetActive(false);
        PanelGold.SetActive(false);
        this.box = box;
        SetCurrentLootItems(box.items);
    }

    /// <summary>
    /// An opened chest shows gold while it holds any, then its items; an unopened one shows the
    /// open view, whose button needs at least one item of template 1000.
    /// </summary>
    public void SetLootItems(ChestInteract chest)
    {
        this.chest = chest;
        if (chest.isOpen)
        {
            if (chest.money.count > 0)
            {
                PanelTake.SetActive(false);
                PanelOpen.SetActive(false);
                PanelGold.SetActive(true);
                textGoldCount.text = "+" + chest.money.count;
            }
            else
            {
                PanelTake.SetActive(true);
                PanelOpen.SetActive(false);
                PanelGold.SetActive(false);
                SetCurrentLootItems(chest.items);
            }
        }
        else
        {
            int keyCount = MyPlayer.instance.items.GetItemCountByTemplateId(1000);
            BtnOpenCheset.interactable = keyCount > 0;
            PanelTake.SetActive(false);
            PanelOpen.SetActive(true);
            PanelGold.SetActive(false);
        }
    }

    /// <summary>
    /// Creates one icon per item under Content and passes its index i, so entry i of
    /// CurrentLootIcons and CurrentLootItems describe the same item.
    /// </summary>
    private void SetCurrentLootItems(List<SavePlayerItems> items)
    {
        TakeAllSelect.interactable = false;
        CurrentLootIcons = new List<LootItemIconTemplate>();
        CurrentLootItems = new List<SavePlayerItems>();
        for (int i = 0; i < items.Count; i++)
        {
            CurrentLootItems.Add(items[i]);
            GameObject entry = Instantiate(template);
            entry.transform.SetParent(Content);
            entry.transform.localScale = Vector3.one;
            entry.SetActive(true);
            ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(items[i].itemTemplateId);
            Sprite icon = itemTemplate.GetIcon();
            entry.GetComponent<LootItemIconTemplate>().SetItem(icon, items[i].itemDurability, itemTemplate.durability, items[i].itemCount, i);
            CurrentLootIcons.Add(entry.GetComponent<LootItemIconTemplate>());
        }
    }

    /// <summary>
    /// Toggles one loot entry. slotsNeeded is 1 when taking it is counted as needing a new bag slot,
    /// 0 when it is counted as stacking; the same slotsNeeded is given back on deselect.
    /// </summary>
    public void CheckSlots(int pos)
    {
        if (!CurrentLootIcons[pos].IsOn)
        {
            int slotsNeeded;
            SavePlayerItems lootItem = CurrentLootItems[pos];
            ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(lootItem.itemTemplateId);
            int ownedCount = MyPlayer.instance.items.GetItemCountByTemplateId(lootItem.itemTemplateId);
            // Example with max_stack 20 and 10 to take: owning 0 needs a slot; owning 5 leaves 20
            // - 15 = 5 room, so 0; owning 15 gives 20 - 25 = -5, so 1; owning 40 is past one stack
            // and 40 % 20 = 0, so 1; owning 45 leaves 45 % 20 = 5, so 0.
            if (ownedCount - itemTemplate.max_stack <= 0)
            {
                slotsNeeded = ((ownedCount == 0 || itemTemplate.max_stack - (lootItem.itemCount + ownedCount) <= 0) ? 1 : 0);
            }
            else
            {
                slotsNeeded = ((ownedCount % itemTemplate.max_stack <= 0) ? 1 : 0);
            }
            // Ticking is refused, and the icon forced off, when it would need a slot that is not
            // free.
            if (freeSlots - slotsNeeded >= 0)
            {
                freeSlots -= slotsNeeded;
                CurrentLootIcons[pos].SetOn();
                SelectedLootItems.Add(lootItem);
            }
            else
            {
                CurrentLootIcons[pos].SetOff();
            }
        }
        else
        {
            int slotsNeeded;
            SavePlayerItems lootItem = CurrentLootItems[pos];
            ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(lootItem.itemTemplateId);
            int ownedCount = MyPlayer.instance.items.GetItemCountByTemplateId(lootItem.itemTemplateId);
            if (ownedCount - itemTemplate.max_stack <= 0)
            {
                slotsNeeded = ((ownedCount == 0 || itemTemplate.max_stack - (lootItem.itemCount + ownedCount) <= 0) ? 1 : 0);
            }
            else
            {
                slotsNeeded = ((ownedCount % itemTemplate.max_stack <= 0) ? 1 : 0);
            }
            freeSlots += slotsNeeded;
            SelectedLootItems.Remove(lootItem);
            CurrentLootIcons[pos].SetOff();
        }
        TakeAllSelect.interactable = SelectedLootItems.Count > 0;
        FreeSlotsCount.text = Localization.GetText("#FreeSlots") + freeSlots;
    }

    public void TakeAll()
    {
        if (box != null)
        {
            MyPlayer.instance.GetDropBox(box);
        }
        if (chest != null)
        {
            MyPlayer.instance.GetChest(chest);
        }
        PlayerSound.TakeItem();
        ClosePanel();
    }

    public void TakeSelected()
    {
        if (box != null)
        {
            MyPlayer.instance.GetDropBox(box, SelectedLootItems);
        }
        if (chest != null)
        {
            MyPlayer.instance.GetChest(chest, SelectedLootItems);
        }
        PlayerSound.TakeItem();
        ClosePanel();
    }

    /// <summary>
    /// Spends one template-1000 item, marks the chest open and redraws, which now shows the gold
    /// view or the items.
    /// </summary>
    public void OpenChest()
    {
        if (chest != null)
        {
            MyPlayer.instance.DeleteItem(1000, 1);
            chest.isOpen = true;
            SetLootItems(chest);
            OpenPanel();
        }
    }

    /// <summary>
    /// Moves the chest's gold into the balance and zeroes it, so the redraw switches from the gold
    /// view to the item list.
    /// </summary>
    public void TakeMoneyChest()
    {
        if (chest != null)
        {
            Balance.golds += chest.money.count;
            chest.money.count = 0;
            SetLootItems(chest);
            OpenPanel();
        }
    }
}
