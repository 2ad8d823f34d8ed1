/*
 * Holds one shared banner object that callers keep for callbacks, and drives the load, show, click
 * and close cycle through it. Load starts a download and fills that object in the callback. Show
 * reports failure and starts a load when nothing is ready; otherwise it requests a show and opens
 * the canvas on success. A click ends by hiding the canvas, a close ends by starting a fresh load,
 * and each outcome logs an analytics event.
 */
using UnityEngine;

namespace PelteTra.Unity.Api {
	public static class QuariToBannerCache {
		/// <summary>
		/// Every entry point returns this same instance, so callers chain callbacks on one object
		/// across reloads.
		/// </summary>
		static BannerObject loadingAds = new BannerObject (null);
		
		public static bool HasCache() {
			return loadingAds.isInit;
		}
		
		public static BannerObject Load() {
			QuariToBannerDownloader.Load (LoadCallback);
			
			return loadingAds;
		}
		
		private static void LoadCallback(BannerObject result) {
			if (!result.isInit) {
				loadingAds.Set (null);

				MyAppMetrica.LogEvent ("QuariTo", "Ads", "Not Load", EnumAppMetricaType.Always);
				loadingAds.Loaded (false);
				return;
			}
			MyAppMetrica.LogEvent ("QuariTo", "Ads", "Is Load", EnumAppMetricaType.Always);
			loadingAds.Set (result);
			loadingAds.Loaded (true);
		}
		
		public static BannerObject Show() {
			if (!loadingAds.isInit) {
				DoOnMainThread.AddAction (() => loadingAds.Show(false));
				Load ();
				return loadingAds;
			}
			
			QuariToBannerShow.Show (loadingAds, ShowCallback);
			
			return loadingAds;
		}
		
		private static void ShowCallback(QuariToBannerShowRequestData result) {			
			if (!result.success) {
				MyAppMetrica.LogEvent ("QuariTo", "Ads", "Not Show", EnumAppMetricaType.Always);
				loadingAds.Show(false);
				return;
			}
			
			MyAppMetrica.LogEvent ("QuariTo", "Ads", "Is Show", EnumAppMetricaType.Always);
			loadingAds.token = result.token;
			loadingAds.Show(true);
			QuariToCanvas.instance.Show (loadingAds);
		}
		
		public static void Click(QuariToBannerClickInfo clickInfo) {
			QuariToBannerClick.ClickBanner (loadingAds, clickInfo, ClickCallback);
		}
		
		private static void ClickCallback(QuariToBannerClickRequestData result) {
			if (!result.success) {
				MyAppMetrica.LogEvent ("QuariTo", "Ads", "Not Click", EnumAppMetricaType.Always);
			} else {
				MyAppMetrica.LogEvent ("QuariTo", "Ads", "Is Click", EnumAppMetricaType.Always);
			}
			// Runs whether or not the click request succeeded, and then the canvas is hidden.
			loadingAds.Click();
			Hide ();
		}
		
		public static void Close() {
			loadingAds.Close ();
			Load ();
		}
		
		public static void Hide () {
			QuariToCanvas.instance.Hide ();
		}
	}
}
