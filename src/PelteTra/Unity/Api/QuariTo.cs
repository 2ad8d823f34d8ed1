/*
 * The banner API that the game calls. Load fetches a banner, Show opens the loaded one, and
 * LoadAndShowAds fetches a fresh banner and shows it once it has come. Each returns the one
 * banner object that the cache keeps, for chaining callbacks.
 */
using UnityEngine;

namespace PelteTra.Unity.Api {
	public static class QuariTo {
		public static BannerObject Load () {
			return QuariToBannerCache.Load ();
		}

		public static BannerObject Show () {
			return QuariToBannerCache.Show ();
		}

		/// <summary>
		/// The show runs once, when this load ends; a failed load makes the cache report a failed
		/// show and try loading again for later.
		/// </summary>
		public static BannerObject LoadAndShowAds () {
			BannerObject banner = QuariToBannerCache.Load ();
			banner.afterLoad = ShowAfterLoad;
			return banner;
		}

		static void ShowAfterLoad (bool isLoad) {
			QuariToBannerCache.Show ();
		}
	}
}
