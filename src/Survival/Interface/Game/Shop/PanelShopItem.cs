/*
 * Shows shop items by category and spends gold on the chosen item. The two dictionaries map one
 * toggle per category, 0 Resources through 4 Other. OnEnable reads the active toggle, loads that
 * category's items into panelSelectItem, and subscribes to balance updates until OnDisable.
 * SelectItem switches to a template's category and selects the template there. AddCoin sends the
 * player to the gold tab of PanelShop.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Survival;
using System.Collections.Generic;
using Survival.Interface.Game.Offer;

namespace Survival.Interface.Game.Shop
{
    public class PanelShopItem : MonoBehaviour
    {
        public PanelShop panelShop;
        public Text textCountGold;
        public Toggle[] toggleGroup;
        public PanelShopItemSelect panelSelectItem;
        public GameObject btnAddCoin;

        private ShopCategory _category;

        /// <summary>
        /// Toggle index to category; it must stay the inverse of _shopCategoriesToInt and match the
        /// toggle order.
        /// </summary>
        private Dictionary<int, ShopCategory> _shopIntToCategories = new Dictionary<int, ShopCategory>()
    {
        { 0, ShopCategory.Resources },
        { 1, ShopCategory.Weapons },
        { 2, ShopCategory.Clothes },
        { 3, ShopCategory.Buildings },
        { 4, ShopCategory.Other }
    };

        /// <summary>
        /// Category back to toggle index; a category missing here makes the lookup throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<ShopCategory, int> _shopCategoriesToInt = new Dictionary<ShopCategory, int>()
    {
        { ShopCategory.Resources, 0 },
        { ShopCategory.Weapons, 1 },
        { ShopCategory.Clothes, 2 },
        { ShopCategory.Buildings, 3 },
        { ShopCategory.Other, 4 }
    };

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            Resources.UnloadUnusedAssets();
        }

        public void SetSelectType()
        {
            int categoryInt = GetActiveToggle();
            // GetActiveToggle returns 0 when no toggle is on, so Resources is the fallback.
            _category = _shopIntToCategories[categoryInt];
            SetChild();
        }

        public void SetSelectType(ShopCategory category)
        {
            // All toggles are cleared before the category's toggle is set, then the list for that
            // category is loaded.
            foreach (Toggle tg in toggleGroup)
            {
                tg.isOn = false;
            }
            int selected = _shopCategoriesToInt[category];
            toggleGroup[selected].isOn = true;
            SetChild();
        }

        public void SelectItem(ShopTemplate shopTemplate)
        {
            SetSelectType(shopTemplate.Category);
            panelSelectItem.Set(shopTemplate);
        }

        public void AddCoin()
        {
            panelShop.SetSelectType(ShopItemType.GOLD);
        }

        public void Buy(ShopTemplate template, string place)
        {
            float cost = template.cost;
            // A balance below the cost does nothing: a cost of 30 with 25 gold returns here with
            // no charge and no reward.
            if (Balance.golds < cost)
            {
                return;
            }
            // Gold is taken before the event is logged and the reward panel is shown.
            Balance.golds -= cost;
            Analytics.ResourceEvent(template, place);
            RewardPanel.Instance.Show(template.items, template.money);
        }

        void OnEnable()
        {
            btnAddCoin.gameObject.SetActive(true);
            SetSelectType();
            UpdateCount();
            // Subscribed here and removed in OnDisable, so only a visible panel updates its gold
            // text.
            Events.instance.AddListener<EventUpdateBalance>(UpdateBalanceListener);
        }

        void OnDisable()
        {
            Events.instance.RemoveListener<EventUpdateBalance>(UpdateBalanceListener);
        }

        void UpdateBalanceListener(EventUpdateBalance arg)
        {
            UpdateCount();
        }

        void SetChild()
        {
            List<ShopTemplate> items = ParseObjects.instance.shop.GetTemplatesType(ShopItemType.ITEM, _category);
            panelSelectItem.Set(items);
        }

        void UpdateCount()
        {
            textCountGold.text = Balance.golds.ToString();
        }

        private int GetActiveToggle()
        {
            for (int i = 0; i < toggleGroup.Length; i++)
            {
                if (toggleGroup[i].isOn)
                {
                    return i;
                }
            }
            return 0;
        }
    }
}
