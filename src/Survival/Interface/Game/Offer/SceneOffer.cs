/*
 * Scene component that publishes itself through the static Instance on Awake, initializes the
 * reward panel and activates the offer checker's object.
 */
using UnityEngine;

namespace Survival.Interface.Game.Offer
{
	public class SceneOffer : MonoBehaviour
	{
		private void Awake()
		{
			// Each Awake overwrites Instance, so the most recently woken copy is the one exposed.
			SceneOffer.Instance = this;
			this.RewardPanel.Init();
			this.Checker.gameObject.SetActive(true);
		}

		public PanelOfferBuy PanelOffer;

		public RewardPanel RewardPanel;

		public OfferChecker Checker;

		public RewardItemInfo RewardItemInfo;

		public static SceneOffer Instance;
	}
}
