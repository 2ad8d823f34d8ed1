/*
 * Keeps the player's gold, gems and no-ads flag in PlayerPrefs. Each key is created with zero on
 * first read, and every write is saved at once. Gold changes also raise WorldEvents.UpdateBalance,
 * and the Currency-based Get, Set and Add act only on Golds.
 */
using UnityEngine;

public class Balance
{
    public static float golds
    {
        get
        {
            if (!PlayerPrefs.HasKey(BALANCE_GOLD))
            {
                PlayerPrefs.SetFloat(BALANCE_GOLD, 0);
                PlayerPrefs.Save();
            }
            return PlayerPrefs.GetFloat(BALANCE_GOLD);
        }
        set
        {
            // The delta is the old balance minus the new one, truncated to int, so raising gold
            // from 5 to 15 passes -10. It is read before SetFloat, while golds still returns the
            // old value.
            var delta = (int)(golds - value);
            PlayerPrefs.SetFloat(BALANCE_GOLD, value);
            PlayerPrefs.Save();
            WorldEvents.UpdateBalance(delta);
        }
    }

    public static float gems
    {
        get
        {
            if (!PlayerPrefs.HasKey(BALANCE_GEMS))
            {
                PlayerPrefs.SetFloat(BALANCE_GEMS, 0);
				PlayerPrefs.Save();
            }
            return PlayerPrefs.GetFloat(BALANCE_GEMS);
        }
        set
        {
            PlayerPrefs.SetFloat(BALANCE_GEMS, value);
			PlayerPrefs.Save();
        }
    }

	public static bool noAds
	{
		get
		{
			if (!PlayerPrefs.HasKey("BalanceNoAds"))
			{
				PlayerPrefs.SetInt("BalanceNoAds", 0);
				PlayerPrefs.Save();
			}
			return PlayerPrefs.GetInt("BalanceNoAds") == 1;
		}
		set
		{
			PlayerPrefs.SetInt("BalanceNoAds", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public static bool showAds
	{
		get
		{
			// Only free builds show ads; in any other build the stored flag is ignored.
			if (!BuildSettings.isFree) return false;
			return !noAds;
		}
	}

	public static void AddCoinInterstitial()
	{
		// This goes through the golds setter, so the extra 10 is saved and reported to
		// WorldEvents.
		golds += 10;
	}

	public static float Get(Currency currency)
    {
        switch (currency)
        {
            case Currency.Golds:
                return golds;
        }
        // Any currency other than Golds reads as 0, and Set and Add ignore it in the same way.
        return 0;
    }

    public static void Set(Currency currency, float value)
    {
        switch (currency)
        {
            case Currency.Golds:
                golds = value;
                break;
        }
    }

    public static void Add(Currency currency, float value)
    {
        switch (currency)
        {
            case Currency.Golds:
                golds += value;
                break;
        }
    }

	public static void Add(ShopTemplateActionsMoney[] add_money)
	{
		// A null or empty array adds nothing. Each entry goes through Add, so only Golds entries
		// change the balance.
		if (add_money == null || add_money.Length == 0) return;
        for (var i = 0; i < add_money.Length; i++)
        {
            Balance.Add(add_money[i].currency, add_money[i].amount);
        }
	}

	const string BALANCE_GOLD = "BalanceGold";
    const string BALANCE_GEMS = "BalanceGems";

    public static string GetNameLocalization(Currency currency)
    {
        // The key is "#Currency" plus the enum name, so Currency.Golds looks up "#CurrencyGolds";
        // the description key adds "Description".
        return Localization.GetText("#Currency" + currency);
    }

    public static string GetDescriptionLocalization(Currency currency)
    {
        return Localization.GetText("#Currency" + currency + "Description");
    }
}
