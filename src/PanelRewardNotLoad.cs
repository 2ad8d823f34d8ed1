/*
 * Shows the back overlay when an EventVideoNotLoad arrives; Start subscribes and hides it so the
 * overlay starts hidden.
 */
using UnityEngine;

public class PanelRewardNotLoad : MonoBehaviour {
	public GameObject back;

	void Start () {
		Events.instance.AddListener<EventVideoNotLoad> (VideoNotLoadListener);
		Hide ();
	}

	void OnDestroy () {
		Events.instance.RemoveListener<EventVideoNotLoad> (VideoNotLoadListener);
	}

	private void VideoNotLoadListener (EventVideoNotLoad arg) {
		Show ();
	}

	public void Show () {
		back.SetActive (true);
	}

	public void Hide () {
		back.SetActive (false);
	}
}
