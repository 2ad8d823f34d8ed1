/*
 * Drives a paused-game offer panel for the offer that OfferChecker currently selects.
 * UpdateSelectOffer maps the offer's interface variant name to an index, shows that variant's
 * layout and reward boxes, and fills in its text, countdown and price or watch-video button. Two
 * one-second interval subscriptions, held in _timerDispose and _rewardedTimer, keep the offer
 * countdown and the ad cooldown current; each is cleared before it is restarted and again when the
 * panel is disabled. BtnBuy rolls the rewards, then charges the offer's currency or shows a
 * rewarded video before UpdateBuyOffer marks the offer bought and rebuilds the list. Scroll and
 * arrow handlers move OfferChecker's index and record each offer that has been viewed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Survival.Interface.Game.Offer
{
	public class PanelOfferBuy : MonoBehaviour
	{
		/// <summary>
		/// Variant index that "Ad_Base" maps to; on it, the watch-video label is left empty instead
		/// of showing "#Watch", and it gets a cinema screen sprite.
		/// </summary>
		private const int OFFER_WATCH_ADS = 3;
		/// <summary>
		/// Variant index that also gets a cinema screen sprite in UpdateSpecOffer; no name in
		/// _offerVariantsNameToPos maps to it.
		/// </summary>
		private const int OFFER_FIRST     = 4;

		public static PanelOfferBuy Instance;

		/// <summary>
		/// The per-variant arrays below (times, costs, texts, currency images, watch buttons,
		/// timers, containers) are all indexed by the variant position that _offerVariantsNameToPos
		/// gives.
		/// </summary>
		public Text[]   TextsTime;
		public Text[]   TextsCost;
		public Text[]   TextsOffer;
		public Image[]  CurrencyImages;
		public Button   BtnNext;
		public Button   BtnPrev;
		public Image    PrevBtnImage;
		public Image    NextBtnImage;
		public OfferScroll OffersScroll;
		public Sprite[] CurrencySprites;
		public OfferGoodBox[] OfferGoodBoxes;
		public GameObject ItemsRetroRays;
		public Image[]  CinemaScreens;
		public Sprite[] CinemaSprites;
		public RewardPanel RewardPanel;
		public Text OldCostText;
		public Image OldCurrencyImage;
		public GameObject OldCostContainer;
		public Button[] WatchButton;
		public Text[]   NewRewardedWatchTimer;
		public GameObject[] NotRewardedContainer;
		public RectTransform OfferPanel;
		public GameObject[] InterfaceVariants;

		/// <summary>
		/// Maps InterfaceParams.InterfaceVariant names to variant positions; a name not listed here
		/// makes UpdateSelectOffer throw KeyNotFoundException.
		/// </summary>
		private Dictionary<string, int> _offerVariantsNameToPos;
		/// <summary>
		/// Maps an offer's AwardsUi to an index into CinemaSprites.
		/// </summary>
		private Dictionary<AwardInterfaceType, int> _cinemaUiDictionary;
		/// <summary>
		/// Layout builder for each variant position, filled in Awake: position 0 builds the common
		/// offer, every other position builds a special offer.
		/// </summary>
		private Dictionary<int, Action> _offerVariantsDictionary;
		/// <summary>
		/// Holds the ad-cooldown interval; it is cleared before each new one starts so only one
		/// ticks at a time.
		/// </summary>
		private CompositeDisposable _rewardedTimer = new CompositeDisposable();
		private CompositeDisposable _disposables = new CompositeDisposable();
		/// <summary>
		/// Holds the one-second offer countdown started by UpdateSelectOffer.
		/// </summary>
		private CompositeDisposable _timerDispose = new CompositeDisposable();

		/// <summary>
		/// Left-pads single-digit non-negative parts to two digits.
		/// </summary>
		private void TimerAddZero(int i, ref StringBuilder sB)
		{
			if (i < 10)
				sB.Append('0');
		}

		/// <summary>
		/// Formats a span as total hours, minutes and seconds, with days folded into the hours: 1
		/// day 2 h 3 min 4 s gives "26:03:04". Hours above 99 print with three or more digits.
		/// </summary>
		private string TimerFormat(TimeSpan span)
		{
			var sB = new StringBuilder();

			var hours = span.Days * 24 + span.Hours;
			TimerAddZero(hours, ref sB);
			sB.Append(hours);

			sB.Append(':');

			TimerAddZero(span.Minutes, ref sB);
			sB.Append(span.Minutes);

			sB.Append(':');

			TimerAddZero(span.Seconds, ref sB);
			sB.Append(span.Seconds);

			return sB.ToString();
		}

		/// <summary>
		/// Refreshes the countdown text for one variant. A timed offer ends AfterStart + Duration
		/// seconds after StartTime; any other offer is read as an auto offer that ends Duration
		/// seconds after CurrentStartTime.
		/// </summary>
		private void UpdateTimer(int timeNum)
		{
			if (OfferChecker.Instance.SelectedOffer.Value == null)
			{
				return;
			}

			if (TextsTime[timeNum] == null)
			{
				return;
			}

			TimeSpan timeSpan;
			var currentTime = MyNetworkTime.Instance.GetTimeUTC();

			TimedOffer timedOffer;
			if (CastHelper.Cast(OfferChecker.Instance.SelectedOffer.Value, out timedOffer))
			{
				// A timed offer with no start time, or one flagged noTime, has no countdown, so
				// the text is hidden.
				if (timedOffer.TimeParams.StartTime == DateTime.MinValue || timedOffer.TimeParams.noTime)
				{
					TextsTime[timeNum].gameObject.SetActive(false);
					return;
				}

				var stopTime = timedOffer.TimeParams.StartTime.AddSeconds(timedOffer.TimeParams.AfterStart + timedOffer.TimeParams.Duration);
				timeSpan = stopTime - currentTime;
			}
			else
			{
				AutoOffer autoOffer;
				CastHelper.Cast(OfferChecker.Instance.SelectedOffer.Value,out autoOffer);
				var stopTime = autoOffer.TimeParams.CurrentStartTime.AddSeconds(autoOffer.TimeParams.Duration);
				timeSpan = stopTime - currentTime;
			}

			// More than a year left is treated as no visible deadline and hides the timer.
			if (timeSpan.Days > 365)
			{
				if (TextsTime[timeNum].isActiveAndEnabled)
					TextsTime[timeNum].gameObject.SetActive(false);
			}
			else
			{
				TextsTime[timeNum].text = TimerFormat(timeSpan);

				if (!TextsTime[timeNum].isActiveAndEnabled)
					TextsTime[timeNum].gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Returns true when the watch button should be disabled. It is false without ads data or
		/// with Count of 0 or less. It is true when no views remain (CurrentCount below 1), and
		/// otherwise true while more than a second of the DelayStop cooldown is still left.
		/// </summary>
		private bool CheckRewardedVideoDuration()
		{
			if (OfferChecker.Instance.SelectedOffer.Value.AdsProperty == null)
			{
				return false;
			}

			if (OfferChecker.Instance.SelectedOffer.Value.AdsProperty.Count > 0)
			{
				if (OfferChecker.Instance.SelectedOffer.Value.AdsProperty.CurrentCount < 1f)
				{
					return true;
				}

				if (OfferChecker.Instance.SelectedOffer.Value.AdsProperty.DelayStop - MyNetworkTime.Instance.GetTimeUTC() <
				    TimeSpan.FromSeconds(1))
				{
					return false;
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Enables the watch button unless it is on delay, shows either the remaining wait or the
		/// ready label, and starts a one-second interval that keeps that label current.
		/// </summary>
		private void SetWatchVideoButton(bool isOnDelay, int varNum)
		{
			WatchButton[varNum].interactable = !isOnDelay;
			NewRewardedWatchTimer[varNum].gameObject.SetActive(true);
			var timeLeft = GetRewardedVideoSpan();

			// Under a second left counts as ready.
			if (timeLeft < TimeSpan.FromSeconds(1))
			{
				if (varNum != OFFER_WATCH_ADS)
				{
					NewRewardedWatchTimer[varNum].text = Localization.GetText("#Watch");
				}
				else
				{
					NewRewardedWatchTimer[varNum].text = string.Empty;
				}
			}
			else
			{
				NewRewardedWatchTimer[varNum].text = TimerFormat(timeLeft);
			}

			Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
				.Subscribe(x => UpdateDelayRewardedTimer(varNum))
				.AddTo(_rewardedTimer);
		}

		/// <summary>
		/// The wait runs until ResetTime when no views are left, and otherwise until the per-view
		/// cooldown DelayStop.
		/// </summary>
		private TimeSpan GetRewardedVideoSpan()
		{
			TimeSpan timeLeft;
			if (OfferChecker.Instance.SelectedOffer.Value.AdsProperty.CurrentCount < 1f)
			{
				timeLeft = OfferChecker.Instance.SelectedOffer.Value.AdsProperty.ResetTime -
				              MyNetworkTime.Instance.GetTimeUTC();
			}
			else
			{
				timeLeft = OfferChecker.Instance.SelectedOffer.Value.AdsProperty.DelayStop -
				              MyNetworkTime.Instance.GetTimeUTC();
			}
			return timeLeft;
		}

		/// <summary>
		/// Per-second tick for the ad timer. Once the wait drops under a second it clears the
		/// interval and calls SetWatchVideoButton again, which re-evaluates the button and starts a
		/// fresh interval, so the state is checked again every second.
		/// </summary>
		private void UpdateDelayRewardedTimer(int varNum)
		{
			if (OfferChecker.Instance.SelectedOffer.Value == null)
			{
				return;
			}

			var timeLeft = GetRewardedVideoSpan();

			if (timeLeft < TimeSpan.FromSeconds(1))
			{
				_rewardedTimer.Clear();
				SetWatchVideoButton(CheckRewardedVideoDuration(), varNum);
				if (varNum != OFFER_WATCH_ADS)
				{
					NewRewardedWatchTimer[varNum].text = Localization.GetText("#Watch");
				}
				else
				{
					NewRewardedWatchTimer[varNum].text = string.Empty;
				}
				
				return;
			}

			NewRewardedWatchTimer[varNum].text = TimerFormat(timeLeft);
		}

		/// <summary>
		/// Shared setup for the gold and crystal-egg prices: the watch button is hidden, and a cost
		/// of 0 shows "#Claim" with no currency icon and no old price.
		/// </summary>
		private void InsideCurrencyProcesser(int variant)
		{
			WatchButton[variant].gameObject.SetActive(false);
			if (OfferChecker.Instance.SelectedOffer.Value.Cost == 0)
			{
				TextsCost[variant].text = Localization.GetText("#Claim");
				CurrencyImages[variant].gameObject.SetActive(false);
				OldCostContainer.SetActive(false);
			}
			else
			{
				TextsCost[variant].text = OfferChecker.Instance.SelectedOffer.Value.Cost.ToString();
				CurrencyImages[variant].gameObject.SetActive(true);
				OldCostContainer.SetActive(true);
			}

			NotRewardedContainer[variant].SetActive(true);
		}

		/// <summary>
		/// Fills the price area of one variant for the offer's currency. It first clears any
		/// running ad timer, so switching offers never leaves an old countdown writing into the
		/// labels.
		/// </summary>
		private void UpdateCurrency(int variant)
		{
			_rewardedTimer.Clear();
			var productId = OfferChecker.Instance.SelectedOffer.Value.Name;
			switch (OfferChecker.Instance.SelectedOffer.Value.Currency)
			{
				case Currency.REAL:
					if (WatchButton[variant] != null)
					{
						WatchButton[variant].gameObject.SetActive(false);
					}

					// An empty localized price falls back to showing the raw product id.
					var price = MyIAP.instance.GetLocalizedPriceString(productId);
					if (price == string.Empty)
						TextsCost[variant].text = productId;
					else
						TextsCost[variant].text = price;

					// A real-money offer that also carries ads data gets the watch button state
					// and timer too.
					if (OfferChecker.Instance.SelectedOffer.Value.AdsProperty != null)
					{
						SetWatchVideoButton(CheckRewardedVideoDuration(), variant);
					}

					if (CurrencyImages[variant] != null)
					{
						CurrencyImages[variant].gameObject.SetActive(false);
					}

					if (NotRewardedContainer[variant] != null)
					{
						NotRewardedContainer[variant].SetActive(true);
					}
					break;

				case Currency.CRYSTAL_EGG:
					// Crystal eggs use CurrencySprites[0] and gold uses CurrencySprites[1], the
					// same indices the old-price icon uses.
					CurrencyImages[variant].sprite = CurrencySprites[0];
					InsideCurrencyProcesser(variant);
					break;

				case Currency.GOLD:
					CurrencyImages[variant].sprite = CurrencySprites[1];
					InsideCurrencyProcesser(variant);
					break;

				// An ad offer swaps the price container for the watch button.
				case Currency.ADS:
					SetWatchVideoButton(CheckRewardedVideoDuration(), variant);
					if (NotRewardedContainer[variant] != null)
					{
						NotRewardedContainer[variant].SetActive(false);
					}

					if (WatchButton[variant] != null)
					{
						WatchButton[variant].gameObject.SetActive(true);
					}

					break;
			}
		}

		/// <summary>
		/// Replaces a null reward array with an empty one so the unions below can enumerate it.
		/// </summary>
		private T[] FillNull<T>(T[] toFill) where T : ShopTemplateAction
		{
			if (toFill == null)
			{
				toFill = new T[0];
			}

			return toFill;
		}

		/// <summary>
		/// Collects every reward to display, money first and then items, merging the valuable and
		/// simple collections with repeats dropped. It writes empty collections and arrays back
		/// onto the selected offer in place of nulls, so later reads of those fields find no nulls.
		/// </summary>
		private List<ShopTemplateAction> UniteItems()
		{
			if (OfferChecker.Instance.SelectedOffer.Value.ValuableRewards == null)
			{
				OfferChecker.Instance.SelectedOffer.Value.ValuableRewards = new RewardCollection();
			}

			if (OfferChecker.Instance.SelectedOffer.Value.SimpleRewards == null)
			{
				OfferChecker.Instance.SelectedOffer.Value.SimpleRewards = new RewardCollection();
			}

			OfferChecker.Instance.SelectedOffer.Value.ValuableRewards.Items = FillNull(OfferChecker.Instance.SelectedOffer.Value.ValuableRewards.Items);
			OfferChecker.Instance.SelectedOffer.Value.SimpleRewards.Items = FillNull(OfferChecker.Instance.SelectedOffer.Value.SimpleRewards.Items);
			OfferChecker.Instance.SelectedOffer.Value.ValuableRewards.Money = FillNull(OfferChecker.Instance.SelectedOffer.Value.ValuableRewards.Money);
			OfferChecker.Instance.SelectedOffer.Value.SimpleRewards.Money = FillNull(OfferChecker.Instance.SelectedOffer.Value.SimpleRewards.Money);

			var actionsItems =
				new List<ShopTemplateAction>(OfferChecker.Instance.SelectedOffer.Value.ValuableRewards.Items).Union(
					OfferChecker.Instance.SelectedOffer.Value.SimpleRewards.Items).Distinct().ToList();
			var actionsMoney =
				new List<ShopTemplateAction>(OfferChecker.Instance.SelectedOffer.Value.ValuableRewards.Money).Union(
					OfferChecker.Instance.SelectedOffer.Value.SimpleRewards.Money).Distinct().ToList();
			return actionsMoney.Union(actionsItems).ToList();
		}

		/// <summary>
		/// Fills a box with good i and returns false once i is past the last good, which ends the
		/// filling loop.
		/// </summary>
		private bool SetItemBox(List<ShopTemplateAction> offerGoods, OfferGoodBox offerBox, int i)
		{
			if (i < offerGoods.Count)
			{
				offerBox.SetBox(OfferChecker.Instance.SelectedOffer.Value, offerGoods, i);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Single-reward layout with the rays background: it takes at most one good, and more than
		/// one throws. Box 0 is filled, and boxes 1 to 5 are hidden.
		/// </summary>
		private void UpdateSuperValuableItemContainer()
		{
			ItemsRetroRays.SetActive(true);
			var offerGoods = UniteItems();
			if (offerGoods.Count > 1)
			{
				throw new ArgumentOutOfRangeException("Too many goods", new NullReferenceException());
			}

			SetItemBox(offerGoods, OfferGoodBoxes[0], 0);
			for (int boxIndex = 1; boxIndex < 6; boxIndex++)
			{
				OfferGoodBoxes[boxIndex].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Grid layout for up to six goods, where more than six throws. Boxes are filled in order,
		/// and the loop after it hides the rest; with four goods, boxes 0 to 3 are set and 4 and 5
		/// are hidden.
		/// </summary>
		private void UpdateNormalItemsContainer()
		{
			ItemsRetroRays.SetActive(false);
			var offerGoods = UniteItems();
			if (offerGoods.Count > 6)
			{
				throw new ArgumentOutOfRangeException("Too many goods", new NullReferenceException());
			}

			int i = 0;
			foreach (var item in OfferGoodBoxes)
			{
				if (!SetItemBox(offerGoods, item, i))
				{
					break;
				}

				i++;
			}

			for (; i < 6; i++)
			{
				OfferGoodBoxes[i].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Builds variant 0. An AwardsUi other than Base or Retro_Rays returns before the reward
		/// boxes and old price are touched.
		/// </summary>
		private void UpdateCommonOffer()
		{
			InterfaceVariants[0].SetActive(true);
			if (OfferChecker.Instance.SelectedOffer.Value.InterfaceParams.AwardsUi == AwardInterfaceType.Base)
			{
				UpdateNormalItemsContainer();
			}
			else if (OfferChecker.Instance.SelectedOffer.Value.InterfaceParams.AwardsUi == AwardInterfaceType.Retro_Rays)
			{
				UpdateSuperValuableItemContainer();
			}
			else
			{
				return;
			}

			if (OfferChecker.Instance.SelectedOffer.Value.Currency == Currency.REAL)
				OldCostContainer.SetActive(false);
			else
			{
				OldCostText.text = OfferChecker.Instance.SelectedOffer.Value.OldCost.ToString();
				// The old price shows this offer's currency sprite (crystal eggs 0, gold 1), as
				// UpdateCurrency sets it on the currency image only after this.
				OldCurrencyImage.sprite = CurrencySprites[OfferChecker.Instance.SelectedOffer.Value.Currency == Currency.GOLD ? 1 : 0];
				OldCostText.gameObject.SetActive(true);
				OldCostContainer.SetActive(true);
			}
		}

		/// <summary>
		/// Special variants only show their prefab; variants 3 and 4 also pick a cinema sprite by
		/// AwardsUi, and an AwardsUi missing from _cinemaUiDictionary throws KeyNotFoundException.
		/// </summary>
		private void UpdateSpecOffer(int varNum)
		{
			InterfaceVariants[varNum].SetActive(true);

			if (varNum == OFFER_WATCH_ADS || varNum == OFFER_FIRST)
			{
				CinemaScreens[varNum].sprite =
					CinemaSprites[_cinemaUiDictionary[OfferChecker.Instance.SelectedOffer.Value.InterfaceParams.AwardsUi]];
			}
		}

		/// <summary>
		/// Rebuilds the panel for the selected offer. The order matters: all variants are hidden,
		/// the chosen one is built, then its text, timer and price are filled. The countdown
		/// interval is restarted last so only the current variant's timer ticks. Nothing happens
		/// while no offer is selected.
		/// </summary>
		public void UpdateSelectOffer()
		{
			if (OfferChecker.Instance.SelectedOffer.Value == null)
			{
				return;
			}

			foreach (var interfaceVariant in InterfaceVariants)
			{
				interfaceVariant.SetActive(false);
			}

			var variant = _offerVariantsNameToPos[OfferChecker.Instance.SelectedOffer.Value.InterfaceParams.InterfaceVariant];
			_offerVariantsDictionary[variant]();
			TextsOffer[variant].text = Localization.GetText(OfferChecker.Instance.SelectedOffer.Value.InterfaceParams.OfferText);

			UpdateTimer(variant);
			UpdateCurrency(variant);
			_timerDispose.Clear();

			Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
				.Subscribe(x => UpdateTimer(variant))
				.AddTo(_timerDispose);

			// Frees assets no longer referenced, such as images from a previously shown variant.
			Resources.UnloadUnusedAssets();
		}

		public void ScrollPrevButtonSwitch(bool sw)
		{
			BtnPrev.interactable = sw;
		}

		public void ScrollNextButtonSwitch(bool sw)
		{
			BtnNext.interactable = sw;
		}

		/// <summary>
		/// Each call swaps the arrow between its pressed and highlighted sprites, so repeated calls
		/// make it blink.
		/// </summary>
		public void ScrollPrevButtonFlashing()
		{
			if (PrevBtnImage.sprite != BtnPrev.spriteState.pressedSprite)
			{
				PrevBtnImage.sprite = BtnPrev.spriteState.pressedSprite;
			}
			else
			{
				PrevBtnImage.sprite = BtnPrev.spriteState.highlightedSprite;
			}
		}

		public void ScrollPrevButtonStopFlash()
		{
			PrevBtnImage.sprite = BtnPrev.spriteState.highlightedSprite;
		}

		public void ScrollNextButtonStopFlash()
		{
			NextBtnImage.sprite = BtnNext.spriteState.highlightedSprite;
		}

		public void ScrollNextButtonFlashing()
		{
			if (NextBtnImage.sprite != BtnNext.spriteState.pressedSprite)
			{
				NextBtnImage.sprite = BtnNext.spriteState.pressedSprite;
			}
			else
			{
				NextBtnImage.sprite = BtnNext.spriteState.highlightedSprite;
			}
		}

		/// <summary>
		/// Rebuilds the scroll's models from the presented offers, marking each one as looked when
		/// LookedOffers holds a match by OfferComparer, and as selected when its position equals
		/// OfferIndex. It does nothing while the scroll is inactive.
		/// </summary>
		public void UpdateOfferScroll()
		{
			if (!OffersScroll.isActiveAndEnabled)
			{
				return;
			}

			var offersList = new List<OfferScroll.OfferModel>();
			var index = 0;
			foreach (var offer in OfferChecker.Instance.PresentedOffers)
			{
				var offerModel = new OfferScroll.OfferModel();
				offerModel.ImagePath = offer.InterfaceParams.ImagePath;
				offerModel.Name = offer.Name;
				if (OfferChecker.Instance.LookedOffers.Contains(offer, new OfferChecker.OfferComparer()))
				{
					offerModel.Looked = true;
				}
				else
				{
					offerModel.Looked = false;
				}

				offerModel.Index = index;
				if (index == OfferChecker.Instance.OfferIndex.Value)
				{
					offerModel.Selected = true;
				}
				else
				{
					offerModel.Selected = false;
				}

				offersList.Add(offerModel);
				++index;
			}

			OffersScroll.UpdateOffers(offersList);
		}

		/// <summary>
		/// Registers this panel as the shared Instance and builds the lookup tables. j copies the
		/// loop index so each lambda keeps its own variant number.
		/// </summary>
		private void Awake()
		{
			Instance = this;
			_offerVariantsDictionary = new Dictionary<int, Action>();

			var variantIndex = 0;
			foreach (var interfaceVariant in InterfaceVariants)
			{
				var j = variantIndex;
				switch (j)
				{
					case 0:
						_offerVariantsDictionary.Add(0, () => UpdateCommonOffer());
						break;
					default:
						_offerVariantsDictionary.Add(j, ()=>UpdateSpecOffer(j));
						break;
				}

				variantIndex++;
			}
			
			_offerVariantsNameToPos = new Dictionary<string, int>()
			{
				{"Common", 0},
				{"Resourse_SP_001", 1},
				{"Resourse_SP_002", 2},
				{"Ad_Base", 3}
			};

			_cinemaUiDictionary = new Dictionary<AwardInterfaceType, int>()
			{
				{AwardInterfaceType.ViewAdsBig, 0},
				{AwardInterfaceType.ViewAdsSmall, 1},
				{AwardInterfaceType.NoAds, 2}
			};

		}

		/// <summary>
		/// Runs the same refresh and event registration that OnEnable does.
		/// </summary>
		void Start()
		{
			OnEnable();
		}

		private void OnEnable()
		{
			UpdateSelectOffer();
			Events.instance.AddListener<EventBuyItemEnd>(BuyItemEndListener);
		}

		private void OnDisable()
		{
			Resources.UnloadUnusedAssets();
			Events.instance.RemoveListener<EventBuyItemEnd>(BuyItemEndListener);
			// The offer and ad countdowns stop with the panel; OnEnable's UpdateSelectOffer starts them again.
			_timerDispose.Clear();
			_rewardedTimer.Clear();
		}

		/// <summary>
		/// After a purchase ends, the offers are re-checked and the first presented offer is
		/// selected.
		/// </summary>
		private void BuyItemEndListener(EventBuyItemEnd arg)
		{
			OfferChecker.Instance.CheckOffers();
			OfferChecker.Instance.OfferIndex.Value = 0;
			OfferChecker.Instance.SelectedOffer.Value = OfferChecker.Instance.PresentedOffers[OfferChecker.Instance.OfferIndex.Value];
		}

		/// <summary>
		/// True when the selected offer has at least one simple item or money reward; BtnBuy then
		/// rolls from the simple rewards instead of the valuable ones.
		/// </summary>
		bool CheckBuySimple()
		{
			if (OfferChecker.Instance.SelectedOffer.Value == null)
			{
				return false;
			}

			if (OfferChecker.Instance.SelectedOffer.Value.SimpleRewards == null)
			{
				return false;
			}

			if (OfferChecker.Instance.SelectedOffer.Value.SimpleRewards.Items.Length +
			    OfferChecker.Instance.SelectedOffer.Value.SimpleRewards.Money.Length == 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Every entry without a weight is always granted, and exactly one weighted entry is picked
		/// by a roll over cumulative bounds. With weights 2 and 3 the bounds are 2 and 5; a roll of
		/// 3.1 passes 2 but not 5, so the second weighted entry is chosen. A null array gives an
		/// empty result.
		/// </summary>
		private T[] RandomReward<T>(T[] actions) where T: ShopTemplateAction
		{
			var result = new List<T>();
			if (actions == null)
			{
				return result.ToArray();
			}

			var totalWeight = 0f;
			var points = new List<float>();
			var weighted = new List<T>();
			foreach (var item in actions)
			{
				if (item.Weight == null)
				{
					result.Add(item);
				}
				else
				{
					var point = totalWeight + item.Weight.Value;
					points.Add(point);
					weighted.Add(item);
					totalWeight = point;
				}
			}

			if (points.Count > 0)
			{
				var roll = UnityEngine.Random.Range(0f, totalWeight);
				var itemPos = 0;
				for (; roll > points[itemPos]; itemPos++)
				{
					
				}
				
				// The index counts positions in the bounds list, which skips items without a
				// weight, so the item is taken from the weighted items that the bounds were built from.
				result.Add(weighted[itemPos]);
			}

			return result.ToArray();
		}

		public void UpdateBuyOffer(Offer buyedOffer = null)
		{
			// The offer paid for (its presented copy, by name), or else the current one, is marked
			// bought before the list is rebuilt, because the index is reset to 0 right after and
			// would point at a different offer.
			var presented = OfferChecker.Instance.PresentedOffers;
			OfferChecker.Instance.CheckBuyOffer(buyedOffer == null ? presented[OfferChecker.Instance.OfferIndex.Value] : presented.FirstOrDefault(o => o.Name == buyedOffer.Name) ?? buyedOffer);
			OfferChecker.Instance.OfferIndex.Value = 0;
			OfferChecker.Instance.CheckOffers();

			UpdateSelectOffer();
			// The offers are checked once more 0.2 seconds later.
			Observable.Timer(TimeSpan.FromSeconds(0.2f)).Subscribe(x => {OfferChecker.Instance.CheckOffers();});
		}

		/// <summary>
		/// Rolls the rewards before paying, then handles payment per currency. A real-money offer
		/// only starts the store purchase here, using the name of the presented offer at the
		/// current index.
		/// </summary>
		public void BtnBuy()
		{
			ShopTemplateActionsItems[] actionsItems;
			ShopTemplateActionsMoney[] actionsMoney;
			if (CheckBuySimple())
			{
				actionsItems = RandomReward(OfferChecker.Instance.SelectedOffer.Value.SimpleRewards.Items);
				actionsMoney = RandomReward(OfferChecker.Instance.SelectedOffer.Value.SimpleRewards.Money);
			}
			else
			{
				actionsItems = RandomReward(OfferChecker.Instance.SelectedOffer.Value.ValuableRewards.Items);
				actionsMoney = RandomReward(OfferChecker.Instance.SelectedOffer.Value.ValuableRewards.Money);
			}

			PlayerSound.BuyItem();
			switch (OfferChecker.Instance.SelectedOffer.Value.Currency)
			{
				case Currency.REAL:
					MyIAP.instance.Buy(OfferChecker.Instance.PresentedOffers[OfferChecker.Instance.OfferIndex.Value].Name);
					break;
				case Currency.GOLD:
				case Currency.CRYSTAL_EGG:
					// The price is paid from gold, or from gems for crystal eggs; short of it, nothing happens.
					var cost = OfferChecker.Instance.SelectedOffer.Value.Cost;
					var isGold = OfferChecker.Instance.SelectedOffer.Value.Currency == Currency.GOLD;
					if ((isGold ? Balance.golds : Balance.gems) < cost) return;
					if (isGold) Balance.golds -= cost; else Balance.gems -= cost;
					RewardPanel.Show(actionsItems, actionsMoney);
					UpdateBuyOffer();
					break;
				case Currency.ADS:
					// On a shown video, the cooldown ends Delay seconds from now and one remaining
					// view is used up, not going below 0; a failed video raises VideoNotLoad and
					// grants nothing.
					if (MyAppodeal.showRewardedVideo(OfferChecker.Instance.SelectedOffer.Value.Name))
					{
						Analytics.OfferStatistic("ADS", OfferChecker.Instance.SelectedOffer.Value.Name);
						Analytics.ShowAds("Offer", OfferChecker.Instance.SelectedOffer.Value.Name);
						OfferChecker.Instance.SelectedOffer.Value.AdsProperty.DelayStop = MyNetworkTime.Instance.GetTimeUTC().AddSeconds(OfferChecker.Instance.SelectedOffer.Value.AdsProperty.Delay);
						if (OfferChecker.Instance.SelectedOffer.Value.AdsProperty.CurrentCount > 0)
						{
							OfferChecker.Instance.SelectedOffer.Value.AdsProperty.CurrentCount--;
						}

						RewardPanel.Show(actionsItems, actionsMoney);
						UpdateBuyOffer();
					}
					else
					{
						WorldEvents.VideoNotLoad();
						return;
					}
					break;
			}
		}

		/// <summary>
		/// Opens the panel only when network time is available and pauses the game. The panel drops
		/// from y 500 to 0 over one second with a bounce, and SetUpdate(true) lets the tween run
		/// despite timeScale 0. When the tween ends, the offer named by offerName is selected, or
		/// the first one if no offer has that name.
		/// </summary>
		public void Show(string offerName="")
		{
			if (!MyNetworkTime.Instance.isNetworkTime)
			{
				return;
			}

			Time.timeScale = 0;
			MenuSound.ShopOpen();
			OfferPanel.anchoredPosition = new Vector2(OfferPanel.anchoredPosition.x, 500);
			gameObject.SetActive(true);
			OfferPanel.DOAnchorPosY(0, 1).SetEase(Ease.OutBounce).SetUpdate(true).OnComplete(() =>
			{
				OfferChecker.Instance.OfferIndex.Value = GetOfferIndex(offerName);
				OfferChecker.Instance.SelectedOffer.Value = OfferChecker.Instance.PresentedOffers[OfferChecker.Instance.OfferIndex.Value];
				OfferChecker.Instance.CheckOffers();
			});

			// Runs once, after ten frames, to select the requested offer (its subscriber switching the
			// scroll buttons even when the index is unchanged) and clear the highlight
			// from every scroll box.
			Observable.EveryUpdate().SampleFrame(10, FrameCountType.Update).First().Subscribe(x =>
			{
				OfferChecker.Instance.OfferIndex.SetValueAndForceNotify(GetOfferIndex(offerName));
				OfferChecker.Instance.SelectedOffer.Value = OfferChecker.Instance.PresentedOffers[OfferChecker.Instance.OfferIndex.Value];
				foreach (var offerBox in OffersScroll.OfferBoxesList)
				{
					offerBox.Selected.Value = false;
				}
			});
		}

		/// <summary>
		/// Closes the panel and unpauses the game.
		/// </summary>
		public void Hide()
		{
			MenuSound.BagClose();
			Time.timeScale = 1f;
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Selects the named offer and adds the offer that SelectedOffer holds at that moment to
		/// the looked list.
		/// </summary>
		public void UpdateSelectedOffer(string offerName)
		{
			OfferChecker.Instance.OfferIndex.Value = GetOfferIndex(offerName);
			OfferChecker.Instance.LookedOffers.Add(OfferChecker.Instance.SelectedOffer.Value);
			OfferChecker.Instance.CheckOffers();
		}

		/// <summary>
		/// Moves to the next offer with no bounds check here, then adds the offer SelectedOffer
		/// holds at that moment to the looked list.
		/// </summary>
		public void BtnNextClick()
		{
			OfferChecker.Instance.OfferIndex.Value++;
			OfferChecker.Instance.LookedOffers.Add(OfferChecker.Instance.SelectedOffer.Value);
			OfferChecker.Instance.CheckOffers();
		}

		public void BtnPrevClick()
		{
			OfferChecker.Instance.OfferIndex.Value--;
			OfferChecker.Instance.LookedOffers.Add(OfferChecker.Instance.SelectedOffer.Value);
			OfferChecker.Instance.CheckOffers();
		}

		/// <summary>
		/// Returns the position of the presented offer with this name, or 0 when none matches, so
		/// an empty name selects the first offer.
		/// </summary>
		public int GetOfferIndex(string offerName)
		{
			var offerList = OfferChecker.Instance.PresentedOffers.ToList();
			var offer = offerList.Find(x => x.Name == offerName);
			return offer == null ? 0 : OfferChecker.Instance.PresentedOffers.ToList().IndexOf(offer);
		}

		/// <summary>
		/// Gives "RU" for Russian and "EN" for every other language.
		/// </summary>
		private static string GetLang()
		{
			if (Localization.instance.Lang == Survival.TypesLanguage.Russian)
			{
				return "RU";
			}

			return "EN";
		}

		/// <summary>
		/// Disposes the remaining subscriptions when the application quits.
		/// </summary>
		private void OnApplicationQuit()
		{
			_disposables.Clear();
			_timerDispose.Clear();
		}
	}
}
