/*
 * Displays the banner image with a close button and reports clicks with the time since showing and
 * the pointer position. Show records the show time and draws the sprite. A realtime coroutine
 * polls Screen.orientation every 0.1 s and redraws when it changes. ShowSprite rotates images
 * whose shape does not fit the current orientation and moves the button to the matching corner.
 * Close goes through the banner cache before it hides the parent canvas.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace PelteTra.Unity.Api {

	public class QuariToCanvasBanner : MonoBehaviour {
		public QuariToCanvas parentCanvas;
		public RectTransform btnTransform;
		public Image image;

		private BannerObject _bannerObject;

		private long showTime;

		/// <summary>
		/// Inset of the button from its anchored corner; the signs used in ShowSprite push it
		/// inward.
		/// </summary>
		private float anchorOffset = 50f;


		public void Show(BannerObject banner) {
			_bannerObject = banner;
			showTime = QuariToUtils.getTime ();
			ShowSprite (banner.sprite);
			gameObject.SetActive (true);
		}

		public void Close() {
			QuariToBannerCache.Close ();
			parentCanvas.Hide ();
		}


		public void Hide() {
			gameObject.SetActive (false);
		}

		public void Click() {
			long clickTime = QuariToUtils.getTime ();
			// Time elapsed between Show and this click, in whatever unit QuariToUtils.getTime
			// returns; Input.mousePosition is in screen pixels from the bottom-left.
			long time = clickTime - showTime;

			QuariToBannerClickInfo clickInfo = new QuariToBannerClickInfo ();
			clickInfo.time = time;
			clickInfo.clickPosX = (int) (Input.mousePosition.x);
			clickInfo.clickPosY = (int) (Input.mousePosition.y);

			QuariToBannerCache.Click (clickInfo);
		}

		ScreenOrientation screenOrientationLast;
		private void OnEnable() { 
			StartCoroutine (RealTimeUpdate ());
		}
		private void OnDisable() {
			StopAllCoroutines ();
		}
		IEnumerator RealTimeUpdate() {
			while(true) {
				// ShowSprite updates screenOrientationLast, so an unchanged orientation costs only
				// this comparison.
				if (screenOrientationLast != GetScreenOrientation () && _bannerObject != null) {
					ShowSprite (_bannerObject.sprite);
				}
				yield return new WaitForSecondsRealtime (0.1f);
			}
		}

		void ShowSprite(Sprite sprite) {
			Sprite newSprite = null;

			screenOrientationLast = GetScreenOrientation ();
			gameObject.SetActive (true);

			// Square images count as vertical. A 1080x1920 image in LandscapeLeft is rotated and
			// the button goes top-left; in Portrait it is used as is and the button goes
			// top-right.
			bool vertical = sprite.textureRect.width <= sprite.textureRect.height;
			if (vertical) {
				switch (screenOrientationLast) {
				case ScreenOrientation.LandscapeLeft:
					btnTransform.anchorMin = new Vector2 (0, 1);
					btnTransform.anchorMax = new Vector2 (0, 1);
					btnTransform.anchoredPosition = new Vector2 (anchorOffset, -anchorOffset);
					newSprite = QuariToUtils.RotateSprite (sprite, true);
					break;
				case ScreenOrientation.LandscapeRight:
					btnTransform.anchorMin = new Vector2 (1, 0);
					btnTransform.anchorMax = new Vector2 (1, 0);
					btnTransform.anchoredPosition = new Vector2 (-anchorOffset, anchorOffset);
					newSprite = QuariToUtils.RotateSprite (sprite, false);
					break;
				default:
					btnTransform.anchorMin = new Vector2 (1, 1);
					btnTransform.anchorMax = new Vector2 (1, 1);
					btnTransform.anchoredPosition = new Vector2 (-anchorOffset, -anchorOffset);
					newSprite = sprite;
					break;
				}
			} else {
				// Landscape images mirror the vertical case: they are rotated in Portrait or
				// PortraitUpsideDown and shown as is in every other orientation.
				switch (screenOrientationLast) {
				case ScreenOrientation.Portrait:
					btnTransform.anchorMin = new Vector2 (0, 1);
					btnTransform.anchorMax = new Vector2 (0, 1);
					btnTransform.anchoredPosition = new Vector2 (anchorOffset, -anchorOffset);
					newSprite = QuariToUtils.RotateSprite (sprite, true);
					break;
				case ScreenOrientation.PortraitUpsideDown:
					btnTransform.anchorMin = new Vector2 (1, 0);
					btnTransform.anchorMax = new Vector2 (1, 0);
					btnTransform.anchoredPosition = new Vector2 (-anchorOffset, anchorOffset);
					newSprite = QuariToUtils.RotateSprite (sprite, false);
					break;
				default:
					btnTransform.anchorMin = new Vector2 (1, 1);
					btnTransform.anchorMax = new Vector2 (1, 1);
					btnTransform.anchoredPosition = new Vector2 (-anchorOffset, -anchorOffset);
					newSprite = sprite;
					break;
				}
			}

			image.sprite = newSprite;
		}

		ScreenOrientation GetScreenOrientation() {
			return Screen.orientation;
		}
	}
}
