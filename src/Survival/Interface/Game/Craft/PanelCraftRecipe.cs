/*
 * Pages the craft panel's recipe list. Recipes of one type are split into pages of 20, and each
 * page is a clone of panelCraftPageTemplate, built on first request and kept in pages under the
 * type name joined with the page number. ShowItems sets the current key, builds that page if
 * needed, shows only that page and copies its first/last flags. FindOnPage can build pages without
 * showing them. SelectOnPage and UpdatePage act on the current key, so ShowItems must have run
 * first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Craft
{
    public class PanelCraftRecipe : MonoBehaviour
    {
        /// <summary>
        /// Recipes per page, also used as the step between page start indexes.
        /// </summary>
        const byte ITEM_ON_PAGE = 20;

        public RectTransform panelCraftPageTemplate;

        public bool isFirst, isLast;

        string selectType;
        byte page;
        string key;

        Dictionary<string, PanelCraftPage> pages = new Dictionary<string, PanelCraftPage>();

        public void ShowItems(string selectType, byte page)
        {
            this.selectType = selectType;
            this.page = page;

            // The key is the type name followed by the page number as text: type "Food", page 2
            // gives "Food2".
            key = this.selectType + this.page;

            if (!pages.ContainsKey(key))
            {
                CreateNewPage(this.selectType, this.page, key);
            }

            ShowPage();
        }

        void ShowPage()
        {
            foreach (string objectKey in pages.Keys)
            {
                // Only the page whose key matches the current one stays active.
                bool isShow = objectKey.CompareTo(key) == 0;
                pages[objectKey].SetActive(isShow);
            }

            isFirst = pages[key].isFirst;
            isLast = pages[key].isLast;
        }

        public bool FindOnPage(string selectType, byte page, int recipeId)
        {
            // A local key, so the shown page and the current key stay unchanged.
            string key = selectType + page;

            if (!pages.ContainsKey(key))
            {
                CreateNewPage(selectType, page, key);
            }

            return pages[key].FindOnPage(recipeId);
        }

        public void SelectOnPage(int recipeId)
        {
            pages[key].SelectOnPage(recipeId);
        }

        void CreateNewPage(string selectType, byte page, string key)
        {
            List<RecipeTemplate> pageRecipes = new List<RecipeTemplate>();

            List<RecipeTemplate> listItems = ParseObjects.instance.recipes.GetRecipeTemplate(selectType);

            // For page 1 of 45 recipes: start 20, end min(40, 45) = 40, so 20 recipes. For page 2:
            // start 40, end 45, so 5 recipes.
            int startIndex = page * ITEM_ON_PAGE;
            int endIndex = Mathf.Min(startIndex + ITEM_ON_PAGE, listItems.Count);
            // From here on endIndex holds a count, not an index.
            endIndex -= startIndex;
            for (int i = 0; i < endIndex; i++)
            {
                pageRecipes.Add(listItems[startIndex + i]);
            }

            GameObject go = Instantiate(panelCraftPageTemplate.gameObject);
            go.name = key;
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            // The clone copies the template's parent, scale, size and position, so all pages sit
            // in the same spot.
            rectTransform.SetParent(panelCraftPageTemplate.transform.parent);
            rectTransform.localScale = panelCraftPageTemplate.localScale;
            rectTransform.sizeDelta = panelCraftPageTemplate.sizeDelta;
            rectTransform.anchoredPosition = panelCraftPageTemplate.anchoredPosition;

            PanelCraftPage craftPage = go.GetComponent<PanelCraftPage>();

            bool first = page == 0;
            // A page is last when no recipes lie beyond it: with 45 recipes page 2 is last (45 <=
            // 60), and with 40 recipes page 1 is last (40 <= 40).
            bool last = listItems.Count <= startIndex + ITEM_ON_PAGE;
            craftPage.SetSelectItem(pageRecipes, first, last);

            pages.Add(key, craftPage);
        }

        public void UpdatePage()
        {
            pages[key].UpdateItem();
        }
    }
}
