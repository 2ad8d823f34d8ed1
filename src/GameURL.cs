/*
 * Returns store and community links for the build's target market, which is read from
 * BuildSettings.Market on each call. For Google builds, inApp true gives a market: link and false
 * the matching play.google.com web link; other markets ignore inApp. A page with no link for a
 * market, and any market value that no switch lists, gives an empty string, so callers must handle
 * that.
 */
using System.Xml.Serialization;

using UnityEngine;


public class GameURL
{
	public GameURL ()
	{

	}

	private static string urlMoreAppsGoogleApp = "market://search?q=pub%3AExampleStudio&c=apps";
	private static string urlMoreAppsGoogle = "https://play.google.com/store/search?q=pub%3AExampleStudio&c=apps";
	private static string urlMoreAppsAmazone = "https://www.amazon.com/s/ref=bl_sr_mobile-apps?_encoding=UTF8&field-brandtextbin=examplestudio&node=2350149011";
	private static string urlMoreAppsIOS = string.Empty;

	private static string urlOfflineGoogleApp = "market://details?id=com.example.offlinegame&referrer=utm_source%3Dgame_onlinegame";
	private static string urlOfflineGoogle = "https://play.google.com/store/apps/details?id=com.example.offlinegame&referrer=utm_source%3Dgame_onlinegame";
	private static string urlOfflineAmazone = "https://www.amazon.com/examplestudio-Offline-Game/dp/B000000001/";
	private static string urlOfflineIOS = "https://itunes.apple.com/us/app/example-offline-game/id1000000001";

	private static string urlReviewGoogleApp = "market://details?id=com.example.reviewgame";
	private static string urlReviewGoogle = "https://play.google.com/store/apps/details?id=com.example.reviewgame";
    private static string urlReviewIOS = "https://itunes.apple.com/ru/app/example-review-game/id1000000002";

	private static string urlProGoogleApp = "market://details?id=com.example.progame";
	private static string urlProGoogle = "https://play.google.com/store/apps/details?id=com.example.progame";

	/// <summary>
	/// The help and group fields hold the same addresses, so urlHelp and urlVK return equal strings
	/// for equal inApp.
	/// </summary>
	private static string urlVKHelpApp = "vk://vk.com/examplegroup";
	private static string urlVKHelp = "https://vk.com/examplegroup";

	private static string urlVKGroupApp = "vk://vk.com/examplegroup";
	private static string urlVKGroup = "https://vk.com/examplegroup";

	private static string urlFBGroupApp = "fb://fb.com/examplestudio.page";
	private static string urlFBGroup = "http://fb.com/examplestudio.page";

	/// <summary>
	/// A Google build gives the market: search link with inApp true and the web search with
	/// false; an Amazon build gets the same Amazon link whatever inApp is.
	/// </summary>
	public static string urlMoreApps(bool inApp){
		switch (BuildSettings.Market) {
			case TargetMarket.GOOGLE:
				return inApp ? urlMoreAppsGoogleApp : urlMoreAppsGoogle;
			case TargetMarket.AMAZON:
				return urlMoreAppsAmazone;
			case TargetMarket.IOS:
				return urlMoreAppsIOS;
		}
		return string.Empty;
	}

	public static string urlOffline(bool inApp){
		switch (BuildSettings.Market) {
		case TargetMarket.GOOGLE:
			return inApp ? urlOfflineGoogleApp : urlOfflineGoogle;
		case TargetMarket.AMAZON:
			return urlOfflineAmazone;
		case TargetMarket.IOS:
			return urlOfflineIOS;
		}
		return string.Empty;
	}

	/// <summary>
	/// Amazon builds have no review link and get an empty string.
	/// </summary>
	public static string urlReview(bool inApp){
		switch (BuildSettings.Market) {
		case TargetMarket.GOOGLE:
			return inApp ? urlReviewGoogleApp : urlReviewGoogle;
		case TargetMarket.AMAZON:
			return string.Empty;
		case TargetMarket.IOS:
			return urlReviewIOS;
		}
		return string.Empty;
	}

	/// <summary>
	/// Only Google builds get a link; Amazon and iOS return an empty string.
	/// </summary>
	public static string urlPro(bool inApp){
		switch (BuildSettings.Market) {
		case TargetMarket.GOOGLE:
			return inApp ? urlProGoogleApp : urlProGoogle;
		case TargetMarket.AMAZON:
			return string.Empty;
		case TargetMarket.IOS:
			return string.Empty;
		}
		return string.Empty;
	}

	public static string urlHelp(bool inApp)
	{
		return inApp ? urlVKHelpApp : urlVKHelp;
	}

	public static string urlVK(bool inApp)
	{
		return inApp ? urlVKGroupApp : urlVKGroup;
	}

	public static string urlFB(bool inApp)
	{
		return inApp ? urlFBGroupApp : urlFBGroup;
	}

}
