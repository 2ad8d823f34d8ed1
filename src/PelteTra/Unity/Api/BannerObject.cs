/*
 * One house-ad banner: its key on the server, its picture, the token of its current show, and the
 * callbacks that the caller chained on it. Set copies another banner's data but not its callbacks,
 * so the object that callers keep holds their callbacks across reloads. Each On... call replaces
 * that callback and returns the banner; Loaded, Show, Click and Close run them.
 */
using System;
using UnityEngine;

namespace PelteTra.Unity.Api {
	public class BannerObject {
		/// <summary>
		/// True once the picture is there, so the banner can be shown.
		/// </summary>
		public bool isInit;
		public string key;
		public Sprite sprite;
		public string token;

		Action<bool> onLoad;
		Action<bool> onShow;
		Action onClick;
		Action onClose;

		/// <summary>
		/// Runs once, after the next load only.
		/// </summary>
		internal Action<bool> afterLoad;

		/// <summary>
		/// A banner named by the server's load answer; null gives an empty banner.
		/// </summary>
		public BannerObject (QuariToBannerLoadRequestData data) {
			if (data != null) {
				key = data.result;
			}
		}

		public void Set (BannerObject banner) {
			if (banner == null) {
				isInit = false;
				key = null;
				sprite = null;
				token = null;
				return;
			}
			isInit = banner.isInit;
			key = banner.key;
			sprite = banner.sprite;
			token = banner.token;
		}

		public BannerObject OnLoad (Action<bool> callback) {
			onLoad = callback;
			return this;
		}

		public BannerObject OnShow (Action<bool> callback) {
			onShow = callback;
			return this;
		}

		public BannerObject OnClick (Action callback) {
			onClick = callback;
			return this;
		}

		public BannerObject OnClose (Action callback) {
			onClose = callback;
			return this;
		}

		public void Loaded (bool isLoad) {
			if (onLoad != null) {
				onLoad (isLoad);
			}
			Action<bool> next = afterLoad;
			afterLoad = null;
			if (next != null) {
				next (isLoad);
			}
		}

		public void Show (bool isShow) {
			if (onShow != null) {
				onShow (isShow);
			}
		}

		public void Click () {
			if (onClick != null) {
				onClick ();
			}
		}

		public void Close () {
			if (onClose != null) {
				onClose ();
			}
		}
	}
}
