/*
 * Pages through one category's shop items one at a time. It shows the selected item's icon, name,
 * description, cost and count, with buttons to step, buy and show the pack's contents. selectItem
 * indexes selectItems, and each navigation call sets it, fills the view through SetItem and then
 * refreshes the buttons in UpdateBtn. Set(list) must run before Set(item), because the item is
 * looked up by name in the list already held.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using Survival;

namespace Survival.Interface.Game.Shop
{
    public class PanelShopItemSelect : MonoBehaviour
    {
        public PanelShopItemIngredients panelShopItemIngredients;
        public PanelShopItem panelShopItem;
        public Button btnBuy;
        public Button btnNext;
        public Button btnPrev;
        public Button btnInfo;
        public Image imgIcon;
        public Text textName;
        public Text textDesc;
        public Text textCost;
        public Image imgCount;
        public Text textCount;

        private ShopTemplate selectTemplate = null;
        private int selectItem;

        private List<ShopTemplate> selectItems = new List<ShopTemplate>();

        public void Set(List<ShopTemplate> list)
        {
            // Starts at the first item, so the list must hold at least one entry.
            selectItem = 0;
            selectItems = list;
            SetItem(selectItems [selectItem]);
            UpdateBtn();
        }

        public void Set(ShopTemplate item)
        {
            // Finds the item by name in the current list, not by reference.
            selectItem = selectItems.FindIndex(p => p.name == item.name);
            SetItem(selectItems [selectItem]);
            UpdateBtn();
        }

        public void btnNextClick()
        {
            // Relies on UpdateBtn disabling Next on the last item and Prev on the first, which
            // keeps the index inside the list.
            selectItem++;
            SetItem(selectItems [selectItem]);
            UpdateBtn();
        }

        public void btnPrevClick()
        {
            selectItem--;
            SetItem(selectItems [selectItem]);
            UpdateBtn();
        }

        void UpdateBtn()
        {
            // Info is offered only when GetItemsCount is above 1.
            btnInfo.interactable = selectItems [selectItem].GetItemsCount() > 1;

            btnPrev.interactable = selectItem != 0;

            btnNext.interactable = selectItem != selectItems.Count - 1;

            // Buy is enabled only while the balance covers the cost; Buy calls this again
            // afterwards, so the button turns off once the gold runs short.
            btnBuy.interactable = selectTemplate != null && Balance.golds >= selectTemplate.cost;
        }

        public void Buy()
        {
            panelShopItem.Buy(selectTemplate, "Shop");
            UpdateBtn();
        }

        void SetItem(ShopTemplate template)
        {
            // Any open contents list is hidden, since it belongs to the previous item.
            panelShopItemIngredients.Hide();
            selectTemplate = template;
            textCost.text = selectTemplate.cost.ToString();
            imgIcon.sprite = selectTemplate.GetIcon();
            textName.text = selectTemplate.GetName();
            textDesc.text = selectTemplate.GetItemDescription();

            int count = selectTemplate.GetCount();

            // A count of 1 hides the badge; a count of 5 shows "x5".
            if (count == 1)
            {
                imgCount.gameObject.SetActive(false);
            } else
            {
                imgCount.gameObject.SetActive(true);
                textCount.text = "x" + count.ToString();
            }
        }

        public void ShowInfo()
        {
            panelShopItemIngredients.SetTemplate(selectTemplate);
        }
    }
}
