/*
 * Opens the game's community and store pages from GameURL. Each page is tried first through its
 * app link (vk://, fb://, market://), which the phone hands to the app that takes it; that app
 * comes to the front and the game loses focus. If the game still has focus a second later, no app
 * took the link, and the web address of the same page opens instead. DoOnMainThread brings that
 * check back to the main thread.
 */
using System.Threading.Tasks;
using UnityEngine;

public static class MyOpenURL
{
	const int WAIT_FOCUS_MS = 1000;

	/// <summary>
	/// The web address still to open; losing focus clears it.
	/// </summary>
	static string webUrl;

	public static void OpenUrlVKontakte ()
	{
		Open (GameURL.urlVK (true), GameURL.urlVK (false));
	}

	public static void OpenUrlFacebook ()
	{
		Open (GameURL.urlFB (true), GameURL.urlFB (false));
	}

	/// <summary>
	/// The store's review page; a market without one (an empty link) opens nothing.
	/// </summary>
	public static void OpenUrlReview ()
	{
		Open (GameURL.urlReview (true), GameURL.urlReview (false));
	}

	public static void OpenUrlMoreApps ()
	{
		Open (GameURL.urlMoreApps (true), GameURL.urlMoreApps (false));
	}

	public static void OnApplicationFocus (bool focusStatus)
	{
		if (!focusStatus) {
			webUrl = null;
		}
	}

	/// <summary>
	/// Markets whose app and web links are the same open once, with nothing to fall back to.
	/// </summary>
	static void Open (string appUrl, string url)
	{
		if (string.IsNullOrEmpty (appUrl)) {
			return;
		}

		string pending = appUrl == url ? null : url;
		webUrl = pending;
		Application.OpenURL (appUrl);

		if (pending != null) {
			Task.Delay (WAIT_FOCUS_MS).ContinueWith (t => DoOnMainThread.AddAction (() => OpenWebUrl (pending)));
		}
	}

	/// <summary>
	/// Opens the web address only if it is still the one waiting, so a later Open or a lost focus
	/// in the meantime wins.
	/// </summary>
	static void OpenWebUrl (string pending)
	{
		if (webUrl == null || !ReferenceEquals (webUrl, pending)) {
			return;
		}
		webUrl = null;
		Application.OpenURL (pending);
	}
}
