/*
 * Reports a click on the shown banner to the house-ad server: the show's token, the time since the
 * show and the pointer position.
 */
using System;

namespace PelteTra.Unity.Api {
	public static class QuariToBannerClick {
		public static void ClickBanner (BannerObject banner, QuariToBannerClickInfo clickInfo, Action<QuariToBannerClickRequestData> callback) {
			string query = string.Format ("click?key={0}&token={1}&time={2}&x={3}&y={4}",
				Uri.EscapeDataString (banner.key ?? string.Empty), Uri.EscapeDataString (banner.token ?? string.Empty),
				clickInfo.time, clickInfo.clickPosX, clickInfo.clickPosY);
			QuariToBannerDownloader.Request (query, callback);
		}
	}
}
