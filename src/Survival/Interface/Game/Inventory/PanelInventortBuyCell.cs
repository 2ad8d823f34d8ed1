/*
 * Offer to buy a larger bag. Show enables the buy button only when the gold balance covers the bag
 * cost, and prints the cost and balance. BtnBuy asks the player to buy, and on success redraws the
 * inventory and closes. AddCoin opens the shop's gold section instead.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Inventory
{
    public class PanelInventortBuyCell : MonoBehaviour
    {
        public PanelInventory panelInventory;
        public PanelOption panelOption;
        public Shop.PanelShop panelShop;

        public GameObject btnAddCoin;

        public Button buyBtn;
        public Text textCost, textCoin;

        public void Show()
        {
            btnAddCoin.gameObject.SetActive(true);

            gameObject.SetActive(true);
            // A balance equal to the cost is enough, such as 50 gold for a cost of 50.
            buyBtn.interactable = Balance.golds >= MyPlayer.instance.bag.cost;
            textCost.text = MyPlayer.instance.bag.cost.ToString();
            textCoin.text = Balance.golds.ToString();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void BtnBuy()
        {
            bool result = MyPlayer.instance.BuyBag();

            // On failure the cell stays open and the inventory is not redrawn.
            if (result)
            {
                panelInventory.ShowItems();
                Hide();
            }
        }

        public void AddCoin()
        {
            panelOption.ShowGroup(4);
            panelShop.SetSelectType(ShopItemType.GOLD);
            Hide();
        }
    }
}
