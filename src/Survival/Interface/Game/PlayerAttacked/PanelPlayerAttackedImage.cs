/*
 * A hit marker that fades itself. Show resets it to transparent and activates it; Update then
 * fades alpha in over 0.5 s and out over 1.5 s, and deactivates it. The Image and RectTransform
 * are looked up on first access and then cached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.PlayerAttacked {

    public class PanelPlayerAttackedImage : MonoBehaviour {
        private static Color HIDE_COLOR = new Color (1, 1, 1, 0);
        private static Color SHOW_COLOR = new Color (1, 1, 1, 1);
        private const float TIME_SHOW = 0.5f;
        private const float TIME_HIDE = 1.5f;
        private Image _img;
        private RectTransform _rect;
        private float time;
        private bool showing = true;

        public Image img {
            get {
                if (_img == null) {
                    _img = GetComponent<Image> ();
                }
                return _img;
            }
        }

        public RectTransform rect {
            get {
                if (_rect == null) {
                    _rect = GetComponent<RectTransform> ();
                }
                return _rect;
            }
        }

        public void Show () {
            time = 0;
            showing = true;
            img.color = HIDE_COLOR;
            gameObject.SetActive (true);
        }

        public void Hide () {
            gameObject.SetActive (false);
        }

        void Update () {
            if (showing) {
                // Color.Lerp clamps its factor, so a frame where time has passed TIME_SHOW still
                // gives full opacity; at time 0.52, for example, the marker switches to fading out
                // and time restarts at 0.
                img.color = Color.Lerp (HIDE_COLOR, SHOW_COLOR, time / TIME_SHOW);
                if (time > TIME_SHOW) {
                    time = 0;
                    showing = false;
                }
            } else {
                img.color = Color.Lerp (SHOW_COLOR, HIDE_COLOR, time / TIME_HIDE);
                if (time > TIME_HIDE) {
                    // Deactivating after about 2 s in total lets PanelPlayerAttacked reuse this
                    // object.
                    Hide ();
                }
            }
            // time grows after the colour is set, so the first frame after Show uses 0 and is
            // fully transparent.
            time += Time.deltaTime;
        }
    }
}
