/*
 * Shows one reward inside an offer: its icon, an amount badge, and a tap handler that opens the
 * reward info popup. SetBox fills the reactive ImagePath, Amount and AmountBoxVisible values. The
 * subscriptions made in Start push those values into the image, the text and the badge object.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Survival.Interface.Game.Offer
{
	public class OfferGoodBox : MonoBehaviour
	{
		public Image GoodImage;
		public Text GoodAmount;
        public GameObject GoodAmountTableGameObject;
		public StringReactiveProperty ImagePath;
		public IntReactiveProperty Amount;
        
        public BoolReactiveProperty AmountBoxVisible;

		/// <summary>
		/// True when some reward in rewards has the same name as good.
		/// </summary>
		bool CheckSimpleReward <T> (T[] rewards, T good) where T : ShopTemplateAction {
            var matches = from q in rewards select q;
            matches = matches.Where(q => q.name == good.name);
            if (matches.Any() ) return true;
            return false;
		}

		public void SetBox (Offer selectedOffer, List<ShopTemplateAction> offerGoods, int i) {
			gameObject.SetActive(true);
			
            ShopTemplateActionsItems item;
            ShopTemplateActionsMoney money;
            // The amount badge is hidden when the good matches, by name, one of the offer's simple
            // rewards of the same kind. It is shown otherwise, including for goods that are
            // neither money nor items.
            if (CastHelper.Cast <ShopTemplateActionsMoney>(offerGoods[i], out money)) {
                if (CheckSimpleReward<ShopTemplateActionsMoney>(selectedOffer.SimpleRewards.Money, money) ) {
                    
                    AmountBoxVisible.Value = false;
                } else {
                    AmountBoxVisible.Value = true;
                }

                
            } else if (CastHelper.Cast <ShopTemplateActionsItems>(offerGoods[i], out item)) {
                if (CheckSimpleReward<ShopTemplateActionsItems>(selectedOffer.SimpleRewards.Items, item) ) {
                   
                    AmountBoxVisible.Value = false;
                } else {
                    AmountBoxVisible.Value = true;
                }
                
            } else {
                AmountBoxVisible.Value =true;
            }
            
			// Money goods use their currency name as the icon key and items use their name. Start
			// prefixes the key with icon/.
			if (CastHelper.Cast <ShopTemplateActionsMoney>(offerGoods[i], out money)) {
				ImagePath.Value = money.currency.ToString();
			} else if (CastHelper.Cast <ShopTemplateActionsItems> (offerGoods[i], out item)) {
				ImagePath.Value = item.name;
			}

			if (offerGoods[i] is ShopTemplateActionsItems) {
				ShopTemplateActionsItems itemGood = (ShopTemplateActionsItems)offerGoods[i];
				Amount.Value = itemGood.amount;
			} else if (offerGoods[i] is ShopTemplateActionsMoney) {
				ShopTemplateActionsMoney moneyGood = (ShopTemplateActionsMoney)offerGoods[i];
				Amount.Value = moneyGood.amount;
			}
		}

		
        /// <summary>
        /// Reactive properties hold their last value, so values set by SetBox before Start still
        /// reach the UI once subscribed.
        /// </summary>
        void Start() {
            Amount.SubscribeToText(GoodAmount, x => "x" + x);
            ImagePath.Subscribe(x => { 
                GoodImage.sprite = MyLoad.sprite("icon/" + x);
            });
            AmountBoxVisible.Subscribe(x => {GoodAmountTableGameObject.SetActive(x);});
            // Every button under the box opens the same info popup.
            var buttons = GetComponentsInChildren<Button>();
            foreach(var button in buttons) {
                button.onClick.AddListener(() => ClickInfo());
            }
        }

        public void ClickInfo() {
            SceneOffer.Instance.RewardItemInfo.Show(ImagePath.Value, Amount.Value);
        }
	}
}
