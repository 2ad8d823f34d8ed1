/*
 * An animated reward screen for a bundle of shop items and money. Show resets the table, button,
 * rays and boxes and starts every ray spinning each frame. StartAnim then fills the boxes through
 * UpdateReward and slides the table and button in, and at one second it starts ItemsAnim, which
 * pops rays and boxes in one by one. The arrays given to Show are kept until ClaimReward passes
 * them to BuyHelper.Buy and calls Hide, which stops the spinning.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;

namespace Survival.Interface.Game.Offer
{
    public class RewardPanel : MonoBehaviour
    {
        public const float APPEAR_DELAY = 0.5f;
        public const float SCALE_TIME = 0.7f;

        public GridLayoutGroup[] grids;
        public OfferRewardBox[] OfferRewardBoxes;
        public Image[] RaysImage;

        public RectTransform RewardTable;
        public RectTransform GetButton;

        /// <summary>
        /// Holds the per-ray rotation subscriptions; each Show adds one per ray, and only Hide
        /// clears them.
        /// </summary>
        private CompositeDisposable _rayDisposable = new CompositeDisposable();
        
        private ShopTemplateActionsItems[] _items;
        private ShopTemplateActionsMoney[] _moneys;        

        public static RewardPanel Instance;

        private static TweenCallback hz;

        private void ItemsAnim()
        {
            // Rays are appended one after another, so ray i scales from i*0.7 s to (i+1)*0.7 s,
            // and box i is inserted at i*SCALE_TIME to grow alongside its ray; the loop counts
            // rays but indexes OfferRewardBoxes, so there must be at least as many boxes as rays.
            itemsSequence = DOTween.Sequence();
          
            for (int i = 0; i < RaysImage.Count(); i++)
            {
                itemsSequence.Append(RaysImage[i].rectTransform.DOScale(Vector3.one, SCALE_TIME).SetEase(Ease.OutBack));
                // Inactive boxes get no tween and no prize sound; with 3 rewards, only boxes 0 to
                // 2 play it.
                if (OfferRewardBoxes[i].isActiveAndEnabled) itemsSequence.Insert(i * SCALE_TIME,OfferRewardBoxes[i].GetComponent<RectTransform>().DOScale(Vector3.one, SCALE_TIME).OnStart(()=>
                {
                    MenuSound.instance.PrizePlay();
                }).SetEase(Ease.OutBack));
            }
            // True makes the sequence ignore Time.timeScale, so it still runs with Time.timeScale
            // at 0.
            itemsSequence.SetUpdate(true);
        }

        private Sequence itemsSequence;

        private void StartAnim(ShopTemplateActionsItems[] items, ShopTemplateActionsMoney[] moneys)
        {
            UpdateReward(items, moneys);
            DOTween.timeScale = 1;
            var sequence = DOTween.Sequence();
            // The table slides from the y of 40 set in Show to -80 over 1 s; the button starts at
            // 0.5 s and moves from -40 to 60.
            sequence.Append(RewardTable.DOAnchorPosY(-80, 1).SetEase(Ease.OutBack));
            sequence.Insert(0.5f, GetButton.DOAnchorPosY(60, 1).SetEase(Ease.OutBack));
            // SetUpdate here applies to the whole outer sequence, which InsertCallback returns.
            sequence.InsertCallback(1f, () => { ItemsAnim(); }).SetUpdate(true);
            sequence.timeScale = 1;
        }

        private void UpdateReward(ShopTemplateActionsItems[] items, ShopTemplateActionsMoney[] moneys)
        {
            _items = items;
            _moneys = moneys;

            foreach (var r in RaysImage)
            {
                r.gameObject.SetActive(true);
            }

            foreach (var rb in OfferRewardBoxes)
            {
                rb.gameObject.SetActive(true);
            }

            // Null arrays become empty lists, so either kind of reward may be absent.
            var itemTemplates = items != null ? new List<ShopTemplateAction>(items) : new List<ShopTemplateAction>();
            var moneyTemplates = moneys != null ? new List<ShopTemplateAction>(moneys) : new List<ShopTemplateAction>();
            foreach (var moneyTemplate in moneyTemplates)
            {
                // Overwrites the money template's name with its currency name, changing the object
                // passed in; that name then serves as the box's ImagePath, just as an item's name
                // does.
                moneyTemplate.name = ((ShopTemplateActionsMoney) moneyTemplate).currency.ToString();
            }

            // Money entries come first, then items; Union also drops entries that compare equal.
            var allTemplates = moneyTemplates.Union(itemTemplates).ToList();

            // More rewards than boxes throws before any box is filled.
            if (allTemplates.Count > OfferRewardBoxes.Length)
            {
                throw new System.ArgumentOutOfRangeException("Too many goods", new System.NullReferenceException());
            }

            var i = 0;
            // i walks OfferRewardBoxes and also indexes RaysImage, so RaysImage must be at least
            // as long; boxes past the reward count are hidden along with their rays.
            foreach (var offerReward in OfferRewardBoxes)
            {
                if (i < allTemplates.Count)
                {
                    offerReward.ImagePath.Value = allTemplates[i].name;
                    if (allTemplates[i] is ShopTemplateActionsItems)
                    {
                        var item = (ShopTemplateActionsItems) allTemplates[i];
                        offerReward.Amount.Value = item.amount;
                    }
                    else if (allTemplates[i] is ShopTemplateActionsMoney)
                    {
                        var money = (ShopTemplateActionsMoney) allTemplates[i];
                        offerReward.Amount.Value = money.amount;
                    }

                    OfferRewardBoxes[i].gameObject.SetActive(true);
                    RaysImage[i].gameObject.SetActive(true);
                }
                else
                {
                    OfferRewardBoxes[i].gameObject.SetActive(false);
                    RaysImage[i].gameObject.SetActive(false);
                }
                i++;
            }

            // Up to four rewards use one constraint line and more use two: 3 rewards give 1, and 6
            // give 2.
            var constraintCount = allTemplates.Count <= 4 ? 1 : 2;

            foreach (var grid in grids)
            {
                grid.constraintCount = constraintCount;
            }

            Resources.UnloadUnusedAssets();
        }

        public void Show(ShopTemplateActionsItems[] items, ShopTemplateActionsMoney[] moneys)
        {
            gameObject.SetActive(true);
            MenuSound.instance.FanfaraStartPlay();
			// Start positions for the slide-in that StartAnim plays.
			RewardTable.anchoredPosition = new Vector2(RewardTable.anchoredPosition.x,40f);
			GetButton.anchoredPosition = new Vector2(GetButton.anchoredPosition.x,-40f);
            // Stops an item sequence left from an earlier Show so it does not regrow the boxes
            // that are reset below.
            itemsSequence.Kill();
            foreach (var ri in RaysImage)
            {
                // Zero scale and inactive until UpdateReward and ItemsAnim bring them back.
                ri.rectTransform.localScale = Vector3.zero;
                ri.gameObject.SetActive(false);
            }

            foreach (var rb in OfferRewardBoxes)
            {
                rb.GetComponent<RectTransform>().localScale = Vector3.zero;
                rb.gameObject.SetActive(false);
            }


            foreach (var rotRay in RaysImage)
            {
                Observable.EveryUpdate()
                .Subscribe(x =>
                {
                    // Rotates 2 degrees per frame, so the spin speed follows the frame rate.
                    rotRay.transform.Rotate(0, 0, 2);
                }).AddTo(_rayDisposable);
            }

            StartAnim(items, moneys);
        }

        public void ClaimReward()
        {
            MenuSound.instance.FanfaraEndPlay();
            // Uses the arrays stored by the last UpdateReward.
            BuyHelper.Buy(_items, _moneys);
            Hide();
        }

        public void Hide()
        {
            // Clear disposes the ray subscriptions and leaves the container usable for the next
            // Show.
            _rayDisposable.Clear();
            gameObject.SetActive(false);
        }

        public void Init(){
            // Instance stays null until Init has been called.
            Instance = this;
        }
    }
}
