/*
 * Switches the shop between its gold tab and its item tab, driven by toggles where index 0 is gold
 * and index 1 is items. SetSelectType() reads the toggles into selectType, and SetSelectType(type)
 * sets the toggles from a type. Both end in SetChild, which shows one child panel and hides the
 * other. SelectItem opens the item tab from an item elsewhere and selects that item there.
 */
using UnityEngine;
using UnityEngine.UI;
using Survival;

namespace Survival.Interface.Game.Shop
{
    public class PanelShop : MonoBehaviour
    {
        public PanelOption panelOption;
        public PanelShopGold shopGold;
        public PanelShopItem shopItem;
        public ShopItemType selectType;
        public Toggle[] toggleGroup;

        void OnEnable()
        {
            SetSelectType();
        }

        public void SetSelectType()
        {
            // With no toggle on, GetActiveToggle returns 0, so gold is shown; an index above 1
            // leaves selectType as it was.
            switch (GetActiveToggle())
            {
            case 0:
                selectType = ShopItemType.GOLD;
                break;
            case 1:
                selectType = ShopItemType.ITEM;
                break;
            }
            SetChild();
        }

        public void SetSelectType(ShopItemType type)
        {
            // All toggles are cleared before one is set; a type other than GOLD or ITEM falls back
            // to index 0.
            foreach (Toggle tg in toggleGroup)
            {
                tg.isOn = false;
            }
            int selected = 0;
            switch (type)
            {
            case ShopItemType.GOLD:
                selected = 0;
                break;
            case ShopItemType.ITEM:
                selected = 1;
                break;
            }
            toggleGroup [selected].isOn = true;
            SetChild();
        }

        public void SelectItem(ItemTemplate template)
        {
            panelOption.ShowGroup(4);
            ShopTemplate shopTemplate = ParseObjects.instance.shop.GetTemplateWithItem(template.itemName);
            // Switching tabs first shows the item panel, whose OnEnable loads a category list, and
            // only then does SelectItem pick the entry.
            SetSelectType(ShopItemType.ITEM);
            shopItem.SelectItem(shopTemplate);
        }

        void SetChild()
        {
            if (selectType == ShopItemType.GOLD)
            {
                shopGold.Show();
                shopItem.Hide();
            }
            if (selectType == ShopItemType.ITEM)
            {
                shopItem.Show();
                shopGold.Hide();
            }
        }

        int GetActiveToggle()
        {
            for (int i = 0; i < toggleGroup.Length; i++)
            {
                if (toggleGroup [i].isOn)
                {
                    return i;
                }
            }
            return 0;
        }
    }
}
