using UnityEngine;
using System;

using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

/// <summary>
/// Singleton wrapper that registers itself as Appodeal's interstitial and rewarded video listener
/// and shows ads when the app regains focus.
/// </summary>
public class MyAppodeal : IInterstitialAdListener, IRewardedVideoAdListener
{
	private static MyAppodeal _instance;
	public bool isInit = false;
	public bool isShow = true;
	public string path = string.Empty;
	private string appKey = BuildSettings.AppodealAppKey;
	private const float timerDelay = 5.0f;

	private DateTime dateTime;

	public MyAppodeal()
	{
	
	}

	public static MyAppodeal instance
	{
		get 
		{
			if (_instance == null)
			{
				_instance = new MyAppodeal();
			}
			return _instance;
		}
	}

	public void Init()
	{
		// Ads are set up only for free builds with a non-empty app key; otherwise isInit stays
		// false and the show methods report success without showing anything.
		if (!BuildSettings.isFree || appKey == string.Empty) return;
		MyDebug.Log("MyAppodeal Init");
		
		Appodeal.setTesting(false);
		Appodeal.setInterstitialCallbacks(this);
		Appodeal.setRewardedVideoCallbacks(this);

		// On the Amazon market these networks are disabled, and that has to happen before
		// initialize is called.
		if (BuildSettings.Market == TargetMarket.AMAZON)
		{
			Appodeal.disableNetwork("chartboost");
			Appodeal.disableNetwork("mailru");
			Appodeal.disableNetwork("startapp");
			Appodeal.disableNetwork("inmobi");
		}
		
		Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);
		// The constructor is public, so this flag is set on the singleton rather than on this,
		// which may be a different object.
		instance.isInit = true;
	}

	public static void SetShow(bool value)
	{
		instance.isShow = value;
	}

	public static void SetPath(string path)
	{
		instance.path = path;
	}

	// ----------------- INTERSTITIAL -------------------

	/// Проверка возможности показа Interstitial
	public static bool statusInterstitial()
    {
        return Appodeal.isLoaded(Appodeal.INTERSTITIAL);
    }
	
	/// Показываем Interstitial
	public static bool showInterstitial(string path = "")
	{
		MyDebug.Log("showInterstitial");
		MyDebug.Log(instance.isInit + " " + Balance.noAds);
		// When ads are off or the SDK is not initialised, this counts as a successful show so
		// callers continue as if the ad ran.
		if (!instance.isInit || Balance.noAds) 
		{ 
			instance.isShow = true; 
			return instance.isShow; 
		}
		if (!statusInterstitial()) return false;
		
		// An empty path keeps the path set earlier, for example "After reward" from a rewarded
		// video, so that later view is still logged.
		if (path != string.Empty) SetPath(path);

		instance.isShow = Appodeal.show(Appodeal.INTERSTITIAL);
		MyDebug.Log(" instance.isShow  " + instance.isShow);
		// Coins and the view event happen only when a show succeeds with a known path, so a show
		// with no path grants nothing.
		if (instance.isShow == true && instance.path != string.Empty) 
		{
			Balance.AddCoinInterstitial();
			MyAppMetrica.LogEvent("Banner", "Interstitial", instance.path, EnumAppMetricaType.Always);
		}
		return instance.isShow;
    }
	
	/// Called when interstitial was laoded (precache flag shows if loaded by precache)
	public void onInterstitialLoaded(bool isPrecache)
	{
		MyDebug.Log("Interstitial loaded");
	}
	
	/// Called when interstitial failed to load
	public void onInterstitialFailedToLoad()
	{
		MyDebug.Log("Interstitial failed");
	}
	
	/// Called when interstitial is shown
	public void onInterstitialShown()
	{
		// isShow is set to true so that the focus loss caused by the interstitial itself does not
		// trigger another interstitial on return.
		instance.isShow = true;
		SetPath(String.Empty);

		MyDebug.Log("Interstitial opened");
	}
	
	/// Called when interstitial is clicked
	public void onInterstitialClicked()
	{
		MyDebug.Log("Interstitial clicked");
	}
	
	/// Called when interstitial was closed
	public void onInterstitialClosed()
	{
		MyDebug.Log("Interstitial closed");
	}

	// ----------------- SIMPLE VIDEO -------------------
	/// Проверка возможности показа RewardedVideo
	public static bool statusRewardedVideo()
    {
        return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }
	
	/// Показываем RewardedVideo
	public static bool showRewardedVideo(string path = "")
	{
		MyDebug.Log("showRewardedVideo");

		// Unlike interstitials, rewarded videos ignore Balance.noAds, so the player can still
		// choose to watch them.
		if (!instance.isInit) 
		{ 
			instance.isShow = true; 
			return instance.isShow; 
		}
		if (!statusRewardedVideo()) return false;

		if (path != string.Empty) SetPath(path);

		instance.isShow = Appodeal.show(Appodeal.REWARDED_VIDEO);
		if (instance.isShow == true && instance.path != string.Empty) 
		{
			MyAppMetrica.LogEvent("Banner", "Rewarded Video", instance.path, EnumAppMetricaType.Always);
		}
		return instance.isShow;
    }
	
	/// Called when rewarded video was loaded
	public void onRewardedVideoLoaded()
	{
		MyDebug.Log("Rewarded Video loaded");
	}
	
	/// Called when rewarded video failed to load
	public void onRewardedVideoFailedToLoad()
	{
		MyDebug.Log("Rewarded Video failed");
	}

	/// Called when rewarded video is shown
	public void onRewardedVideoShown()
	{
		// isShow is cleared and the path is set so that the next refocus, after the video closes,
		// shows an interstitial logged as "After reward".
		instance.isShow = false;
		SetPath("After reward");
		MyDebug.Log("Rewarded Video opened");
	}

	/// Called when rewarded video was closed. Finished flag shows if player get a reward
	public void onRewardedVideoClosed(bool finished)
	{
		MyDebug.Log("Rewarded Video closed");

	}
	
	/// Called when player get a reward for viewing rewarded video
	public void onRewardedVideoFinished(int amount, string name)
	{
		MyDebug.Log("Rewarded Video Reward: " + amount + " " + name);

	}

	// ----------------- NON SKIPPABLE VIDEO -------------------
	/// Called when non skippable video was loaded
	public void onNonSkippableVideoLoaded()
	{
		MyDebug.Log("NonSkippable Video loaded");
	}
	
	/// Called when non skippable video failed to load
	public void onNonSkippableVideoFailedToLoad()
	{
		MyDebug.Log("NonSkippable Video failed");
	}

	/// Called when non skippable video is shown
	public void onNonSkippableVideoShown()
	{
		instance.isShow = false;
		SetPath("After reward");
		MyDebug.Log("NonSkippable Video opened");
	}

	/// Called when non skippable video was closed
	public void onNonSkippableVideoClosed()
	{
		MyDebug.Log("NonSkippable Video closed");
	}

	/// Called when player get a reward for viewing non skippable vide
	public void onNonSkippableVideoFinished()
	{
		MyDebug.Log("NonSkippable Video finished");
	}

	// функция переопределения свернуть/развернуть игру
	public static void OnApplicationFocus(bool focusStatus)
	{
		if (Balance.noAds) return;
		MyDebug.Log("isShow " + instance.isShow + " OnApplicationFocus " + focusStatus + " TouchScreenKeyboard " + TouchScreenKeyboard.visible);
		if (focusStatus)
		{
			if (!instance.isShow)
			{
				if (instance.path != string.Empty)
				{
					showInterstitial(string.Empty);
				}
				else 
				{
					showInterstitial("OnApplicationFocus");
				}
			}
			else
			{
				instance.isShow = false;
			}
		}
		else
		{
			instance.dateTime = DateTime.Now;
			// An open on-screen keyboard takes focus, so isShow is set to keep the return from it
			// from showing an ad.
			instance.isShow |= TouchScreenKeyboard.visible;
		}
	}
}
