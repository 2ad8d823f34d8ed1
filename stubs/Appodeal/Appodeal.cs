// Stand-in for the Appodeal ads SDK (AppodealAds.Unity.Api, AppodealAds.Unity.Common): an ads
// stand-in that shows nothing. Once initialized, its ad types count as loaded. A shown ad is told to
// the game's listener on the next frames, as an SDK's calls come after show returns: shown, then
// closed (a rewarded video is finished first). As on a device, the ad covers the app, which loses
// focus while it shows and gets it back when it closes. Every step is logged.
using System;
using System.Collections.Generic;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClicked();
        void onInterstitialClosed();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoClosed(bool finished);
        void onRewardedVideoFinished(int amount, string name);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int REWARDED_VIDEO = 2;

        static int initialized;
        static IInterstitialAdListener interstitialListener;
        static IRewardedVideoAdListener rewardedListener;

        static void Log(string text) => Debug.Log("Ads stand-in: " + text);

        public static void setTesting(bool test) => Log("testing " + test);
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) => interstitialListener = listener;
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) => rewardedListener = listener;
        public static void disableNetwork(string network) => Log("network " + network + " disabled");

        /// <summary>Starts the ad types given; they report loaded on the next frame.</summary>
        public static void initialize(string appKey, int adTypes)
        {
            initialized |= adTypes;
            Log("initialized for " + Names(adTypes));
            if ((adTypes & INTERSTITIAL) != 0) AdPlayer.Later(() => interstitialListener?.onInterstitialLoaded(false));
            if ((adTypes & REWARDED_VIDEO) != 0) AdPlayer.Later(() => rewardedListener?.onRewardedVideoLoaded());
        }

        public static bool isLoaded(int adTypes) => adTypes != 0 && (initialized & adTypes) == adTypes;

        /// <summary>Shows a loaded ad: true, and the listener hears of it on the next frames.</summary>
        public static bool show(int adTypes)
        {
            if (!isLoaded(adTypes)) { Log(Names(adTypes) + " not loaded"); return false; }
            Log("showing " + Names(adTypes));
            AdPlayer.Later(() => EngineHost.SendToAll("OnApplicationFocus", false));
            if ((adTypes & REWARDED_VIDEO) != 0)
            {
                AdPlayer.Later(() => { Log("rewarded video shown"); rewardedListener?.onRewardedVideoShown(); });
                AdPlayer.Later(() =>
                {
                    Log("rewarded video finished and closed");
                    rewardedListener?.onRewardedVideoFinished(1, "reward");
                    rewardedListener?.onRewardedVideoClosed(true);
                });
            }
            else
            {
                AdPlayer.Later(() => { Log("interstitial shown"); interstitialListener?.onInterstitialShown(); });
                AdPlayer.Later(() => { Log("interstitial closed"); interstitialListener?.onInterstitialClosed(); });
            }
            AdPlayer.Later(() => EngineHost.SendToAll("OnApplicationFocus", true));
            return true;
        }

        static string Names(int adTypes) =>
            adTypes == (INTERSTITIAL | REWARDED_VIDEO) ? "interstitial and rewarded video"
            : adTypes == INTERSTITIAL ? "interstitial" : adTypes == REWARDED_VIDEO ? "rewarded video" : "ad type " + adTypes;
    }

    /// <summary>The hidden object that tells the listeners, one step a frame, in order.</summary>
    sealed class AdPlayer : MonoBehaviour
    {
        static AdPlayer current;
        readonly Queue<Action> steps = new Queue<Action>();

        internal static void Later(Action step)
        {
            if (!current)
            {
                var go = new GameObject("[Appodeal]");
                DontDestroyOnLoad(go);
                current = go.AddComponent<AdPlayer>();
            }
            current.steps.Enqueue(step);
        }

        void Update()
        {
            if (steps.Count > 0) steps.Dequeue()();
        }
    }
}
