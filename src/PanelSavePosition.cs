/*
 * A confirmation panel that opens on EventSaveBedPosition once Init has subscribed it; saving
 * copies the controlled character's current position into the player's bed position, writes the
 * game through SaveManager and hides.
 */
using UnityEngine;

public class PanelSavePosition : MonoBehaviour {
	public SaveManager save;

	public void Show () {
		gameObject.SetActive (true);
	}

	public void Hide () {
		gameObject.SetActive (false);
	}

	public void Init () {
		Events.instance.AddListener<EventSaveBedPosition> (ListenerSaveBedPosition);
	}

	public void OnDestroy () {
		Events.instance.RemoveListener<EventSaveBedPosition> (ListenerSaveBedPosition);
	}

	private void ListenerSaveBedPosition(EventSaveBedPosition arg) {
		Show ();
	}

	public void SaveClick () {
		Debug.Log (MyPlayer.instance.bedPosition);
		MyPlayer.instance.bedPosition = UserControlPerson.instance.position;
		Debug.Log (MyPlayer.instance.bedPosition);

		// The save runs after the assignment, so the new bed position goes into the saved game.
		save.SaveGame ();
		Hide ();
	}

	public void CloseClick () {
		Hide ();
	}
}
