/*
 * Tells the house-ad server that a banner is about to be shown; the answer carries the token that
 * identifies this show when the banner is clicked.
 */
using System;

namespace PelteTra.Unity.Api {
	public static class QuariToBannerShow {
		public static void Show (BannerObject banner, Action<QuariToBannerShowRequestData> callback) {
			QuariToBannerDownloader.Request ("show?key=" + Uri.EscapeDataString (banner.key ?? string.Empty), callback);
		}
	}
}
