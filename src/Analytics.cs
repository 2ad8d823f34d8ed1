/*
 * The game's analytics events, each sent through MyAppMetrica as a category, an action and a
 * label. Purchases, offers, ads, spending gold on shop items, ratings and tutorial steps each have
 * their own category.
 */
using UnityEngine;

public static class Analytics
{
	/// <summary>
	/// status is the outcome of checking the store receipt: "Valid", "Invalid receipt" or "Other
	/// Exception".
	/// </summary>
	public static void PurchaseError (string status, string receipt)
	{
		Send ("Purchase", status, receipt);
	}

	public static void BuyInapp (string productName)
	{
		Send ("Inapp", "Buy", productName);
	}

	public static void BuyOffer (string offerName)
	{
		Send ("Offer", "Buy", offerName);
	}

	/// <summary>
	/// kind is how the offer was paid for: "Inapp" or "ADS".
	/// </summary>
	public static void OfferStatistic (string kind, string offerName)
	{
		Send ("Offer", kind, offerName);
	}

	public static void ShowAds (string place, string name)
	{
		Send ("Ads", place, name);
	}

	/// <summary>
	/// Gold spent on a shop item, with the place in the game where it was bought.
	/// </summary>
	public static void ResourceEvent (ShopTemplate template, string place)
	{
		Send ("Resource", place, template.name + " " + template.cost);
	}

	/// <summary>
	/// count is zero-based, so 0 reports one star.
	/// </summary>
	public static void RateUs (int count)
	{
		Send ("RateUs", "Stars", (count + 1).ToString ());
	}

	public static void StartTutorialStep (int step)
	{
		Send ("Tutorial", "Step", step.ToString ());
	}

	static void Send (string category, string action, string label)
	{
		MyAppMetrica.LogEvent (category, action, label, EnumAppMetricaType.Always);
	}
}
