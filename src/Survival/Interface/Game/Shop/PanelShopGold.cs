/*
 * Lists the gold packs for sale as a horizontal row of pooled slots, shows the gold balance, and
 * handles finished purchases. Init subscribes to EventBuyItem and EventUpdateBalance. Each
 * purchase name is looked up first as a shop template and then as an offer, and the matching
 * rewards are shown before WorldEvents.BuyItemEnd fires. Show sets needUpdate, so the next Update
 * sizes the content again. GetChild creates slots on demand; slots beyond the listed packs are
 * hidden, not destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Survival;

namespace Survival.Interface.Game.Shop
{
    public class PanelShopGold : MonoBehaviour
    {
        private const float TemplateWidth = 268;

        public RectTransform panelContentRectTransform;

        public RectTransform panelTemplateRectTransform;

        public Text textCountGold;

        /// <summary>
        /// Pool of slots in display order; it only grows.
        /// </summary>
        private List<PanelShopSlotTemplate> childObject = new List<PanelShopSlotTemplate>();

        /// <summary>
        /// Gold packs from the last SetChild; their count sets the content width.
        /// </summary>
        private List<ShopTemplate> selectItems = new List<ShopTemplate>();

        /// <summary>
        /// Set by Show and cleared by the next Update, which sizes the content once more after the
        /// panel turns on.
        /// </summary>
        bool needUpdate;

        public void Show()
        {
            needUpdate = true;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            Resources.UnloadUnusedAssets();
        }

        public void Init()
        {
            Events.instance.AddListener<EventBuyItem>(BuyItemListener);
            Events.instance.AddListener<EventUpdateBalance>(UpdateBalanceListener);
        }

        void OnEnable()
        {
            SetChild();
            UpdateCount();
            MyIAP.instance.UpdateIssuePurchase();
        }

        void OnDestroy()
        {
            Events.instance.RemoveListener<EventBuyItem>(BuyItemListener);
            Events.instance.RemoveListener<EventUpdateBalance>(UpdateBalanceListener);
        }

        void UpdateBalanceListener(EventUpdateBalance arg)
        {
            UpdateCount();
        }

        bool TryGetTemplate(EventBuyItem arg, out ShopTemplate template)
        {
            // A null result sends BuyItemListener on to the offer list.
            template = ParseObjects.instance.shop.GetTemplate(arg.name);
            if (template != null)
            {
                return true;
            }
            return false;
        }

        bool TryGetOffer(EventBuyItem arg, out Survival.Interface.Game.Offer.Offer offer)
        {
            offer = ParseObjects.instance.Offers.GetOffer(arg.name);
            if (offer != null)
            {
                return true;
            }
            return false;
        }

        void BuyItemListener(EventBuyItem arg)
        {
            ShopTemplate template;
            if (TryGetTemplate(arg, out template))
            {
                // A no-ads pack turns ads off in the balance before the reward panel opens.
                if (template.isNoAds)
                {
                    Balance.noAds = true;
                }
                Analytics.BuyInapp(template.name);
                Survival.Interface.Game.Offer.RewardPanel.Instance.Show(template.items, template.money);
            } else
            {
                Survival.Interface.Game.Offer.Offer offer;
                if (TryGetOffer(arg, out offer))
                {
                    Analytics.BuyOffer(offer.Name);
                    Analytics.OfferStatistic("Inapp", offer.Name);

                    Survival.Interface.Game.Offer.RewardPanel.Instance.Show(offer.ValuableRewards.Items, offer.ValuableRewards.Money);

                    if (offer.IsNoAds)
                    {
                        Balance.noAds = true;
                    }

                    // The offer panel is told last, after the rewards and the no-ads flag are
                    // applied.
                    Survival.Interface.Game.Offer.PanelOfferBuy.Instance.UpdateBuyOffer(offer);
                }
            }
            WorldEvents.BuyItemEnd();
        }

        public void UpdateContent()
        {
            int templates = selectItems.Count;
            // Width is the first slot's width times the pack count: 4 packs with slots 200 wide
            // give 800. GetChild(0) creates a slot when the pool is empty, so a slot always exists
            // here; the height is kept.
            RectTransform child = GetChild(0).GetComponent<RectTransform>();
            float width = child.sizeDelta.x * templates;
            float height = panelContentRectTransform.sizeDelta.y;
            panelContentRectTransform.sizeDelta = new Vector2(width, height);
        }

        private void SetChild()
        {
            // The pack list is read again on each enable, so the slots follow the current shop
            // data.
            selectItems = ParseObjects.instance.shop.GetTemplatesType(ShopItemType.GOLD);
            int size = selectItems.Count;
            UpdateContent();
            for (int i = 0; i < size; i++)
            {
                PanelShopSlotTemplate child = GetChild(i);
                child.SetTemplate(selectItems [i]);
            }
            // Slots beyond the pack count stay in the pool but are hidden: 6 slots and 4 packs
            // hide slots 4 and 5.
            for (int i = size; i < childObject.Count; i++)
            {
                PanelShopSlotTemplate child = GetChild(i);
                child.Hide();
            }
        }

        public void BuyItem(ShopTemplate template)
        {
            // Passes only the pack name to MyIAP.Buy; this class grants rewards in BuyItemListener
            // when EventBuyItem arrives.
            MyIAP.instance.Buy(template.name);
        }

        public void GetFree()
        {
            int freeGold = 50;
            // The 50 gold is added only when the rewarded video call returns true; otherwise
            // WorldEvents.VideoNotLoad is raised and the balance is unchanged.
            if (MyAppodeal.showRewardedVideo("Get gold in shop"))
            {
                Balance.golds += freeGold;
                UpdateCount();
            } else
            {
                WorldEvents.VideoNotLoad();
            }
        }

        void UpdateCount()
        {
            textCountGold.text = Balance.golds.ToString();
        }

        private PanelShopSlotTemplate GetChild(int i)
        {
            // Clones slots until index i exists: asking for slot 5 with 2 in the pool adds slots 2
            // through 5, each named after its index.
            while (i >= childObject.Count)
            {
                GameObject item = GameObject.Instantiate(panelTemplateRectTransform.gameObject);
                RectTransform itemRectTransform = item.GetComponent<RectTransform>();
                item.SetActive(true);
                item.name = "Item_" + i;
                itemRectTransform.SetParent(panelContentRectTransform);
                // Reset after SetParent, which keeps the world transform and can change the local
                // scale.
                item.transform.localScale = Vector3.one;
                PanelShopSlotTemplate child = item.GetComponent<PanelShopSlotTemplate>();
                childObject.Add(child);
            }
            return childObject [i];
        }

        void Update()
        {
            if (!needUpdate)
            {
                return;
            }
            needUpdate = false;
            UpdateContent();
        }
    }
}
