/*
 * Binds one offer tile's images to reactive properties that are set from outside. Selection swaps
 * the contour sprite, the looked flag hides the indicator, and the image path loads the offer
 * picture. Clicking the tile reports its Name to PanelOfferBuy. In Start the tile adds itself to
 * its OfferScroll's list, and it removes itself on destroy, so Scroll must be assigned before
 * Start runs.
 */
using UniRx;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using UniRx.Triggers;

namespace Survival.Interface.Game.Offer
{
    public class OfferBox : MonoBehaviour
    {
        public Image OfferImage;
        public Image ContourImage;

        public int Index;
        public Image IndicatorGameObject;
        #region Property
        [HideInInspector]
        public BoolReactiveProperty Looked;

        [HideInInspector]
        public StringReactiveProperty ImagePath;

        [HideInInspector]
        public OfferScroll Scroll;

        public BoolReactiveProperty Selected;

        [HideInInspector]
        public string Name; 
        #endregion

        ObservablePointerClickTrigger _clickTrigger;

        void Awake()
        {
            // Cached in Awake, which Unity runs before Start, because the click subscription in
            // Start needs it.
            _clickTrigger = GetComponent<ObservablePointerClickTrigger>();
        }

        void Start()
        {
            Selected.Subscribe(x =>
                                   {
                                       if (x)
                                       {
                                           ContourImage.sprite = OfferChecker.Instance.BoxWithCheckSprite;
                                       }
                                       else
                                       {
                                           ContourImage.sprite = OfferChecker.Instance.BoxWithoutCheckSprite;
                                       }
                                   });
            Looked.Subscribe(x =>
                                 {
                                     // The indicator stays visible only while the offer has not
                                     // been looked at.
                                     IndicatorGameObject.enabled = !x; 
                                 });
            ImagePath.Subscribe(x =>
                                    {
                                        // Each new ImagePath value reloads the sprite, with the
                                        // path taken relative to icon/offer/.
                                        OfferImage.sprite = MyLoad.sprite("icon/offer/" + x, false);
                                    });
            _clickTrigger.OnPointerClickAsObservable().Subscribe(x =>
                                                                     {
                                                                         // This handler does not set Selected itself; it only
                                                                         // passes Name to PanelOfferBuy.
                                                                         PanelOfferBuy.Instance.UpdateSelectedOffer(Name);
                                                                     });
            // Sets the contour for Selected's current value, as its subscription has just drawn it.
            ContourImage.sprite = Selected.Value ? OfferChecker.Instance.BoxWithCheckSprite : OfferChecker.Instance.BoxWithoutCheckSprite;
            Scroll.OfferBoxesList.Add(this);
        }

        void OnDestroy()
        {
            Scroll.OfferBoxesList.Remove(this);
        }
    }
}
