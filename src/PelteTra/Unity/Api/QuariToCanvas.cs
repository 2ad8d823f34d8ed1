/*
 * Keeps the banner or error panel above every other canvas and freezes game time while it is
 * shown. Show and Hide choose the visible child panel and toggle this object; enabling it stores
 * Time.timeScale and sets it to zero, and disabling restores it. A realtime coroutine re-runs the
 * sorting check every 0.1 s, because scaled waits would stall at zero, and moves this canvas one
 * above the highest other order at or over its own, so 5 becomes 6, and a tie at 0 makes it 1.
 */
using UnityEngine;
using System.Collections;

namespace PelteTra.Unity.Api {

	public class QuariToCanvas : MonoBehaviour {
		private static QuariToCanvas _instance;
		public QuariToCanvasBanner panelBanner;
		public QuariToCanvasException panelException; 

		/// <summary>
		/// Found once by name under the QuariTo root and then cached; the setter allows direct
		/// assignment.
		/// </summary>
		public static QuariToCanvas instance { 
			get {
				if (_instance == null) {
					GameObject root = GameObject.Find ("QuariTo");
					GameObject canvasObject = Extention.FindObject (root, "QuariToCanvas");
					_instance = canvasObject.GetComponent<QuariToCanvas> ();
				}
				return _instance; 
			} 
			set {
				_instance = value;
			}
		}

		public void Show(BannerObject banner) {
			SetCanvasSortingOrder ();
			panelBanner.Show (banner);
			panelException.Hide ();
			gameObject.SetActive (true);
		}

		public void Show(QuariToExceptionType type) {
			SetCanvasSortingOrder ();
			panelBanner.Hide ();
			panelException.Show (type);
			gameObject.SetActive (true);
		}

		public void Hide() {
			gameObject.SetActive (false);
			panelBanner.Hide ();
			panelException.Hide ();
		}

		private void OnEnable() { 
			StartCoroutine (RealTimeUpdate ());

			// This runs only on activation, so a second Show while the canvas is open never
			// overwrites the saved scale with zero.
			timeScale = Time.timeScale;
			Time.timeScale = 0;
		}
		private void OnDisable() {
			StopAllCoroutines ();

			Time.timeScale = timeScale;
		}

		float timeScale;
		IEnumerator RealTimeUpdate() {
			while(true) {
				SetCanvasSortingOrder ();
				yield return new WaitForSecondsRealtime (0.1f);
			}
		}

		void SetCanvasSortingOrder() {
			Canvas myCanvas = gameObject.GetComponent<Canvas>();
			Canvas[] otherCanvases = (Canvas[])FindObjectsOfType(typeof(Canvas));

			bool needSet = false;
			int sortingOrder = myCanvas.sortingOrder;
			foreach (Canvas other in otherCanvases) {
				if (!other.Equals(myCanvas) && other.sortingOrder >= sortingOrder)  {
					needSet = true;
					sortingOrder = other.sortingOrder;
				}
			}
			if (needSet) {
				myCanvas.sortingOrder = sortingOrder+1;
			}
		}
	}
}
