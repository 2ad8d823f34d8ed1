/*
 * Settings of this build: a free (ad-supported) build for the Google store, not a debug build. The
 * ad key, the store's licence key and the product id prefixes are not part of this code, so they
 * are empty: ads stay off unless the start program gives an ad key, and the store products carry
 * bare names.
 */
public static class BuildSettings
{
    public static TargetMarket Market = TargetMarket.GOOGLE;

    public static bool isFree = true;

    public static bool isDebug = false;

    public static string AppodealAppKey = string.Empty;

    public static string publicKeyGoogle = string.Empty;

    public static string bundleGoogle = string.Empty;
    public static string bundleAmazon = string.Empty;
    public static string bundleIOS = string.Empty;
}
