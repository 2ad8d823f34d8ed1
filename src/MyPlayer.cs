/*
 * Holds the whole player session as one lazily created object: inventory, stats, skills, bag, the
 * world managers, counters and saved positions. Every gameplay action goes through it. Items enter
 * through the AddItem overloads. The list overloads first check bag space, then fill existing
 * stacks up to max_stack, then open new stacks whose object ids come from a pool of ids in use;
 * what does not fit is dropped into the world. Equipping, wear and breakage rebuild stats from
 * defaults plus every equipped item. Save and Load copy this state, the sky cycle and the weather
 * to and from a binary file at the current save path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MyPlayer
{
    /// <summary>
    /// Backing field of the singleton; NewGame replaces it with a fresh object.
    /// </summary>
    private static MyPlayer _instance;

    public PlayerItemsColection items;
    public PlayerStats stats;
    public PlayerSkills skills;
    public Balance balance;
    public Bag bag;

    public ResourceManager resources;
    public AnimalsManager animals;
    public DropBoxManager dropBox;
    public PlayerChestManager playerChest;
    public ChestManager chests;
    public BuildingManager buildings;
    public QuestsManager quests;
    public TutorialManager tutorial;

    public Vector3 savePosition;
    public Quaternion saveRotation;
    public Vector3 bedPosition = Vector3.zero;
    public Vector3 diePosition = Vector3.zero;

    public GameDifficult difficult;

    /// <summary>
    /// Saved and restored by Save/Load; Deads grows in AddHP, Kills in AttackAnimals and Builds in
    /// BuildingSpawn.
    /// </summary>
    public int daysCount = 0;
    public int Deads = 0;
    public int Kills = 0;
    public int Builds = 0;

    /// <summary>
    /// Only copied to and from the save here; nothing in this class advances it.
    /// </summary>
    public long time;
    public bool isFirst;

    public float SpeedMultiplier = 1;

    /// <summary>
    /// Quick-slot entries; ClearFastItems resets them to six zeros, while Load takes whatever array
    /// the save holds, so its length comes from the save.
    /// </summary>
    public int[] fastItems = new int[6];
    /// <summary>
    /// Object ids currently handed out to item stacks: GetNewObjectId adds, ClearId removes,
    /// DeleteItems empties it and UpdatePullItemId refills it after loading.
    /// </summary>
    List<int> pullItemId = new List<int>();

    /// <summary>
    /// Starts true, so a new player object begins in the menu state without raising the rotation
    /// event.
    /// </summary>
    private bool _inMenu = true;

    /// <summary>
    /// Private, so the only ways to build a player are the instance getter and NewGame. The start
    /// items are added last because AddItem needs the item collection, the quest manager and the
    /// bag to exist already.
    /// </summary>
    private MyPlayer()
    {
        items = new PlayerItemsColection();
        stats = new PlayerStats();
        skills = new PlayerSkills();
        balance = new Balance();
        bag = new Bag();

        resources = new ResourceManager();
        animals = new AnimalsManager();
        dropBox = new DropBoxManager();
        chests = new ChestManager();
        playerChest = new PlayerChestManager();
        buildings = new BuildingManager();
        quests = new QuestsManager();
        tutorial = new TutorialManager();

        difficult = new GameDifficult();

        AddStartItems();
    }

    /// <summary>
    /// The new object is stored before MApplication.instance.Init runs, so any access to instance
    /// made during Init returns this object instead of creating another.
    /// </summary>
    public static MyPlayer instance
    {
        get
        {
            if (MyPlayer._instance == null)
            {
                MyPlayer._instance = new MyPlayer();
                MApplication.instance.Init();
            }
            return MyPlayer._instance;
        }
    }

    public bool inMenu
    {
        get
        {
            return _inMenu;
        }
        // Leaving the menu (value false) raises PlayerRotate(true), entering it raises
        // PlayerRotate(false).
        set
        {
            _inMenu = value;
            WorldEvents.PlayerRotate(!value);
        }
    }

    /// <summary>
    /// Goes through the normal AddItem, so these start items also count toward item quests.
    /// </summary>
    public void AddStartItems()
    {
        AddItem(6, 24);
        AddItem(1000012, 2);
    }

    private void AddTestItems()
    {
        AddItem(0006, 24);//Гель
        AddItem(2000701, 10);//Препарат Живорост
        AddItem(2000701, 10);//Препарат Живорост
        AddItem(1000012, 2);//Факел

        AddItem(1001000, 1);//Шорты

        AddItem(1001100, 1);//Повязка для волос на голове

        AddItem(1001200, 1);//Надеть Ботинки

        AddItem(1002000, 2);//Леска
        AddItem(1003000, 1);//Набедренная повязка
        AddItem(1004000, 1);//Кожанка
        AddItem(1000012, 1);//Факел
        AddItem(3002000, 1);
        AddItem(3002100, 1);
        AddItem(3002200, 1);
        AddItem(3002300, 1);

        AddItem(2000100, 10);
        AddItem(2000101, 10);
        AddItem(2000102, 10);
        AddItem(2000103, 10);
        AddItem(2000104, 10);
        AddItem(2000105, 10);
        AddItem(2000106, 10);
        AddItem(2000107, 10);
        AddItem(2000108, 10);
        AddItem(2000301, 10);
        AddItem(2000302, 10);
        AddItem(2000303, 10);
        AddItem(2000304, 10);
        AddItem(2000305, 10);
        AddItem(2000306, 10);
        AddItem(2000307, 10);
        AddItem(2000308, 10);
    }

    private void AddClothSet()
    {
        AddItem(3005000, 1);
        AddItem(3005100, 1);
        AddItem(3005200, 1);
        AddItem(3005300, 1);
    }

    private void AddСhitinhSet()
    {
        AddItem(3006000, 1);
        AddItem(3006100, 1);
        AddItem(3006200, 1);
        AddItem(3006300, 1);
    }

    /// <summary>
    /// Dry run of AddItem(int, int) that changes nothing. It first takes away what fits into
    /// existing stacks of the template, then counts how many new stacks the remainder needs.
    /// Example: max_stack 10, stacks holding 7 and 10, adding 15: the first takes 3, the second 0,
    /// and 12 remain, needing 2 new stacks. The result is true if the stack count plus 2 is within
    /// bag.size. A count of 0 needs no new stack.
    /// </summary>
    public bool ChackAddItem(int itemId, int itemCount)
    {
        List<PlayerItemsTemplate> playerItemsTemplate = items.GetItemsTemplateId(itemId);
        foreach (PlayerItemsTemplate item in playerItemsTemplate)
        {
            // A full stack yields 0 here, so it takes nothing and the loop moves on.
            int add = Mathf.Min(itemCount, item.itemInfo.max_stack - item.itemCount);
            itemCount -= add;
            if (itemCount <= 0)
                break;
        }

        int newCell = 0;
        ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(itemId);
        while (itemCount > 0)
        {
            int add = Mathf.Min(itemCount, itemTemplate.max_stack);
            itemCount -= add;
            newCell++;
        }

        // The bag size is compared with the number of stacks, not with the number of units.
        if (items.Items.Count + newCell <= bag.size)
            return true;
        return false;
    }

    /// <summary>
    /// Adds without any bag-space check; the SavePlayerItems list overload does that check first.
    /// Quest progress is credited for the full requested count before placement. Returns the stacks
    /// visited, in order: existing ones first, then the new ones, so the last entry is the stack
    /// that received the final units.
    /// </summary>
    public List<PlayerItemsTemplate> AddItem(int itemId, int itemCount, bool ignoreProgress = false)
    {
        if (!ignoreProgress)
            quests.AddProgress(QuestsType.ITEM, itemId, itemCount);

        List<PlayerItemsTemplate> resultItems = new List<PlayerItemsTemplate>();

        List<PlayerItemsTemplate> playerItemsTemplate = items.GetItemsTemplateId(itemId);
        foreach (PlayerItemsTemplate item in playerItemsTemplate)
        {
            // An existing stack is listed in the result even when it is already full and takes
            // nothing.
            resultItems.Add(item);
            int add = Mathf.Min(itemCount, item.itemInfo.max_stack - item.itemCount);
            items.UpdateItemCount(item, item.itemCount + add);
            itemCount -= add;
            if (itemCount <= 0)
                break;
        }

        ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(itemId);
        while (itemCount > 0)
        {
            int add = Mathf.Min(itemCount, itemTemplate.max_stack);
            itemCount -= add;
            // Each new stack gets the lowest free object id from the pool and at most max_stack
            // units.
            PlayerItemsTemplate newItem = items.AddItem(GetNewObjectId(), itemTemplate.itemId, add);
            resultItems.Add(newItem);
        }

        return resultItems;
    }

    /// <summary>
    /// Each entry is looked up by template name and added directly, so these entries skip the
    /// bag-space check and are never dropped.
    /// </summary>
    public void AddItem(ShopTemplateActionsItems[] add_item, bool ignoreProgress = false)
    {
        if (add_item == null || add_item.Length <= 0)
        {
            return;
        }

        for (int i = 0; i < add_item.Length; i++)
        {
            int itemId = ParseObjects.instance.items.GetTemplate(add_item[i].name).itemId;
            int itemCount = add_item[i].amount;
            AddItem(itemId, itemCount, ignoreProgress);
        }
    }

    public void AddItem(List<ResourceAddItem> listItems, bool ignoreProgress = false)
    {
        if(listItems == null)
        {
            return;
        }
        // Converted to SavePlayerItems so that gathered loot goes through the space check and the
        // overflow drop.
        AddItem(PlayerItemsColection.ItemFoSave(listItems), ignoreProgress);
    }

    public void AddItem(SavePlayerItems item, bool ignoreProgress = false)
    {
        List<SavePlayerItems> save = new List<SavePlayerItems>();
        save.Add(item);
        AddItem(save, ignoreProgress);
    }

    /// <summary>
    /// Each entry is checked as a whole: if it does not fully fit, none of it is added and the
    /// whole entry goes to the drop list, never split between bag and ground.
    /// </summary>
    public void AddItem(List<SavePlayerItems> listItems, bool ignoreProgress = false)
    {
        if (listItems == null)
        {
            Debug.Log("resourceAddItems == null");
            return;
        }

        List<SavePlayerItems> itemsDrop = new List<SavePlayerItems>();
        for (int i = 0; i < listItems.Count; i++)
        {
            if (ChackAddItem(listItems[i].itemTemplateId, listItems[i].itemCount))
            {
                List<PlayerItemsTemplate> newItems = AddItem(listItems[i].itemTemplateId, listItems[i].itemCount, ignoreProgress);
                // Saved durability is put back only for a single equippable item that arrived as a
                // lone stack of one, the last stack listed. For larger counts the default durability
                // is kept.
                PlayerItemsTemplate newItem = newItems[newItems.Count - 1];
                if (listItems[i].itemCount == 1 && newItem.itemCount == 1 && newItem.itemInfo.properties.is_for_equip)
                {
                    items.UpdateItem(newItem, 1, listItems[i].itemDurability, false);
                }
            }
            else
                itemsDrop.Add(listItems[i]);
        }

        // Overflow is dropped into the world in a single event, and the inventory-full message is
        // shown once, however many entries failed.
        if (itemsDrop.Count > 0)
        {
            WorldEvents.PlayerDropItem(itemsDrop);
            WorldEvents.SystemMsg(Localization.GetText("#InventoryIsFull"));
        }
    }

    /// <summary>
    /// Applies each of the item's actions to HP, food or energy; actions on any other stat have no
    /// effect here. Then exactly one unit is consumed, and the stack is removed when it reaches
    /// zero.
    /// </summary>
    public void UseItem(PlayerItemsTemplate item)
    {
        if (items == null)
        {
            Debug.Log("resourceAddItems == null");
            return;
        }

        foreach (ItemActions itemActions in item.itemInfo.actions)
        {
            switch (itemActions.stat)
            {
                case StatEnum.HP:
                    AddHP(itemActions.value);
                    break;
                case StatEnum.FOOD:
                    AddFood(itemActions.value);
                    break;
                case StatEnum.ENERGY:
                    AddEnergy(itemActions.value);
                    break;
            }
        }

        int itemCount = item.itemCount;
        itemCount--;
        items.UpdateItemCount(item, itemCount);
        // DeleteItem(item) also unequips the stack, refreshes stats and frees its object id.
        if (itemCount <= 0)
            DeleteItem(item);

        PlayerSound.EatItem();
    }

    /// <summary>
    /// An item flagged both for equipping and for use is first toggled in its slot and then
    /// consumed.
    /// </summary>
    public void ActionItem(PlayerItemsTemplate itemTemplate)
    {
        if (itemTemplate == null || itemTemplate.itemInfo == null)
        {
            return;
        }

        if (itemTemplate.itemInfo.properties.is_for_equip)
        {
            EquipItem(itemTemplate, !itemTemplate.isEquipped);
        }
        if (itemTemplate.itemInfo.properties.is_for_use)
        {
            UseItem(itemTemplate);
        }
    }

    /// <summary>
    /// Removes units of a template across stacks, smallest stacks first, so partly used stacks
    /// disappear before full ones. Example: stacks of 3 and 10, removing 5: the 3-stack is deleted
    /// and its id freed, and the 10-stack drops to 8.
    /// </summary>
    public void DeleteItem(int itemId, int itemCount)
    {
        List<PlayerItemsTemplate> playerItemsTemplate = items.GetItemsTemplateId(itemId);
        playerItemsTemplate.Sort((PlayerItemsTemplate v1, PlayerItemsTemplate v2) => v1.itemCount.CompareTo(v2.itemCount));
        foreach (PlayerItemsTemplate item in playerItemsTemplate)
        {
            int remove = item.itemCount < itemCount ? item.itemCount : itemCount;
            if (remove == item.itemCount)
            {
                ClearId(item.itemObjectId);
                items.DeleteItem(item);
            }
            else
            {
                // A partly emptied stack keeps its durability and equipped state.
                items.UpdateItem(item.itemObjectId, item.itemCount - remove, item.itemDurability, item.isEquipped);
            }

            itemCount -= remove;
            if (itemCount <= 0)
                return;
        }

        // Reached only when the stacks of this template held fewer units than requested;
        // everything found has been removed by then.
        MyDebug.LogError("Item not remove " + itemId);
    }

    public void DeleteItem(PlayerItemsTemplate item)
    {
        // Unequips and rebuilds stats first, so the removed item no longer counts toward them.
        if (item.isEquipped)
        {
            items.UpdateItemEquipped(item, false);
            UpdateStats();
        }
        ClearId(item.itemObjectId);
        items.DeleteItem(item);
    }

    public void DeleteItems()
    {
        items.Clear();
        // With the pool emptied, the next new stack gets id 1 again.
        pullItemId.Clear();
    }

    public void DeleteNotEqip()
    {
        items.DeleteNotEqip();
    }

    /// <summary>
    /// Ingredients are removed (count times mul) before the product is added. The product goes
    /// through the space-checked path, so with a full bag it lands on the ground. The tutorial
    /// target count drops by one per call, whatever mul is.
    /// </summary>
    public void CraftItem(RecipeTemplate recipe, int mul)
    {
        foreach (Ingredients ingred in recipe.ingredient)
        {
            DeleteItem(ingred.item_id, ingred.item_count * mul);
        }

        AddItem(PlayerItemsColection.ItemFoSave(recipe.product_item_id, recipe.product_item_count * mul));

        if (instance.tutorial.neadItem != null && recipe.product_item_id == instance.tutorial.neadItem.id)
        {
            instance.tutorial.neadItem.count--;
            if (tutorial.neadItem.count <= 0)
                WorldEvents.TutorialNextStep();
        }
    }


    /// <summary>
    /// Returns an unused object id and records it in the pool. After sorting, the first gap above a
    /// used id is filled, otherwise the largest id plus one is used. Examples: empty pool gives 1,
    /// {1,2,5} gives 3, {1,2,3} gives 4. The range below the smallest used id is not searched, so
    /// {2,3} gives 4.
    /// </summary>
    int GetNewObjectId()
    {
        if (pullItemId.Count == 0)
        {
            pullItemId.Add(1);
            return pullItemId[pullItemId.Count - 1];
        }
        pullItemId.Sort((int v1, int v2) => v1.CompareTo(v2));
        for (int i = 0; i < pullItemId.Count - 1; i++)
        {
            if (pullItemId[i + 1] - pullItemId[i] > 1)
            {
                pullItemId.Add(pullItemId[i] + 1);
                return pullItemId[pullItemId.Count - 1];
            }
        }

        pullItemId.Add(pullItemId[pullItemId.Count - 1] + 1);
        return pullItemId[pullItemId.Count - 1];
    }

    void ClearId(int id)
    {
        // List.Remove takes out only the first matching occurrence.
        pullItemId.Remove(id);
    }

    /// <summary>
    /// Adds the id of each stack currently held to the pool; the pool is not cleared here first.
    /// </summary>
    void UpdatePullItemId()
    {
        items.Items.ForEach((PlayerItemsTemplate item) =>
        {
            pullItemId.Add(item.itemObjectId);
        });
    }

    /// <summary>
    /// Everything, equipped items included, is dropped into the world, then the inventory and the
    /// id pool are emptied; stats are not rebuilt here.
    /// </summary>
    public void DropAll()
    {
        if (items.Items.Count <= 0) return;
        WorldEvents.PlayerDropItem(items.GetListForSave());
        DeleteItems();
    }

    /// <summary>
    /// Only raises the drop event for unequipped items; they stay in the inventory until
    /// DeleteNotEqip removes them.
    /// </summary>
    public void DropNotEqip()
    {
        if (items.Items.Count <= 0) return;

        List<SavePlayerItems> save = PlayerItemsColection.ItemFoSave(items.GetItemsUneqip());
        WorldEvents.PlayerDropItem(save);
    }

    /// <summary>
    /// Raises the drop event for this single stack only; the stack itself is not removed from the
    /// inventory here.
    /// </summary>
    public void DropItem(PlayerItemsTemplate item)
    {
        if (item == null)
            return;

        WorldEvents.PlayerDropItem(new List<SavePlayerItems>() { PlayerItemsColection.ItemFoSave(item) });

    }

    public void GetDropBox(DropBox box)
    {
        GetDropBox(box, box.items);
    }

    /// <summary>
    /// The entries are copied first, so box.items can be changed while the copy is walked, even
    /// when Items is box.items itself. Taken entries leave the box whether or not they fit; AddItem
    /// drops the overflow on the ground. Only then does the manager check whether the box should be
    /// destroyed.
    /// </summary>
    public void GetDropBox(DropBox box, List<SavePlayerItems> Items)
    {
        List<SavePlayerItems> remove = new List<SavePlayerItems>();
        remove.AddRange(Items);
        foreach (SavePlayerItems item in remove)
        {
            box.items.Remove(item);
        }

        AddItem(remove);
        dropBox.CheckDestroy(box);
    }

    public void GetChest(ChestInteract chest)
    {
        GetChest(chest, chest.items);
    }

    /// <summary>
    /// Works like GetDropBox: entries are copied, removed from the chest, added with overflow
    /// dropped, and then the chest is checked for destruction.
    /// </summary>
    public void GetChest(ChestInteract chest, List<SavePlayerItems> Items)
    {
        List<SavePlayerItems> remove = new List<SavePlayerItems>();
        remove.AddRange(Items);
        foreach (SavePlayerItems item in remove)
        {
            chest.items.Remove(item);
        }

        AddItem(remove);
        chests.CheckDestroy(chest);
    }

    /// <summary>
    /// Clears the slots that would conflict: a BothArm item frees both hands, and a one-hand item
    /// frees BothArm. The helpers run without stat updates, so stats are rebuilt only once at the
    /// end. Example: equipping a LeftArm item while a BothArm item is worn unequips the BothArm
    /// item.
    /// </summary>
    public void EquipItem(PlayerItemsTemplate item, bool isEquip)
    {
        // The item's own slot is always cleared first, including the item itself, so calling with
        // isEquip false simply unequips it.
        UnEquipItem(item.itemInfo.slot, false);

        if (isEquip && item.itemInfo.slot.CompareTo("BothArm") == 0)
        {
            UnEquipItem("RightArm", false);
            UnEquipItem("LeftArm", false);
        }

        if (isEquip)
        {
            if (item.itemInfo.slot.CompareTo("RightArm") == 0 ||
                item.itemInfo.slot.CompareTo("LeftArm") == 0)
            {
                if (items.GetItemInSlotEqiped("BothArm"))
                    UnEquipItem("BothArm", false);
            }
        }

        items.UpdateItemEquipped(item, isEquip);
        UpdateStats();
    }

    /// <summary>
    /// Unequips every equipped item whose slot text matches, not just the first one found.
    /// </summary>
    public void UnEquipItem(string slotName, bool updateStat = true)
    {
        List<PlayerItemsTemplate> itemsEqip = items.GetItemsEqip();

        foreach (PlayerItemsTemplate item in itemsEqip)
        {
            if (item.itemInfo.slot.CompareTo(slotName) == 0)
            {
                items.UpdateItemEquipped(item, false);
            }
        }

        if (updateStat)
            UpdateStats();
    }

    public void UnEquipAll()
    {
        List<PlayerItemsTemplate> itemsEqip = items.GetItemsEqip();

        foreach (PlayerItemsTemplate item in itemsEqip)
        {
            items.UpdateItemEquipped(item, false);
        }

        UpdateStats();
    }

    /// <summary>
    /// Resets stats to defaults and then adds each stat of every equipped item by name, so repeated
    /// calls never stack bonuses. Example: two equipped items with defense 5 and 10 raise the
    /// default defense by 15.
    /// </summary>
    public void UpdateStats()
    {
        stats.SetDefault();
        List<PlayerItemsTemplate> itemsEqip = items.GetItemsEqip();
        foreach (PlayerItemsTemplate item in itemsEqip)
        {
            foreach (ItemStat itemStat in item.itemInfo.stats)
            {
                float value = stats.GetStatValue(itemStat.name);
                value += itemStat.value;
                stats.SetStatValue(itemStat.name, value);
            }
        }
    }

    /// <summary>
    /// Wear on all equipped non-attack items. Callers pass negative values, and the float is
    /// truncated to int, so -1.7 becomes -1. An item at 0 or below is unequipped and deleted, and
    /// another stack of the same template, if any, is equipped in its place.
    /// </summary>
    public void UpdateDurability(float damage)
    {
        List<PlayerItemsTemplate> itemsEqip = items.GetItemsEqip();
        foreach (PlayerItemsTemplate item in itemsEqip)
        {
            if (item.itemInfo.properties.is_for_attack) continue;
            int durability = item.itemDurability;
            durability += (int)damage;
            items.UpdateItemDurability(item, durability);
            if (durability <= 0)
            {
                int itemId = item.itemInfo.itemId;
                EquipItem(item, false);
                DeleteItem(item);
                PlayerItemsTemplate newItem = items.GetItemTemplateId(itemId);
                if (newItem != null)
                    EquipItem(newItem, true);
            }
        }
    }

    /// <summary>
    /// Same wear and replacement rule as UpdateDurability, but only for items in the RightArm slot.
    /// </summary>
    public void UpdateDurabilityWeapon(float damage)
    {
        List<PlayerItemsTemplate> itemsEqip = items.GetItemsEqip();
        foreach (PlayerItemsTemplate item in itemsEqip)
        {
            if (item.itemInfo.slot.CompareTo("RightArm") == 0)
            {
                int durability = item.itemDurability;
                durability += (int)damage;
                items.UpdateItemDurability(item, durability);
                if (durability <= 0)
                {
                    int itemId = item.itemInfo.itemId;
                    EquipItem(item, false);
                    DeleteItem(item);
                    PlayerItemsTemplate newItem = items.GetItemTemplateId(itemId);
                    if (newItem != null)
                        EquipItem(newItem, true);
                }
            }
        }
    }

    /// <summary>
    /// Same wear and replacement rule, applied only to items in the LeftArm slot.
    /// </summary>
    public void UpdateDurabilityTorch(float damage)
    {
        List<PlayerItemsTemplate> itemsEqip = items.GetItemsEqip();
        foreach (PlayerItemsTemplate item in itemsEqip)
        {
            if (item.itemInfo.slot.CompareTo("LeftArm") == 0)
            {
                int durability = item.itemDurability;
                durability += (int)damage;
                items.UpdateItemDurability(item, durability);
                if (durability <= 0)
                {
                    int itemId = item.itemInfo.itemId;
                    EquipItem(item, false);
                    DeleteItem(item);
                    PlayerItemsTemplate newItem = items.GetItemTemplateId(itemId);
                    if (newItem != null)
                        EquipItem(newItem, true);
                }
            }
        }
    }

    public void ClearFastItems()
    {
        fastItems = new int[6];
    }

    public bool BuyBag()
    {
        // Gold is held in a static field on Balance, not on this player's balance object; nothing
        // is deducted when the player cannot afford the cell.
        if (Balance.golds < bag.cost)
            return false;

        Balance.golds -= bag.cost;
        bag.AddNewCell();
        return true;
    }

    /// <summary>
    /// Chooses the damage and tool flag for gathering. With use_hp set, damage stays 1 and the flag
    /// stays 0. Otherwise, a right-hand item unsuited to the resource (stone without is_for_stone,
    /// tree without is_for_tree) deals its ATTACK_ALT and sets flag 1. A suited item uses the
    /// player's ATTACK stat. With an empty right hand the flag is 2 and damage is 1, or
    /// DEFAULT_ATTACK when a BothArm item is equipped.
    /// </summary>
    public void ResourceGather(UniqueObject uniqueObject, byte selectAction)
    {
        ResourcesAction action = resources.GetResourceActions(uniqueObject.uniqueId, uniqueObject.tag);
        if (action == null)
            return;

        // Passed to resources.AddItem and otherwise not read in this class.
        byte mustUpdateTool = 0;
        int damage = 1;
        if (!action.use_hp)
        {
            PlayerItemsTemplate item = items.GetItemInSlot("RightArm");
            if (item != null)
            {
                if ((action.is_stone && !item.itemInfo.properties.is_for_stone) ||
                    (action.is_tree && !item.itemInfo.properties.is_for_tree))
                {
                    mustUpdateTool = 1;
                    damage = item.itemInfo.getStatValue(StatEnum.ATTACK_ALT);
                }
                else
                    damage = (int)stats.GetStatValue(StatEnum.ATTACK);
            }
            else
            {
                mustUpdateTool = 2;
                if (items.GetItemInSlotEqiped("BothArm"))
                    damage = (int)PlayerStats.DEFAULT_ATTACK;
            }
        }

        //selectAction 0 - добыча
        //selectAction 1 - атака
        //selectAction 2 - поднять

        if (resources.DoAction(action, uniqueObject.tag, selectAction, damage))
        {
            List<ResourceAddItem> addRes = new List<ResourceAddItem>();

            // While the tutorial asks for an item that this resource can yield, each successful
            // action gives one of that item instead of the normal loot.
            if (tutorial.neadItem != null && tutorial.neadItem.count > 0 && resources.ItemInAction(action, tutorial.neadItem.id))
            {
                addRes.Add(new ResourceAddItem(tutorial.neadItem.id, 1));
                tutorial.neadItem.count--;
                if (tutorial.neadItem.count <= 0)
                    WorldEvents.TutorialNextStep();
            }
            else
                addRes = resources.AddItem(action, mustUpdateTool);
            AddItem(addRes);
            resources.CheckDespawn(action, uniqueObject.uniqueId);

            // Weapon wear applies only to the attack action, not to gathering or picking up.
            if (selectAction == 1)
                UpdateDurabilityWeapon(-1);
        }
    }

    /// <summary>
    /// An equipped BothArm item uses the fixed default attack instead of the ATTACK stat, which
    /// includes gear bonuses.
    /// </summary>
    public float GetWeaponDamage()
    {
        if (items.GetItemInSlotEqiped("BothArm"))
            return PlayerStats.DEFAULT_ATTACK;
        return stats.GetStatValue(StatEnum.ATTACK);
    }

    /// <summary>
    /// Ignores anything not tagged "Animals" or lacking a UniqueObject component.
    /// </summary>
    public void Attack(Transform attackedObject, int damage, int itemId = 0)
    {
        if (attackedObject == null) return;

        if (attackedObject.tag.CompareTo("Animals") != 0)
            return;
        UniqueObject uniqueObject = attackedObject.GetComponent<UniqueObject>();
        if (uniqueObject == null)
            return;
        AttackAnimals(uniqueObject, damage, itemId);
    }

    public void PlayerAttackAnimals(UniqueObject uniqueObject)
    {
        int damage = (int)GetWeaponDamage();
        AttackAnimals(uniqueObject, damage);
    }

    /// <summary>
    /// The attack event fires before damage is applied. On a kill the counters and NPC quest
    /// progress are updated, the animal is removed, and loot from its template plus loot from this
    /// animal goes through the space-checked add. Weapon wear applies on every hit, killing or not.
    /// </summary>
    public void AttackAnimals(UniqueObject uniqueObject, int damage, int itemId = 0)
    {
        if (uniqueObject == null)
            return;

        AttackAnimal attackAnimal = animals.GetAnimal(uniqueObject.uniqueId, uniqueObject.typeId);

        if (attackAnimal == null)
            return;

        WorldEvents.AttackUniqueObject(uniqueObject);
        bool kill = animals.Attack(attackAnimal, damage, itemId);
        if (kill)
        {
            Kills++;
            quests.AddProgress(QuestsType.NPC, attackAnimal.template.npc_id, 1);
            animals.Remove(uniqueObject.uniqueId);
            List<ResourceAddItem> drops = animals.AddItem(attackAnimal.template);
            drops.AddRange(animals.AddItem(attackAnimal));
            AddItem(drops);
        }

        UpdateDurabilityWeapon(-1);
    }

    public void PlayerAttacked(float damage)
    {
        // Defense acts as a percentage. Example: damage 20 with defense 25 gives 20 - 5 = 15.
        // Defense of 100 or more brings damage to 0 or below, which is raised to 1, so each hit
        // costs at least 1 HP.
        damage -= damage * (stats.GetStatValue(StatEnum.DEFENSE) / 100);
        if (damage <= 0)
            damage = 1;

        AddHP(-damage);
        // Each hit also wears every equipped non-attack item by 1.
        UpdateDurability(-1);

        WorldEvents.PlayerAttacked();
    }

    /// <summary>
    /// Consumes one inventory unit whose template id equals buildingId, after the building is
    /// spawned.
    /// </summary>
    public void BuildingSpawn(int buildingId, int clickObjectId, Vector3 pos, int heading)
    {
        Builds++;
        PlayerSound.SetBuilding();
        buildings.BuildingSpawn(buildingId, clickObjectId, pos, heading);
        DeleteItem(buildingId, 1);
    }
    public void BuildingDespawn(int buildingId)
    {
        buildings.BuildingDespawn(buildingId);
    }

    /// <summary>
    /// Skipped entirely while the admin panel's InfinityStat is on. The value is clamped to 0..max
    /// HP, and a result of 0 counts a death and raises PlayerDie. With the default count of 0, the
    /// call only re-clamps and raises UpdateHP.
    /// </summary>
    public void AddHP(float count = 0)
    {
        if (PanelAdmin.instance.InfinityStat) return;

        float hp = stats.GetStatValue(StatEnum.HP);
        float maxHp = stats.GetMaxValue(StatEnum.HP);
        hp += count;
        hp = Mathf.Clamp(hp, 0, maxHp);
        if (hp <= 0)
        {
            Deads++;
            PlayerSound.PlayerDeath();
            WorldEvents.PlayerDie();
        }
        stats.SetStatValue(StatEnum.HP, hp);
        WorldEvents.UpdateHP();
    }

    /// <summary>
    /// Same clamp and InfinityStat rule as AddHP, but reaching 0 energy has no further effect here.
    /// </summary>
    public void AddEnergy(float count = 0)
    {
        if (PanelAdmin.instance.InfinityStat) return;
        float energy = stats.GetStatValue(StatEnum.ENERGY);
        float maxEnergy = stats.GetMaxValue(StatEnum.ENERGY);
        energy += count;
        energy = Mathf.Clamp(energy, 0, maxEnergy);
        stats.SetStatValue(StatEnum.ENERGY, energy);
        WorldEvents.UpdateEnergy();
    }

    /// <summary>
    /// Returns the food value after the change, or the unchanged value while InfinityStat is on.
    /// </summary>
    public float AddFood(float count = 0)
    {
        float food = stats.GetStatValue(StatEnum.FOOD);
        if (PanelAdmin.instance.InfinityStat) return food;
        float maxFood = stats.GetMaxValue(StatEnum.FOOD);
        food += count;
        food = Mathf.Clamp(food, 0, maxFood);
        stats.SetStatValue(StatEnum.FOOD, food);
        WorldEvents.UpdateFood();
        return food;
    }

    /// <summary>
    /// Restores HP, food and energy to their MAX_ stat values; unlike the Add methods, it ignores
    /// InfinityStat.
    /// </summary>
    public void Resurrect()
    {
        float value = stats.GetStatValue(StatEnum.MAX_HP);
        stats.SetStatValue(StatEnum.HP, value);
        value = stats.GetStatValue(StatEnum.MAX_FOOD);
        stats.SetStatValue(StatEnum.FOOD, value);
        value = stats.GetStatValue(StatEnum.MAX_ENERGY);
        stats.SetStatValue(StatEnum.ENERGY, value);
        WorldEvents.UpdateHP();
        WorldEvents.UpdateFood();
        WorldEvents.UpdateEnergy();
    }

    public void Save()
    {
        // Load builds the same path, so both use whatever save slot SaveLoad currently points at.
        string path = SaveLoad.GetCurrentPath() + ".bin";
        MyDebug.Log("Save to " + path);
        SaveLoad save = new SaveLoad();

        save.SetTime(time);

        // Load reads this back with DateTime.FromBinary.
        save.SetCycle(TOD_Sky.Instance.Cycle.DateTime);
        // Weather state comes from the TOD_Weather object found in the scene, along with its rain
        // controller settings.
        TOD_Weather weather = GameObject.FindObjectOfType<TOD_Weather>();
        SaveWeather saveWeather = new SaveWeather();
        saveWeather.Clouds = weather.Clouds;
        saveWeather.Weather = weather.Weather;
        saveWeather.timer = weather.timer;
        saveWeather.isRainNow = weather.isRainNow;
        saveWeather.changeWeather = weather.changeWeather;
        saveWeather.countWeather = weather.countWeather;

        saveWeather.rainRangeIntensity = weather.rainController.Intensity;
        saveWeather.rainintensity = weather.rainController.intensity;
        saveWeather.rainFogRange = weather.rainController.FogRange;

        save.SetWeather(saveWeather);

        save.TutorialQuest = tutorial.tutorialQuest;
        save.TutorialStep = tutorial.tutorialStep;

        save.isFirst = isFirst;
        save.Deads = Deads;
        save.Kills = Kills;
        save.Builds = Builds;

        save.DaysCount = daysCount;

        save.diePosition = diePosition;
        save.bedPosition = bedPosition;

        save.SetPlayer(savePosition, saveRotation);

        save.SetBagSize(bag.size);
        save.SetPlayerItems(items.Items);
        save.SetFastItem(fastItems);
        save.SetPlayerSkill(skills.skills);
        save.SetPlayerStat(stats.stats);
        save.SetDespawnResource(resources.GetDespawed());
        save.SetDespawnAnimals(animals.GetDespawed());
        save.SetDespawnBuildings(buildings.GetDespawed());
        save.SetDespawnChest(chests.GetDespawed());

        save.SetInteractChest(chests.GetInteractObject());

        save.SetDropBox(dropBox.boxs);
        save.chests = playerChest.boxs;
        save.SetBuildings(buildings.GetBuildings());
        save.SetQuestProgress(quests.progress);

        save.gameDifficult = new SaveGameDifficult(this.difficult);

        // The file is written before the offers are saved.
        save.Save(path);

        Survival.Interface.Game.Offer.OfferChecker.Instance.SaveAllOffers();

        MyDebug.Log("Save end");
    }

    /// <summary>
    /// Only drop boxes and buildings are emptied; the other managers are overwritten field by field
    /// in Load.
    /// </summary>
    public void Clear()
    {
        dropBox.Clear();
        buildings.Clear();
    }

    public void Load()
    {
        string path = SaveLoad.GetCurrentPath() + ".bin";
        MyDebug.Log("Load from " + path);
        SaveLoad saveGame = SaveLoad.Load(path);
        // With no save file, nothing is changed, and Clear has not run yet.
        if (saveGame == null) return;
        Clear();

        time = saveGame.time;

        TOD_Sky.Instance.Cycle.DateTime = DateTime.FromBinary(saveGame.Cycle);
        TOD_Weather weather = GameObject.FindObjectOfType<TOD_Weather>();
        weather.Clouds = saveGame.Weather.Clouds;
        weather.Weather = saveGame.Weather.Weather;
        weather.timer = saveGame.Weather.timer;
        weather.isRainNow = saveGame.Weather.isRainNow;
        weather.changeWeather = saveGame.Weather.changeWeather;
        weather.countWeather = saveGame.Weather.countWeather;
        weather.rainController.Intensity = saveGame.Weather.rainRangeIntensity;
        weather.rainController.intensity = saveGame.Weather.rainintensity;
        weather.rainController.FogRange = saveGame.Weather.rainFogRange;

        diePosition = saveGame.diePosition;
        bedPosition = saveGame.bedPosition;

        savePosition = saveGame.playerPosition;
        saveRotation = saveGame.playerRotation;

        tutorial.tutorialQuest = saveGame.TutorialQuest;
        tutorial.tutorialStep = saveGame.TutorialStep;

        isFirst = saveGame.isFirst;
        Deads = saveGame.Deads;
        Kills = saveGame.Kills;
        Builds = saveGame.Builds;

        daysCount = saveGame.DaysCount;

        bag.size = saveGame.BagSize;
        fastItems = saveGame.fastItems;
        items.LoadItem(saveGame.PlayerItems);
        // The object ids of the loaded stacks go into the pool here, so new stacks do not reuse
        // them.
        UpdatePullItemId();
        skills.Load(saveGame.playerSkills);
        stats.stats = saveGame.playerStats;
        resources.SetDespawed(saveGame.despawnResource);
        animals.SetDespawed(saveGame.despawnAnimals);
        // A missing section in the save keeps the current value, as for chests and difficulty
        // below.
        if (saveGame.despawnBuilding != null)
            buildings.SetDespawed(saveGame.despawnBuilding);
        chests.SetDespawed(saveGame.despawnChest);

        chests.SetInteractObject(saveGame.interactChest);

        if (saveGame.chests != null)
            playerChest.boxs = saveGame.chests;

        // The boxes are assigned before dropBox.Load runs, and the buildings are set before
        // buildings.Load, because each Load works on the data just assigned.
        dropBox.boxs = saveGame.boxs;
        dropBox.Load();

        buildings.SetBuildings(saveGame.buildings);
        buildings.Load();
        quests.progress = saveGame.GetQuestProgress();

        if (saveGame.gameDifficult != null)
            difficult = saveGame.gameDifficult.GetGameDifficult();

        MyDebug.Log("Load end ");
    }

    /// <summary>
    /// Creates a fresh player with start items; unlike the instance getter, it does not call
    /// MApplication Init. Any code still holding the old object keeps seeing the old state.
    /// </summary>
    public void NewGame()
    {
        _instance = new MyPlayer();
    }
}
