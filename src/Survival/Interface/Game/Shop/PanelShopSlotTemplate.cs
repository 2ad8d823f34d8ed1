/*
 * Fills one gold-shop slot from a ShopTemplate. SetTemplate shows the slot with its icon, name and
 * no-ads badge. It takes the price from the IAP product metadata found by template name, or shows
 * a not-working text and disables the button when none is found. A click passes the template to
 * PanelShopGold.BuyItem.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Survival.Interface.Game.Shop;

namespace Survival.Interface.Game.Shop
{
	public class PanelShopSlotTemplate : MonoBehaviour
	{
		public PanelShopGold panelShop;

		public Text textName;
		public Text textCurrencyAdd;
		public Image imgCurrencyName;

		public Text textCost;
		public Image imgCurrencyCost;

		public Image imgNoAds;

		public Image imgItem;

		private ShopTemplate template;
		private Button thisBtn;
	
		public void SetTemplate(ShopTemplate newTemplate)
		{
			template = newTemplate;
			gameObject.SetActive(true);

			imgCurrencyName.enabled = true;
			imgCurrencyCost.enabled = false;

			// Only in-game currency items get the coin sprite; other types get null.
			imgCurrencyName.sprite = GetSpriteByType(template.type);

			imgItem.sprite = MyLoad.sprite("UI/Shop/"+template.properties.icon);

			textName.enabled = false;
			textCurrencyAdd.enabled = true;
			textCurrencyAdd.text = template.properties.name;

			// When no metadata comes back, the button is disabled so the item cannot be bought.
			ProductMetadata info = MyIAP.instance.GetInfo(template.name);
			if (info != null) 
			{
				textCost.text = info.localizedPriceString;
				SetBtn(true);
			}
			else 
			{
				textCost.text = Localization.GetText("#ShopNotWork");
				SetBtn(false);
			}

			imgNoAds.enabled = template.isNoAds;
			
		}


		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void ClickItem()
		{
			// Clicks before SetTemplate, or with no panel assigned, do nothing.
			if (panelShop != null && template != null) 
			{
				panelShop.BuyItem(template);
			}
		}

		public void SetBtn(bool value)
		{
			// The button is looked up once and then cached; a slot with no Button is left
			// unchanged.
			if (thisBtn == null) 
			{
				thisBtn = GetComponent<Button>();
			}
			if (thisBtn != null) 
			{
				thisBtn.interactable = value;
			}
		}

		private Sprite GetSpriteByType(ShopItemType type)
		{
			if (type == ShopItemType.INGAME_CURRENCY)
				return MyLoad.sprite("UI/Shop/coin");

			return null;
		}

		private Sprite GetSpriteByCurrency(int currency)
		{
			if (currency == 0)
				return MyLoad.sprite("UI/Shop/coin");

			return null;
		}

}
}
