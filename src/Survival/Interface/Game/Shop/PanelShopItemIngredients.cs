/*
 * Lists the items inside a shop pack as vertical rows 60 units high, using a pool of rows that
 * only grows. SetTemplate shows the panel, keeps the pack, and fills one row per entry in its
 * items array. Pooled rows beyond that count are hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Survival;

namespace Survival.Interface.Game.Shop
{
    public class PanelShopItemIngredients : MonoBehaviour
    {
        private const float TemplateHight = 60;

        public RectTransform panelContentRectTransform;

        public RectTransform panelTemplateRectTransform;

        private List<PanelShopItemIngredientTemplate> childObject = new List<PanelShopItemIngredientTemplate>();

        private ShopTemplate selectTemplate;

        public void SetTemplate(ShopTemplate template)
        {
            gameObject.SetActive(true);
            selectTemplate = template;
            SetChild();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void SetChild()
        {
            // A null template gives zero rows and a height of 0; 3 items give a height of 180.
            int size = selectTemplate != null ? selectTemplate.items.Length : 0;
            panelContentRectTransform.sizeDelta = new Vector2(panelContentRectTransform.sizeDelta.x, TemplateHight * size);
            for (int i = 0; i < size; i++)
            {
                PanelShopItemIngredientTemplate child = GetChild(i);
                child.SetIngredient(selectTemplate.items [i]);
            }
            for (int i = size; i < childObject.Count; i++)
            {
                PanelShopItemIngredientTemplate child = GetChild(i);
                child.Hide();
            }
        }

        private PanelShopItemIngredientTemplate GetChild(int i)
        {
            // Clones rows until index i exists; hidden rows are reused by later packs.
            while (i >= childObject.Count)
            {
                GameObject item = GameObject.Instantiate(panelTemplateRectTransform.gameObject);
                RectTransform itemRectTransform = item.GetComponent<RectTransform>();
                item.SetActive(true);
                item.name = "Item_" + i;
                itemRectTransform.SetParent(panelContentRectTransform);
                // Local scale is reset after SetParent, which keeps the world scale by default.
                item.transform.localScale = Vector3.one;
                PanelShopItemIngredientTemplate child = item.GetComponent<PanelShopItemIngredientTemplate>();
                childObject.Add(child);
            }
            return childObject [i];
        }
    }
}
