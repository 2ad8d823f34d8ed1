/*
 * One page of recipe slots in the craft panel. SetSelectItem gives the page its recipe list and
 * first/last flags, and SetItem fills the child slots in order, hiding slots past the end of the
 * list. Slots are looked up by child index on first use and cached in childDict. Each time the
 * page is enabled, every cached slot is switched off, the first is switched on and product counts
 * are refreshed. FindOnPage and SelectOnPage let the recipe panel find a recipe and switch its
 * slot on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Craft
{
    public class PanelCraftPage : MonoBehaviour
    {
        public bool isFirst, isLast;

        List<RecipeTemplate> selectItems = new List<RecipeTemplate>();

        Dictionary<byte, PanelCraftSlotTemplate> childDict = new Dictionary<byte, PanelCraftSlotTemplate>();

        public void OnEnable()
        {
            foreach (var key in childDict.Keys)
            {
                PanelCraftSlotTemplate child = childDict[key];
                child.SetToogleIsOn(false);
            }

            // Relies on SetItem having cached slot 0; otherwise the dictionary lookup throws.
            childDict[0].SetToogleIsOn(true);

            UpdateItem();
        }

        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }

        public void SetSelectItem(List<RecipeTemplate> listItems, bool first, bool last)
        {
            isFirst = first;
            isLast = last;
            selectItems = listItems;
            SetItem();
        }

        public void SetItem()
        {
            // The byte casts limit pages to fewer than 256 children and items.
            byte childCount = (byte)transform.childCount;
            byte itemCount = (byte)selectItems.Count;

            for (byte i = 0; i < childCount; i++)
            {
                PanelCraftSlotTemplate child = GetChildObject(i);

                // Slots past the recipe list are emptied. With 20 slots and 7 recipes, slots 0-6
                // are filled and 7-19 are hidden.
                if (i < itemCount)
                {
                    child.SetTemplate(selectItems[i]);
                }
                else
                {
                    child.HideIcon();
                }
            }
        }

        public void UpdateItem()
        {
            byte itemCount = (byte)selectItems.Count;

            // Only the filled slots are refreshed, because the hidden ones hold no recipe.
            for (byte i = 0; i < itemCount; i++)
            {
                PanelCraftSlotTemplate child = GetChildObject(i);
                child.UpdateCount();
            }
        }

        public bool FindOnPage(int recipeId)
        {
            // Searches the page's own recipe list rather than the slots, so it works before the
            // page is shown.
            RecipeTemplate recipe = selectItems.Find(r => r.recipe_id == recipeId);

            return recipe != null;
        }

        public void SelectOnPage(int recipeId)
        {
            // Every slot holding the matching recipe is switched on. Slots emptied by HideIcon
            // have a null myItem and are skipped.
            foreach (var key in childDict.Keys)
            {
                PanelCraftSlotTemplate child = childDict[key];

                if (child != null && child.myItem != null && child.myItem.recipe_id == recipeId)
                {
                    child.SetToogleIsOn(true);
                }
            }
        }

        /// <summary>
        /// Caches the slot component of child i on the first request, and later calls reuse it.
        /// </summary>
        PanelCraftSlotTemplate GetChildObject(byte i)
        {
            if (!childDict.ContainsKey(i))
            {
                Transform child = transform.GetChild(i);
                PanelCraftSlotTemplate template = child.GetComponent<PanelCraftSlotTemplate>();
                childDict.Add(i, template);
            }

            return childDict[i];
        }
    }
}
