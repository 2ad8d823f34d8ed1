/*
 * Shows a reward icon and an x-prefixed amount, updated from its reactive ImagePath and Amount.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace Survival.Interface.Game.Offer
{
    public class OfferRewardBox : MonoBehaviour
    {
        public Image GoodImage;
        public Text GoodAmount;
        public StringReactiveProperty ImagePath;
        public IntReactiveProperty Amount;

		void Start() {
			Amount.SubscribeToText(GoodAmount, x => "x" + x);
			ImagePath.Subscribe(x => { 
				GoodImage.sprite = MyLoad.sprite("icon/" + ImagePath);
			});
		}

	}

}
