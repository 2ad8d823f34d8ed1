/*
 * Shows each EventSystemMsg text for three seconds and starts hidden.
 */
using UnityEngine;

public class PanelSystemMsg : MonoBehaviour {
	private const float TIME_SHOW = 3f;
	public UnityEngine.UI.Text textMsg;

	void Start () {
		Events.instance.AddListener<EventSystemMsg> (SystemMsgListener);
		Hide ();
	}

	void OnDestroy () {
		Events.instance.RemoveListener<EventSystemMsg> (SystemMsgListener);
	}

	private void SystemMsgListener (EventSystemMsg arg) {
		Show (arg.msg);
	}

	public void Show (string msg) {
		textMsg.text = msg;
		gameObject.SetActive (true);
		// Cancelling the pending Hide restarts the timer: a message at 0 s and another at 2 s keep
		// the panel up until 5 s.
		CancelInvoke ();
		Invoke ("Hide", TIME_SHOW);
	}

	public void Hide () {
		gameObject.SetActive (false);
	}
}
