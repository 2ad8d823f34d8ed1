/*
 * Saves the game through SaveManager in response to item and balance events and on a repeating
 * timer. Load has to be called first: it stamps lastSave with the current time and runs Init once,
 * which registers the event handlers and starts the timer coroutine. Item events pass through a
 * throttle that skips saving while the player is in a menu or within MIN_TIME of the last save,
 * whereas a balance change saves at once. Every path goes through Save, which resets lastSave, so
 * any save pushes back the next timed or throttled one.
 */
using UnityEngine;
using System.Collections;

public class AutoSave : MonoBehaviour {
	private const float MIN_TIME = 30f;
	private const float MAX_TIME = 60f;
	public SaveManager saveManager;
	/// <summary>
	/// Time of the most recent save, in getTimeSec units; both the throttle and the timer measure
	/// from it.
	/// </summary>
	long lastSave;

	bool isInit;

	#region Monobehaviour
	void Init() {
		if (isInit) return;

		isInit = true;

		Events.instance.AddListener<EventItemUpdateCount> (ActionItemUpdateCount);
		Events.instance.AddListener<EventItemUpdateDurability> (ActionItemUpdateDurability);
		Events.instance.AddListener<EventItemDelete> (ActionItemDelete);
		Events.instance.AddListener<EventItemEqip> (ActionItemEqip);
		Events.instance.AddListener<EventUpdateBalance> (ActionUpdateBalance);

		StartCoroutine (TimerSave ());
	}

	void OnDisable() {
		Events.instance.RemoveListener<EventItemUpdateCount> (ActionItemUpdateCount);
		Events.instance.RemoveListener<EventItemUpdateDurability> (ActionItemUpdateDurability);
		Events.instance.RemoveListener<EventItemDelete> (ActionItemDelete);
		Events.instance.RemoveListener<EventItemEqip> (ActionItemEqip);
		Events.instance.RemoveListener<EventUpdateBalance> (ActionUpdateBalance);
	}
	#endregion Monobehaviour

	#region ActionsEvent
	void ActionItemUpdateCount (EventItemUpdateCount arg) {
		ActionSave ();
	}
	void ActionItemUpdateDurability (EventItemUpdateDurability arg) {
		ActionSave ();
	}
	void ActionItemDelete (EventItemDelete arg) {
		ActionSave ();
	}
	void ActionItemEqip (EventItemEqip arg) {
		ActionSave ();
	}
	void ActionUpdateBalance (EventUpdateBalance arg) {
		Debug.Log ("Balance Save");
		var time = BelnoFen.Utility.MyUtils.getTimeSec();
		Save (time);
	}
	#endregion ActionsEvent

	#region Utility
	public void Load() {
		lastSave = BelnoFen.Utility.MyUtils.getTimeSec ();
		Init ();
	}
	private void Save(long time)
	{
		lastSave = time;
		saveManager.SaveGame ();
	}

	private void ActionSave() {
		if (MyPlayer.instance.inMenu)
			return;

		var time = BelnoFen.Utility.MyUtils.getTimeSec ();
		// Example: with the last save at 100, an item event at 120 is dropped (20 < 30) and one at
		// 131 saves.
		if (time - lastSave < MIN_TIME)
			return;
		
		Debug.Log ("ActionSave");
		Save (time);
	}

	IEnumerator TimerSave() {
		while (true) {
			if (!MyPlayer.instance.inMenu) {
				var time = BelnoFen.Utility.MyUtils.getTimeSec ();
				if (time - lastSave >= MAX_TIME) {
					Debug.Log ("TimerSave");
					Save (time);
				}
			}

			yield return new WaitForSeconds (MIN_TIME);
		}
	}
	#endregion Utility
}
