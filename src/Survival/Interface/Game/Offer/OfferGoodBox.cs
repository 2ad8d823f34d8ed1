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
		/// True when some reward in actArr has the same name as shopAct.
		/// </summary>
		bool CheckSimpleReward <T> (T[] actArr, T shopAct) where T : ShopTemplateAction {
            var tAddAct = from q in actArr select q;
            tAddAct = tAddAct.Where(q => q.name == shopAct.name);
            if (tAddAct.Any() ) return true;
            return false;
		}

		public void SetBox (Offer selectedOffer, List<ShopTemplateAction> offerGoods, int i) {
			gameObject.SetActive(true);
			
            ShopTemplateActionsItems Item;
            ShopTemplateActionsMoney Money;
            // The amount badge is hidden when the good matches, by name, one of the offer's simple
            // rewards of the same kind. It is shown otherwise, including for goods that are
            // neither money nor items.
            if (CastHelper.Cast <ShopTemplateActionsMoney>(offerGoods[i], out Money)) {
                if (CheckSimpleReward<ShopTemplateActionsMoney>(selectedOffer.SimpleRewards.Money, Money) ) {
                    
                    AmountBoxVisible.Value = false;
                } else {
                    AmountBoxVisible.Value = true;
                }

                
            } else if (CastHelper.Cast <ShopTemplateActionsItems>(offerGoods[i], out Item)) {
                if (CheckSimpleReward<ShopTemplateActionsItems>(selectedOffer.SimpleRewards.Items, Item) ) {
                   
                    AmountBoxVisible.Value = false;
                } else {
                    AmountBoxVisible.Value = true;
                }
                
            } else {
                AmountBoxVisible.Value =true;
            }
            
			// Money goods use their currency name as the icon key and items use their name. Start
			// prefixes the key with icon/.
			if (CastHelper.Cast <ShopTemplateActionsMoney>(offerGoods[i], out Money)) {
				ImagePath.Value = Money.currency.ToString();
			} else if (CastHelper.Cast <ShopTemplateActionsItems> (offerGoods[i], out Item)) {
				ImagePath.Value = Item.name;
			}

			if (offerGoods[i] is ShopTemplateActionsItems) {
				ShopTemplateActionsItems put = (ShopTemplateActionsItems)offerGoods[i];
				Amount.Value = put.amount;
			} else if (offerGoods[i] is ShopTemplateActionsMoney) {
				ShopTemplateActionsMoney mp = (ShopTemplateActionsMoney)offerGoods[i];
				Amount.Value = mp.amount;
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
            var button = GetComponentsInChildren<Button>();
            foreach(var bt in button) {
                bt.onClick.AddListener(() => ClickInfo());
            }
        }

        public void ClickInfo() {
            SceneOffer.Instance.RewardItemInfo.Show(ImagePath.Value, Amount.Value);
        }
	}
}
