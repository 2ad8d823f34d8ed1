/*
 * Runs an ad-offer timer loop. TimerEnd checks once a second until ads are on and an interstitial
 * is ready, then waits 300 s for TimerStart. TimerStart shows the panel and counts down 9 s; at
 * zero it shows the interstitial and returns to TimerEnd. A purchase that turns ads off cancels
 * every pending step and hides the panel.
 */
using UnityEngine;
using Survival;
using Survival.Interface.Menu;
using Survival.Interface;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Building;
using Survival.Interface.Game;

public class NoAdsOffer : MonoBehaviour 
{
	public GameObject panel;
	public UnityEngine.UI.Text textTimer;

	float time;

	float TIMER = 300;
	float TIMER_SHOW = 9;

	void Awake()
	{
		Events.instance.AddListener<EventBuyItemEnd>(BuyItemListener);

		// Starts the loop from Awake, and this also hides the panel at once.
		TimerEnd();
	}

	void OnDestroy()
	{
		Events.instance.RemoveListener<EventBuyItemEnd>(BuyItemListener);
	}

	void BuyItemListener(EventBuyItemEnd arg)
	{
		if (!Balance.showAds)
		{
			// All three steps are cancelled because only one of them is pending at a time and it
			// is not tracked which.
			CancelInvoke("TimerStart");
			CancelInvoke("TimerWait");
			CancelInvoke("TimerEnd");

			panel.SetActive(false);
		}
	}

	public void BtnNoAdsClick()
	{
		SceneOffer.Instance.PanelOffer.Show("noads");
	}

	void TimerStart()
	{
		panel.SetActive(true);

		time = TIMER_SHOW;
		UpdateTextTimer();

		Invoke("TimerWait", 1);
	}

	void TimerWait()
	{
		time--;
		UpdateTextTimer();
		// Example: starting at 9, the ninth tick brings time to 0 and shows the ad.
		if (time <= 0)
		{
			MyAppodeal.showInterstitial("No Ads Offer");
			TimerEnd();
		}
		else
			Invoke("TimerWait", 1);
	}

	void TimerEnd()
	{
		if (Balance.showAds && MyAppodeal.statusInterstitial())
			Invoke("TimerStart", TIMER);
		else
			Invoke("TimerEnd", 1);

		panel.SetActive(false);
	}

	private void UpdateTextTimer()
	{
		// Formats the float counter, so 9 shows as "9".
		textTimer.text = string.Format(Localization.GetText("#AdStartedIn") + " {0}", time);
	}


}
