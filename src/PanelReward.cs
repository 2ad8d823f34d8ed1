/*
 * Shows a gold reward popup reading "+count" on EventRewardGold and offers a rewarded video.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelReward : MonoBehaviour {
	public Text textCount;
	public GameObject panel;

	void Start () {
		Events.instance.AddListener<EventRewardGold> (RewardGoldListener);
	}

	void OnDestroy () {
		Events.instance.RemoveListener<EventRewardGold> (RewardGoldListener);
	}

	private void RewardGoldListener (EventRewardGold arg) {
		textCount.text = "+" + arg.count;
		panel.SetActive (true);
	}

	public void BtnYesClick () {
		int count = 50;

		// When showRewardedVideo returns true, a fixed 50 gold is added to Balance.golds;
		// otherwise WorldEvents.VideoNotLoad is called.
		if (MyAppodeal.showRewardedVideo ("Get more gold?")) {
			Balance.golds += count;
		} else {
			WorldEvents.VideoNotLoad ();
		}
	}

	public void BtnNoClick () {
		panel.SetActive (false);
	}
}
