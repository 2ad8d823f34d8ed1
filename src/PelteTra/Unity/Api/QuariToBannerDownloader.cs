/*
 * Talks to the house-ad server over HTTP and fetches banners. The server's address is the setting
 * (environment variable) QUARITO_SERVER_URL; without it every request fails. A load asks the
 * server which banner to show, takes its picture from the image cache when it was saved before and
 * from the server otherwise, and calls back with the banner, whose isInit is false when any step
 * failed. Requests run off the main thread and their answers come back through DoOnMainThread, so
 * every callback runs on the main thread, a frame or more after the call.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace PelteTra.Unity.Api {
	public static class QuariToBannerDownloader {
		public const string SERVER_SETTING = "QUARITO_SERVER_URL";

		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds (10) };

		public static void Load (Action<BannerObject> callback) {
			Request<QuariToBannerLoadRequestData> ("load", result => {
				if (!result.success || string.IsNullOrEmpty (result.result)) {
					callback (new BannerObject (null));
					return;
				}
				BannerObject banner = new BannerObject (result);

				Texture2D cached = QuariToImageCache.GetCache (banner.key) != null ? QuariToImageCache.LoadCachedImage (banner.key) : null;
				if (cached != null) {
					SetImage (banner, cached);
					callback (banner);
					return;
				}

				Get ("image?key=" + Uri.EscapeDataString (banner.key), bytes => {
					Texture2D tex = new Texture2D (2, 2);
					if (bytes != null && tex.LoadImage (bytes)) {
						QuariToImageCache.SaveCachedImage (banner.key, tex);
						SetImage (banner, tex);
					}
					callback (banner);
				});
			});
		}

		static void SetImage (BannerObject banner, Texture2D tex) {
			banner.sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f));
			banner.isInit = true;
		}

		/// <summary>
		/// Asks the server and reads its JSON answer; a failed request or an unreadable answer
		/// gives an empty answer, whose success is false.
		/// </summary>
		internal static void Request<T> (string query, Action<T> callback) where T : class, new() {
			Get (query, bytes => {
				T result = null;
				if (bytes != null) {
					try {
						result = JsonUtility.FromJson<T> (Encoding.UTF8.GetString (bytes));
					} catch (Exception e) {
						Debug.LogWarning ("QuariTo: unreadable answer to " + query + ": " + e.Message);
					}
				}
				callback (result ?? new T ());
			});
		}

		static void Get (string query, Action<byte[]> callback) {
			string server = Environment.GetEnvironmentVariable (SERVER_SETTING);
			if (string.IsNullOrEmpty (server)) {
				Debug.LogWarning ("QuariTo: no server, " + SERVER_SETTING + " is not set");
				DoOnMainThread.AddAction (() => callback (null));
				return;
			}

			client.GetByteArrayAsync (server.TrimEnd ('/') + "/" + query).ContinueWith (task => {
				byte[] bytes = null;
				if (task.Status == TaskStatus.RanToCompletion) {
					bytes = task.Result;
				} else {
					Debug.LogWarning ("QuariTo: request " + query + " failed: " + task.Exception.GetBaseException ().Message);
				}
				DoOnMainThread.AddAction (() => callback (bytes));
			});
		}
	}
}
