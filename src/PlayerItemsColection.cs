/*
 * Holds the player's inventory as a flat list of item stacks and keeps the rest of the game in
 * step with it. Changes to count, durability or equipped state go through the Update, Add and
 * Delete methods. The Update methods compare against the current value and raise a WorldEvents
 * notification only when something changes. LoadItem rebuilds the list from save records, and
 * GetListForSave and the static ItemFoSave overloads turn stacks or drop results back into save
 * records. The query methods filter the same list by template, type, slot or equipped state.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerItemsColection {

    /// <summary>
    /// Stacks keep insertion order and several stacks may share a template id, so template queries
    /// sum or filter rather than assume one stack per template.
    /// </summary>
    public List<PlayerItemsTemplate> Items = new List<PlayerItemsTemplate>();

    public PlayerItemsColection() {
		
	}

    public void Clear() {
        Items.Clear();
    }

    public void DeleteNotEqip() {
        for (int i = 0; i < Items.Count; i++) {
            if (!Items[i].isEquipped) {
                DeleteItem(Items[i]);
                // Removing shifts the following stacks down by one, so the index steps back to
                // re-examine the element now at the same position; without this the stack right
                // after each deleted one would be skipped.
                i--;
            }
        }
    }

    public void LoadItem(List<SavePlayerItems> itemsLoad) {
        Items.Clear();
        foreach (var item in itemsLoad) {
            // The constructor fills durability from the template, so UpdateItem right after is
            // what puts back the saved count, durability and equipped flag.
            var newItem = new PlayerItemsTemplate(item.itemObjectId, item.itemTemplateId, item.itemCount);
            newItem.UpdateItem(item.itemCount, item.itemDurability, item.isEquipped);
            Items.Add(newItem);
            // Only equip events are raised while loading and no count events fire, so listeners
            // that track counts must read Items after a load rather than wait for change
            // notifications.
            if (item.isEquipped)
                WorldEvents.ItemEqip(newItem);
        }
    }

    public void UpdateItem(int itemObjectId, int itemCount, int itemDurability, bool isEquipped) {
        // Find yields null for an unknown object id, and the overload below turns that into a
        // no-op.
        var item = Items.Find(r => r.itemObjectId == itemObjectId);
        UpdateItem(item, itemCount, itemDurability, isEquipped);
    }

    public void UpdateItem(PlayerItemsTemplate item, int itemCount, int itemDurability, bool isEquipped) {
        if (item == null) return;

        UpdateItemCount(item, itemCount);
        UpdateItemDurability(item, itemDurability);
        UpdateItemEquipped(item, isEquipped);
    }

    public void UpdateItemCount(PlayerItemsTemplate item, int itemCount) {
        if (item == null) return;

        if (item.itemCount != itemCount) {
            // The event carries the signed difference, not the new total: going from 5 to 8
            // reports +3, and going from 8 to 2 reports -6.
            var change = itemCount - item.itemCount;

            item.UpdateItemCount(itemCount);
            WorldEvents.ItemUpdateCount(item, change);
        }
    }

    public void UpdateItemDurability(PlayerItemsTemplate item, int itemDurability) {
        if (item == null) return;

        if (item.itemDurability != itemDurability) {
            item.UpdateItemDurability(itemDurability);
            WorldEvents.ItemUpdateDurability(item);
        }
    }

    public void UpdateItemEquipped(PlayerItemsTemplate item, bool isEquipped) {
        if (item == null) return;

        if (item.isEquipped != isEquipped) {
            // The same ItemEqip event is raised for both equipping and unequipping, but the sound
            // plays only when the item becomes equipped.
            if (isEquipped)
                PlayerSound.EquipItem();

            item.UpdateItemEquipped(isEquipped);
            WorldEvents.ItemEqip(item);
        }
    }

    public PlayerItemsTemplate AddItem(int itemObjectId, int itemTemplateId, int itemCount) {
        var item = new PlayerItemsTemplate(itemObjectId, itemTemplateId, itemCount);
        Items.Add(item);

        // A new stack is reported as a count change from zero, so the change passed is the whole
        // itemCount; for example, adding a stack of 4 reports +4.
        WorldEvents.ItemUpdateCount(item, itemCount);
        return item;
    }

    public void DeleteItem(PlayerItemsTemplate item) {
        // The break sound plays only for an equipped item, and the stack is removed before
        // ItemDelete is raised, so listeners see a list that no longer contains it.
        if (item.isEquipped)
            PlayerSound.Breakitem();
        Items.Remove(item);
        WorldEvents.ItemDelete(item);
    }

    public void PrintItem() {
        foreach (var item in Items) {
            var text = string.Empty;
            text += " itemObjectId " + item.itemObjectId;
            text += " itemCount " + item.itemCount;
            text += " itemName " + item.itemInfo.itemName;
            Debug.Log(text);
        }
    }

    public int GetItemCountByTemplateId(int templateId) {
        // Stacks whose template could not be resolved are skipped, and the counts of all matching
        // stacks are added, so stacks of 3 and 7 give 10.
        var stacks = Items.FindAll(r => r.itemInfo != null && r.itemInfo.itemId == templateId);
        var count = 0;
        foreach (var item in stacks) {
            count += item.itemCount;
        }

        return count;
    }

    public PlayerItemsTemplate GetItemById(int Id) {
        return Items.Find(r => r.itemObjectId == Id);
    }

    /// <summary>
    /// Returns the first stack in list order whose template has any action on the given stat, or
    /// null when none matches.
    /// </summary>
    public PlayerItemsTemplate GetItemWithStat(StatEnum stat) {
        foreach (var item in Items) {
            foreach (var action in item.itemInfo.actions) {
                if (action.stat == stat)
                    return item;
            }
        }

        return null;
    }

    public List<SavePlayerItems> GetListForSave() {
        var list = new List<SavePlayerItems>();
        foreach (var item in Items) {
            list.Add(ItemFoSave(item));
        }

        return list;
    }

    /// <summary>
    /// Every record built by these overloads has isEquipped set to false, so stacks written through
    /// them load back unequipped.
    /// </summary>
    public static List<SavePlayerItems> ItemFoSave(List<PlayerItemsTemplate> items) {
        var list = new List<SavePlayerItems>();
        foreach (var item in items) {
            var save = new SavePlayerItems();

            save.itemTemplateId = item.itemInfo.itemId;
            save.itemObjectId = item.itemObjectId;
            save.itemCount = item.itemCount;
            save.itemDurability = item.itemDurability;
            save.isEquipped = false;
            list.Add(save);
        }

        return list;
    }

    public static SavePlayerItems ItemFoSave(PlayerItemsTemplate item) {
        return item.ItemFoSave();
    }

    /// <summary>
    /// Builds records for fresh drops: the object id is 0 because no stack exists yet, and
    /// durability is taken from the item template.
    /// </summary>
    public static List<SavePlayerItems> ItemFoSave(List<ResourceAddItem> items) {
        var list = new List<SavePlayerItems>();
        foreach (var item in items) {
            var template = ParseObjects.instance.items.GetTemplate(item.id);
            var save = new SavePlayerItems();

            save.itemTemplateId = template.itemId;
            save.itemObjectId = 0;
            save.itemCount = item.count;
            save.itemDurability = template.durability;
            save.isEquipped = false;
            list.Add(save);
        }

        return list;
    }

    public static List<SavePlayerItems> ItemFoSave(int itemId,int itemCount) {
        var list = new List<SavePlayerItems>();
        var template = ParseObjects.instance.items.GetTemplate(itemId);
        var save = new SavePlayerItems();
        save.itemTemplateId = template.itemId;
        save.itemObjectId = 0;
        save.itemCount = itemCount;
        save.itemDurability = template.durability;
        save.isEquipped = false;
        list.Add(save);

        return list;
    }

    public bool CheckCraft(int recipeId, int mul) {
        var recipe = ParseObjects.instance.recipes.GetRecipeById(recipeId);
        return CheckCraft(recipe, mul);
    }

    public bool CheckCraft(RecipeTemplate recipe, int mul) {
        if (recipe == null)
            return false;

        // An unknown recipe id from the overload above arrives as null and fails the check, while
        // a recipe with no ingredients passes.
        foreach (var item in recipe.ingredient) {
            var count = GetItemCountByTemplateId(item.item_id);
            // The requirement scales with mul and is checked against the total over all stacks: an
            // ingredient needing 3 with mul 2 needs at least 6, so stacks of 4 and 2 pass.
            if (count < item.item_count * mul)
                return false;
        }

        return true;
    }

    public List<PlayerItemsTemplate> GetItemsTemplateId(int templateId) {
        return Items.FindAll(r => r.itemInfo != null && r.itemInfo.itemId == templateId);
    }

    public PlayerItemsTemplate GetItemTemplateId(int templateId) {
        return Items.Find(r => r.itemInfo != null && r.itemInfo.itemId == templateId);
    }

    public List<PlayerItemsTemplate> GetItemsType(string type) {
        return Items.FindAll(r => r.itemInfo != null && r.itemInfo.type == type);
    }

    public List<PlayerItemsTemplate> GetItemsForSlot(string slot) {
        return Items.FindAll(r => r.itemInfo != null && r.itemInfo.slot.CompareTo(slot) == 0);
    }

    public PlayerItemsTemplate GetItemInSlot(string slot) {
        // Only equipped stacks are searched, so an unequipped item that fits the slot does not
        // count; the first match in list order is returned.
        var equipped = GetItemsEqip();
        return equipped.Find(r => r.itemInfo != null && r.itemInfo.slot.CompareTo(slot) == 0);
    }

    public bool GetItemInSlotEqiped(string slot) {
        return GetItemInSlot(slot) != null;
    }

    public List<PlayerItemsTemplate> GetItemsEqip() {
        return Items.FindAll(r => r.isEquipped);
    }

    public List<PlayerItemsTemplate> GetItemsUneqip() {
        return Items.FindAll(r => !r.isEquipped);
    }

    public List<PlayerItemsTemplate> GetItemsForFastInventory() {
        // Selects stacks that can be used or equipped, whether or not they are currently equipped.
        return Items.FindAll(r => r.itemInfo.properties.is_for_use || r.itemInfo.properties.is_for_equip);
    }
}

[System.Serializable]
public class PlayerItemsTemplate {

    /// <summary>
    /// The template reference is not serialized; it is looked up again from the template id each
    /// time a stack is constructed.
    /// </summary>
    [System.NonSerialized]
    public ItemTemplate itemInfo;

    public int itemObjectId;
    public int itemCount;
    public int itemDurability;
    public bool isEquipped;

    public PlayerItemsTemplate(int itemObjectId, int itemTemplateId, int itemCount) {
        this.itemObjectId = itemObjectId;
        this.itemCount = itemCount;
        this.isEquipped = false;
        this.itemInfo = ParseObjects.instance.items.GetTemplate(itemTemplateId);

        // When no template is found, itemInfo stays null and durability keeps its default of 0;
        // several queries above skip such stacks.
        if (itemInfo != null) {
            this.itemDurability = itemInfo.durability;
        }
    }

    public void UpdateItem(int itemCount, int itemDurability, bool isEquipped) {
        this.itemCount = itemCount;
        this.itemDurability = itemDurability;
        this.isEquipped = isEquipped;
    }

    public void UpdateItemCount(int itemCount) {
        this.itemCount = itemCount;
    }

    public void UpdateItemDurability(int itemDurability) {
        this.itemDurability = itemDurability;
    }

    public void UpdateItemEquipped(bool isEquipped) {
        this.isEquipped = isEquipped;
    }

    /// <summary>
    /// Needs a resolved itemInfo, because the template id is read from it rather than stored on the
    /// stack.
    /// </summary>
    public SavePlayerItems ItemFoSave() {
        return new SavePlayerItems {
            itemTemplateId = this.itemInfo.itemId,
            itemObjectId = this.itemObjectId,
            itemCount = this.itemCount,
            itemDurability = this.itemDurability,
            isEquipped = false
        };
    }

    public string GetDurabilityLocalization() {
        return itemInfo.GetDurabilityLocalization(itemDurability);
    }
}
