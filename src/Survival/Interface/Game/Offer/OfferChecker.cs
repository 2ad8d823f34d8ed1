/*
 * Decides which special offers are shown and keeps their state in step with the UI. Saved state is
 * loaded once in Start. After that, CheckOffers runs at start, every five seconds and on each
 * index change: it expires and rolls rotating auto offers, prunes and adds date-limited offers,
 * refreshes ad-watch counters and rebuilds PresentedOffers. OfferIndex, SelectedOffer and
 * PresentedOffers are shared with the offer panel, which scrolls to and highlights the chosen box.
 * HasOffers and the not-looked flag drive the button and its pulsing indicator. Purchases arrive
 * through CheckBuyOffer, and SaveAllOffers writes the current lists back to ParseObjects.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Survival.Interface.Game.Offer;
using UniRx;
using DG.Tweening;

namespace Survival.Interface.Game.Offer
{
    public class OfferChecker : MonoBehaviour
    {


        /// <summary>
        /// Two offers are equal when their Name matches, so the same offer matches even as a
        /// different object, for example a saved copy. A null on either side is never equal, not
        /// even to another null. The hash uses Name only, so it stays consistent with Equals.
        /// </summary>
        public class OfferComparer : IEqualityComparer<Offer> {
            public bool Equals(Offer x, Offer y) {
                if ( x == null || y == null)
                    return false;

                if (x.Name == y.Name)
                    return true;


                return false;

            }

            public int GetHashCode(Offer offer) {
                
                if (System.Object.ReferenceEquals(offer, null)) return 0;

                return offer.Name == null ? 0 : offer.Name.GetHashCode();

            }
        }

        /// <summary>
        /// Uses the same name-only equality as OfferComparer, for the scroll's OfferModel entries.
        /// </summary>
        public class OfferModelComparer : IEqualityComparer<OfferScroll.OfferModel> {
            public bool Equals(OfferScroll.OfferModel x, OfferScroll.OfferModel y) {
                if ( x == null || y == null)
                    return false;

                if (x.Name == y.Name)
                    return true;


                return false;

            }

            public int GetHashCode(OfferScroll.OfferModel offer) {
                
                if (System.Object.ReferenceEquals(offer, null)) return 0;

                return offer.Name == null ? 0 : offer.Name.GetHashCode();

            }
        }

        /// <summary>
        /// True while some current or active offer has no name match in LookedOffers. Its
        /// subscriber in Start shows and pulses the indicator.
        /// </summary>
        private BoolReactiveProperty _notLookedOffers;
        private Tween _indicatorPulse;

        /// <summary>
        /// Set by CheckOffers from the auto and timed checks. Its subscriber shows or hides the
        /// offer button.
        /// </summary>
        public BoolReactiveProperty HasOffers;
        public GameObject OfferButtonObject;
        public GameObject OfferIndicatorObject;
        public Sprite BoxWithoutCheckSprite;
        public Sprite BoxWithCheckSprite;



        /// <summary>
        /// Network UTC time of the first launch, kept in saved state. All offer delays given in
        /// seconds are measured from it.
        /// </summary>
        [HideInInspector]
        public DateTime FirstTimeLaunch;
        /// <summary>
        /// Date-limited offers now showing. TimedOffersCheck prunes and refills this list.
        /// </summary>
        [HideInInspector]
        public List<Offer> CurrentOffers;
        /// <summary>
        /// Every bought offer. An add here triggers CheckChain through the subscription made in
        /// CheckOffers.
        /// </summary>
        [HideInInspector]
        public ReactiveCollection<Offer> BuyedOffers;
        /// <summary>
        /// Offers the player has looked at, compared by name to decide whether the indicator shows.
        /// </summary>
        [HideInInspector]
        public List<Offer> LookedOffers;
        /// <summary>
        /// Running auto offers. A list from AutoOfferLists starts a new one only when none of its
        /// offers is in here.
        /// </summary>
        [HideInInspector]
        public List<Offer> ActiveOffers;
        [HideInInspector]
        public List<IndividualOffersCollection> AutoOfferLists;
        [HideInInspector]
        public List<Offer> ExpiredOffers;

        public PanelOfferBuy OfferPanel;

        public static OfferChecker Instance;


        /// <summary>
        /// Position in PresentedOffers. Its subscriber in Start updates the scroll buttons, the
        /// selection and the box highlight, then calls CheckOffers and scrolls.
        /// </summary>
        public IntReactiveProperty OfferIndex;
        public ReactiveProperty<Offer> SelectedOffer;
        /// <summary>
        /// ActiveOffers followed by CurrentOffers, rebuilt as a new collection on every
        /// CheckOffers.
        /// </summary>
        public ReactiveCollection<Offer> PresentedOffers;
        private CompositeDisposable _disposables = new CompositeDisposable();
        /// <summary>
        /// Only one BuyedOffers add handler is kept: CheckOffers disposes the old one before
        /// subscribing again.
        /// </summary>
        private IDisposable _buyedOffersSubscription;

        /// <summary>
        /// Returns whether date-limited offers are available. It first prunes CurrentOffers, then
        /// adds the qualifying entries from CommonDateOffers.
        /// </summary>
        private bool TimedOffersCheck () {

            Offer[] commonDateOffers = ParseObjects.instance.Offers.CommonDateOffers;
            bool hasOffers = false;



            // Walks backwards so RemoveAt does not shift entries not yet visited. An offer leaves
            // when its time window is closed, when Balance.noAds is set and the offer is flagged
            // IsNoAds, or when it is one-time and already in BuyedOffers by name.
            for (int i = CurrentOffers.Count - 1; i > -1 ;i--) {
                TimedOffer timeOff;
                if (!CastHelper.Cast<TimedOffer>(CurrentOffers[i], out timeOff)) continue;
                if (!CheckTime(timeOff)) { 
                    CurrentOffers.RemoveAt(i);
                    continue;
                }
                if (Balance.noAds && timeOff.IsNoAds) {
                    CurrentOffers.RemoveAt(i);
                    continue;
                }
                if (timeOff.OneBuy ) { 
                    var got = from q in BuyedOffers select q;
                    got = got.Where(q => q.Name == timeOff.Name);
                    if (got.Any()) { 
                        CurrentOffers.RemoveAt(i);
                        continue;
                    }
                }
            }
            if (CurrentOffers.Count > 0) hasOffers = true;
            // A candidate is skipped if it is a real-money product whose store entry isn't
            // initialised, is not a TimedOffer, is a no-ads offer while noAds is set, is a bought
            // one-time offer, or is a one-view offer already expired.
            foreach (var offer in commonDateOffers) { 
                if (offer.Currency == Currency.REAL)
                    if (!MyIAP.instance.GetProductIsInit(offer.Name))
                        continue;
                TimedOffer timeOff;
                if (!CastHelper.Cast<TimedOffer>(offer, out timeOff)) continue;

                if (Balance.noAds && timeOff.IsNoAds) continue;
                if (timeOff.OneBuy ) { 
                    var got = from q in BuyedOffers select q;
                    got = got.Where(q => q.Name == timeOff.Name);
                    if (got.Any()) continue;
                }

                if (timeOff.OneVision) {
                    var got = from q in ExpiredOffers select q;
                    got = got.Where(q => q.Name == timeOff.Name);
                    if (got.Any()) continue;
                }

                if (CheckTime(timeOff)) { 
                    // CurrentStartTime is reset to now on every pass with an open window, before
                    // the duplicate check below.
                    timeOff.TimeParams.CurrentStartTime = MyNetworkTime.Instance.GetTimeUTC();
                    // An offer already in CurrentOffers by name is not added again.
                    if (CurrentOffers.Contains(timeOff, new OfferChecker.OfferComparer()) ) {
                        var got = from q in CurrentOffers select q;
                        got = got.Where(q => q.Name == timeOff.Name);
                        if (got.Any()) continue;
                    }
                    // A chained offer is added only once the offer named by ChainParams.ChainName
                    // has been bought. CheckChain delays it after that purchase.
                    if (timeOff.ChainParams == null) { 
                        CurrentOffers.Add(timeOff);
                        hasOffers = true;
                    } else {
                        var got = from q in BuyedOffers select q;
                        got = got.Where(q => q.Name == timeOff.ChainParams.ChainName);
                        if (got.Any()) {
                            if (CheckTime(timeOff)) {
                                hasOffers = true;
                                CurrentOffers.Add(timeOff);
                            }
                        }
                    }
                }
            }
            
            return hasOffers;

        }

        /// <summary>
        /// Closes a bought offer's window. A timed offer gets zero Duration, so CheckTime fails
        /// once now passes StartTime plus AfterStart, unless noTime is set. An auto offer's start
        /// moves to DateTime.MinValue, so it drops out of ActiveOffers on the next AutoOfferCheck.
        /// Adding to BuyedOffers only when the name is new fires the add handler that runs
        /// CheckChain.
        /// </summary>
        public void CheckBuyOffer(Offer buyedOffer) {

            TimedOffer timeOffer;
            if (CastHelper.Cast<TimedOffer>(buyedOffer, out timeOffer))
                timeOffer.TimeParams.Duration = 0;
            else {
                AutoOffer aOffer;
                if (CastHelper.Cast<AutoOffer>(buyedOffer, out aOffer)) {
                    aOffer.TimeParams.CurrentStartTime = DateTime.MinValue;
                }
            }
            if (!BuyedOffers.Contains(buyedOffer, new OfferComparer() ))
                BuyedOffers.Add(buyedOffer);
                        
        }

        /// <summary>
        /// Tells whether an offer's time window contains the current network time. A timed offer
        /// passes if noTime is set. It also passes on its first check when StartTime is unset,
        /// which pins StartTime to FirstTimeLaunch. Otherwise now must be at least both
        /// FirstTimeLaunch plus AfterStart and StartTime, and at most StartTime plus AfterStart
        /// plus Duration. Example: StartTime at launch, AfterStart 3600 and Duration 7200 show the
        /// offer from one to three hours after launch.
        /// </summary>
        private bool CheckTime(Offer offer) {
            TimedOffer timeOffer;
            AutoOffer aOffer;
            DateTime now = MyNetworkTime.Instance.GetTimeUTC();


            if (CastHelper.Cast<TimedOffer>(offer, out timeOffer)) {
                if (offer.Currency == Currency.REAL)
                    if (!MyIAP.instance.GetProductIsInit(offer.Name))
                        return false;
                if (timeOffer.TimeParams.noTime) return true;
                // An unset start with a Duration of exactly 1000000000 marks the offer as having
                // no time limit for later checks.
                if (timeOffer.TimeParams.StartTime == DateTime.MinValue &&
                    timeOffer.TimeParams.Duration == 1000000000f) timeOffer.TimeParams.noTime = true;
                if (timeOffer.TimeParams.StartTime == DateTime.MinValue) {
                    timeOffer.TimeParams.StartTime = FirstTimeLaunch;
                    return true;
                }
                if (now < FirstTimeLaunch.AddSeconds(timeOffer.TimeParams.AfterStart) ) return false;
                if (now < timeOffer.TimeParams.StartTime ) return false;
                if (now >  timeOffer.TimeParams.StartTime.AddSeconds(timeOffer.TimeParams.AfterStart + timeOffer.TimeParams.Duration)) return false;
                return true;
            } else {
                
                // Anything that is not a TimedOffer is read as an AutoOffer. Its window is open
                // strictly between CurrentStartTime and Duration seconds later.
                CastHelper.Cast<AutoOffer>(offer, out aOffer);
                if (now > aOffer.TimeParams.CurrentStartTime && now < aOffer.TimeParams.CurrentStartTime.AddSeconds(aOffer.TimeParams.Duration)) {
                    return true;
                }
                return false;
            }



        }

        /// <summary>
        /// Expires old auto offers, starts at most one new offer per list, and returns whether any
        /// auto offer is running. Nothing happens until Offers.AfterStart seconds have passed since
        /// first launch.
        /// </summary>
        private bool AutoOfferCheck() {

            if (MyNetworkTime.Instance.GetTimeUTC() < FirstTimeLaunch.AddSeconds(ParseObjects.instance.Offers.AfterStart))
                return false;
            
            // Expired active offers are collected first, so their lists can be given a downtime
            // below.
            var oldActiveOffers = ActiveOffers.Where(q => !CheckTime(q)).ToList();
            foreach (var oa in oldActiveOffers) {
                oa.ActiveNow = false;
                ActiveOffers.Remove(oa);
            }


            foreach (var aoList in AutoOfferLists){
                Offer[] listOffers = aoList.IndividualAutoOffers;

                // A list with an offer still running gets no new one.
                if (  listOffers.Intersect(ActiveOffers.ToList(), new OfferComparer()).Any()) continue;

                // A list whose offer has just expired waits a random DownTimeMin to DownTimeMax
                // seconds before it rolls again. NextStart is kept in saved state.
                if (listOffers.Intersect(oldActiveOffers, new OfferComparer()).Any()) { 
                    float downtime = UnityEngine.Random.Range(aoList.DownTimeMin, aoList.DownTimeMax);
                    aoList.NextStart = MyNetworkTime.Instance.GetTimeUTC().AddSeconds(downtime);
                }

                if (aoList.NextStart - MyNetworkTime.Instance.GetTimeUTC() > TimeSpan.Zero)
                    continue;


                
                // weightTotals holds running weight totals for the eligible offers in eligibleOffers.
                // Example: weights 2, 3 and 5 give 2, 5 and 10. A roll of 6.3 passes 2 and 5 and
                // stops at index 2. The roll cannot exceed the last total, so the index stays in
                // range.
                float totalWeight = 0;
                List<float> weightTotals = new List<float>();
                IEnumerable<Offer> candidates = listOffers.Except(ActiveOffers);
                List<Offer> eligibleOffers = new List<Offer>();
                foreach (Offer offer in candidates) {
                    // To be eligible, a real-money offer needs an initialised store product, a
                    // one-view offer must not be expired, and a one-time offer must not be bought.
                    if (offer.Currency == Currency.REAL)
                        if (!MyIAP.instance.GetProductIsInit(offer.Name))
                            continue;

                    if (offer.OneVision)
                        if (ExpiredOffers.Contains(offer, new OfferChecker.OfferComparer()))
                            continue;

                    float runningTotal = totalWeight + offer.Weight;
                    if (offer.OneBuy) {
                        if (!BuyedOffers.Contains(offer, new OfferComparer())) {
                            eligibleOffers.Add(offer);
                            weightTotals.Add(runningTotal);
                            totalWeight = runningTotal;
                        }
                    } else {
                        eligibleOffers.Add(offer);
                        weightTotals.Add(runningTotal);
                        totalWeight = runningTotal;
                    }
                }

                float roll = UnityEngine.Random.Range(0, totalWeight);    
                if (weightTotals.Count < 1) continue;
                int indexOffer = 0;
                while (roll > weightTotals[indexOffer]) {
                    indexOffer++;
                }

               AutoOffer autoOff;
               CastHelper.Cast<AutoOffer>(eligibleOffers[indexOffer], out autoOff);
               // The chosen offer is marked active, with its window starting now.
               autoOff.ActiveNow = true;
               autoOff.TimeParams.CurrentStartTime = MyNetworkTime.Instance.GetTimeUTC();
               eligibleOffers[indexOffer] = autoOff;
               ActiveOffers.Add(eligibleOffers[indexOffer]);
            }
            if (ActiveOffers.Any()) return true;
            return false;
        }

        /// <summary>
        /// Copies the saved lists into fresh working lists. It then merges the configured
        /// auto-offer lists in by Name: a known list takes the new downtime range and offers but
        /// keeps its saved NextStart, and an unknown list is added. FirstLaunch is set to network
        /// time only when the saved value is unset and network time is known.
        /// </summary>
        private void LoadOffers() {
            CurrentUserOffers currentOffers = ParseObjects.instance.CurrentUserOffers;
            BuyedOffers = new ReactiveCollection<Offer>(currentOffers.BuyedOffers);
            LookedOffers = new List<Offer>(currentOffers.LookedOffers);
            ActiveOffers = new List<Offer>(currentOffers.ActiveAutoOffers);
            AutoOfferLists = new List<IndividualOffersCollection>(currentOffers.AutoOfferLists);

            var newAutoOfferList = new List<IndividualOffersCollection>(ParseObjects.instance.Offers.AutoOfferLists);
            foreach(var newList in newAutoOfferList) {
                var oldList = AutoOfferLists.Find(x => x.Name == newList.Name);
                if (oldList != null) {
                    oldList.DownTimeMax = newList.DownTimeMax;
                    oldList.DownTimeMin = newList.DownTimeMin;
                    oldList.IndividualAutoOffers = newList.IndividualAutoOffers;
                } else {
                    AutoOfferLists.Add(newList);
                }
            }

            ExpiredOffers = new List<Offer>(currentOffers.ExpiredOffers);
            CurrentOffers = new List<Offer>(currentOffers.CurrentOffers);
            // Without network time the first launch stays unset, for a later start that has it.
            if (currentOffers.FirstLaunch == DateTime.MinValue && MyNetworkTime.Instance.isNetworkTime)
                currentOffers.FirstLaunch = MyNetworkTime.Instance.GetTimeUTC();

            FirstTimeLaunch = currentOffers.FirstLaunch;
        }

        /// <summary>
        /// Refills ad-watch counts for ADS offers with a positive Period. Once now passes
        /// ResetTime, CurrentCount returns to Count and the next reset is Period seconds away.
        /// Example: Period 3600 and Count 5 give five watches per hour.
        /// </summary>
        private void SetAds(Offer offer, DateTime now) {
            if (offer.Currency == Currency.ADS) 
                if (offer.AdsProperty.Period > float.Epsilon ) 
                    if (now > offer.AdsProperty.ResetTime ) {
                        offer.AdsProperty.SetTime = now;
                        offer.AdsProperty.ResetTime = now.AddSeconds(offer.AdsProperty.Period );
                        offer.AdsProperty.CurrentCount = offer.AdsProperty.Count;
                    }
        }
        /// <summary>
        /// When an offer's chain predecessor is in BuyedOffers, raises its AfterStart so CheckTime
        /// keeps it hidden for a random TimeMin to TimeMax pause from now. Example: a launch 10000
        /// s ago and a 600 s pause give an AfterStart of at least 10600, which is 600 s from now.
        /// Max keeps a configured delay that is already later.
        /// </summary>
        private void CheckChain(DateTime now) {
            Offer[] commonDateOffers = ParseObjects.instance.Offers.CommonDateOffers;

            foreach (var offer in commonDateOffers) {
                TimedOffer timeOff;
                if (!CastHelper.Cast<TimedOffer>(offer, out timeOff)) continue;
                if (timeOff.ChainParams == null) continue;
                string nameToFind = timeOff.ChainParams.ChainName;
                var got = from q in BuyedOffers select q;
                got = got.Where(q => q.Name == nameToFind);
                if (got.Any()) { 
                    float pause = UnityEngine.Random.Range(timeOff.ChainParams.TimeMin, timeOff.ChainParams.TimeMax);
                    float timeSincePast = (float)(now - FirstTimeLaunch).TotalSeconds;
                    timeOff.TimeParams.AfterStart = UnityEngine.Mathf.Max(timeOff.TimeParams.AfterStart, pause + timeSincePast);
                }
            }
        }

        /// <summary>
        /// Runs only when network time is available, since every window is compared against it.
        /// </summary>
        public void CheckOffers() {
            if (!MyNetworkTime.Instance.isNetworkTime)
                return;
            // The non-short-circuit | makes both checks run every time, because both change the
            // offer lists.
            HasOffers.Value = AutoOfferCheck() | TimedOffersCheck();

            DateTime now = MyNetworkTime.Instance.GetTimeUTC();

            var notLooked = CurrentOffers.Union(ActiveOffers).Except(LookedOffers, new OfferComparer() );
            if ( notLooked.Any()) _notLookedOffers.Value = true;
            else              _notLookedOffers.Value = false;

            foreach (var offer in ActiveOffers)
                SetAds(offer, now);

            foreach (var offer in CurrentOffers)
                SetAds(offer, now);

            if (_buyedOffersSubscription != null)
                _buyedOffersSubscription.Dispose();
            // The handler captures this call's now for CheckChain.
            _buyedOffersSubscription = BuyedOffers.ObserveAdd().Subscribe(x => { 
                CheckChain(now);
            });

            // If any previously presented offer is gone, the selection moves back to the first
            // entry. The index's subscriber is told even when it already holds 0, so it switches the
            // scroll buttons for the new list, and it calls CheckOffers again.
            var oldPresented = PresentedOffers;
            PresentedOffers = ActiveOffers.Union(CurrentOffers).ToReactiveCollection();
            var removed = oldPresented.Except(PresentedOffers, new OfferComparer() );
            if (removed.Any()) {
                OfferIndex.SetValueAndForceNotify(0);
                if (PresentedOffers.Count > 0)
                    SelectedOffer.Value = PresentedOffers[OfferIndex.Value];
            }
            OfferPanel.UpdateOfferScroll();
        }

        /// <summary>
        /// Instance is set in Awake, so other components can reach it in their Start.
        /// </summary>
        void Awake() {
            Instance = this;
        }

        void OfferButtonShow(bool show) {
            OfferButtonObject.SetActive(show);
        }

        void Start() {

            // Both flags are created before LoadOffers and CheckOffers, which write them.
            _notLookedOffers = new BoolReactiveProperty(false);
            _notLookedOffers.Subscribe( x => { 
                OfferIndicatorObject.SetActive(x);
                if (x) { 
                    var indicatorTransform = OfferIndicatorObject.GetComponent<Transform>();
                    // The pulse of an earlier show is stopped, so only one runs.
                    _indicatorPulse.Kill();
                    indicatorTransform.localScale = Vector3.one;
                    // Pulses the indicator between full and 0.8 scale forever. It runs on unscaled
                    // time, so it keeps moving while the game is paused.
                    _indicatorPulse = indicatorTransform.DOScale(new Vector3(0.8f, 0.8f, -1)  , 0.35f)
                            .SetLoops(-1, LoopType.Yoyo)
                            .SetUpdate(true)
                            .SetEase(Ease.InOutBounce);
                }
            });

            HasOffers = new BoolReactiveProperty();
            HasOffers.Subscribe(x => { OfferButtonShow(x); });


            LoadOffers();

            SelectedOffer = new ReactiveProperty<Offer>();
            SelectedOffer.Subscribe(x => { 
                OfferPanel.UpdateSelectOffer();
            });

            // OfferIndex may already be assigned through the Inspector.
            if (OfferIndex == null) {
                OfferIndex = new IntReactiveProperty();
			}


            // Created empty before subscribing, because the subscription fires at once with the
            // current index and the empty check then returns.
            PresentedOffers = new ReactiveCollection<Offer>();
            OfferIndex.Subscribe(x => {
                if (PresentedOffers.Count < 1) return;
                OfferPanel.ScrollNextButtonSwitch(true);
                OfferPanel.ScrollPrevButtonSwitch(true);
                // Next is hidden on the last entry and Prev on the first. Both show otherwise.
                if (x == PresentedOffers.Count - 1)
                    OfferPanel.ScrollNextButtonSwitch(false);
                if (x == 0)
                    OfferPanel.ScrollPrevButtonSwitch(false);
                SelectedOffer.Value = PresentedOffers[x];
                foreach (var box in OfferPanel.OffersScroll.OfferBoxesList) {
                    box.Selected.Value = false;
                }
                // Boxes are matched by their Index. The chosen box is marked selected and looked.
                OfferBox selBox = OfferPanel.OffersScroll.OfferBoxesList.Find(y => y.Index == x);
                if (selBox != null) {
                    selBox.Selected.Value = true;
                    selBox.Looked.Value = true;
                }
                CheckOffers();
                OfferPanel.OffersScroll.ScrollTo(x, 1f);
                ClickSound.instance.PlayClick1();
            });
            

            CheckOffers();

            

            // Rechecks every five seconds on unscaled main-thread time, so expiries are picked up
            // while paused. The subscription is disposed on quit.
            Observable.Interval(TimeSpan.FromSeconds(5), Scheduler.MainThreadIgnoreTimeScale )
                    .Subscribe(x => { CheckOffers(); })
                    .AddTo(_disposables);
            
        }


        /// <summary>
        /// Builds a new CurrentUserOffers from array copies of every list plus FirstTimeLaunch, and
        /// stores it in ParseObjects. The arrays are new but hold the same offer objects.
        /// </summary>
        public void SaveAllOffers() {
            CurrentUserOffers savedOffers = new CurrentUserOffers();

            List<Offer> offers = new List<Offer> (BuyedOffers.Count);
            for (int j = 0; j < BuyedOffers.Count; j++) { 
                offers.Add(BuyedOffers[j]);
            }


            savedOffers.BuyedOffers = offers.ToArray();
            offers = new List<Offer> (LookedOffers.Count);
            for (int j = 0; j < LookedOffers.Count; j++) { 
                offers.Add(LookedOffers[j]);
            }

            savedOffers.LookedOffers = offers.ToArray();

            offers = new List<Offer> (ActiveOffers.Count);
            for (int j = 0; j < ActiveOffers.Count; j++) { 
                offers.Add(ActiveOffers[j]);
            }
            
            savedOffers.ActiveAutoOffers = offers.ToArray();

            offers = new List<Offer> (ExpiredOffers.Count);
            for (int j = 0; j < ExpiredOffers.Count; j++) { 
                offers.Add(ExpiredOffers[j]);
            }
            
            savedOffers.ExpiredOffers = offers.ToArray();

            offers = new List<Offer> (CurrentOffers.Count);
            for (int j = 0; j < CurrentOffers.Count; j++) { 
                offers.Add(CurrentOffers[j]);
            }
            
            savedOffers.CurrentOffers = offers.ToArray();



            List<IndividualOffersCollection> offerLists = new List<IndividualOffersCollection>(AutoOfferLists.Count);
            for (int j = 0; j < AutoOfferLists.Count; j++) {
                offerLists.Add(AutoOfferLists[j]);
            }

            savedOffers.AutoOfferLists = offerLists.ToArray();
            
            
            
            savedOffers.FirstLaunch = FirstTimeLaunch;


            ParseObjects.instance.CurrentUserOffers = savedOffers;
        }

        void OnApplicationQuit() {
            _disposables.Clear();
        }

    }
}
