/*
 * A tabbed menu whose toggleGroup, panelGroup and toggleTextGroup arrays are matched by index; a
 * toggle that is on shows its panel and label and is moved to the front. While the menu is active,
 * the game is paused through MApplication. Tab clicks also drive the tutorial, and Hide shows an
 * interstitial ad after repeated closes.
 */
using UnityEngine;
using Survival.Interface.Game.Tutorial;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Survival.Interface.Game {
	public class PanelOption : MonoBehaviour {

		public Toggle[] toggleGroup;
		public GameObject[] toggleTextGroup;
		public GameObject[] panelGroup;

		public TutorialController TutorialController;

		/// <summary>
		/// Counts normal hides since the last interstitial that showInterstitial reported as shown.
		/// </summary>
		private int hideCounter = 0;

		public void Show () {
			gameObject.SetActive (true);
		}

		public void ShowGroup (int i) {
			Show ();
			// ToogleActive only sets the toggle states; the panels follow once
			// ToogleOnValueChanged runs.
			ToogleActive (i);
			ToogleOnValueChanged ();
		}

		public void Hide () {
			// While the tutorial is enabled, the menu can't be closed this way; HideForce and
			// Close skip this check and the ad counter.
			if (MyPlayer.instance.tutorial.isEnable) {
				return;
			}

			gameObject.SetActive (false);
			hideCounter ++;
			// The counter resets only when showInterstitial returns true, so from the fifth hide
			// on, every hide tries again until an ad shows.
			if (hideCounter >= 5) {
				if(MyAppodeal.showInterstitial("Hide inventory")) {
					hideCounter = 0;
				}
			}
		}

		public void HideForce () {
			gameObject.SetActive (false);
		}

		public void Close () {
			gameObject.SetActive (false);
		}

		void OnEnable () {
			//появление меню ставит игру на паузу
			MApplication.instance.pause = true;
		}

		void OnDisable () {
			MApplication.instance.pause = false;
		}

		public void Start () {
			ToogleOnValueChanged();
			if (MyPlayer.instance.tutorial.tutorialQuest) {
				// With tutorialQuest set, the tab at index 3 starts with its EventTrigger off.
				toggleGroup[3].GetComponent<EventTrigger> ().enabled = false;
			}
		}

		public void ToogleOnValueChanged () {
			// panelGroup and toggleTextGroup must be at least as long as toggleGroup; null entries
			// are skipped.
			for (int i = 0; i < toggleGroup.Length; i++) {
				if (panelGroup[i] != null) {
					panelGroup[i].SetActive (toggleGroup[i].isOn);
				}
				if (toggleTextGroup[i] != null) {
					toggleTextGroup [i].SetActive (toggleGroup[i].isOn);
				}
				if (toggleGroup[i].isOn) {
					toggleGroup[i].transform.SetAsLastSibling ();
				}
			}
		}

		public void ToogleTaskClick () {
			// A tutorial tab click advances the tutorial once and then turns off that tab's
			// EventTrigger, so it can't advance it again.
			if (!MyPlayer.instance.tutorial.tutorialQuest) {
				TutorialController.NextStep ();
				toggleGroup[3].GetComponent<EventTrigger> ().enabled = false;
			}
		}

		public void ToogleCraftClick () {
			if (!MyPlayer.instance.tutorial.tutorialQuest) {
				TutorialController.NextStep ();
				toggleGroup[2].GetComponent<EventTrigger> ().enabled = false;
			}
		}

		public void ToogleInventoryClick () {
			if (!MyPlayer.instance.tutorial.tutorialQuest) {
				TutorialController.NextStep ();
				toggleGroup[1].GetComponent<EventTrigger> ().enabled = false;
			}
		}

		public void ToogleCraftWeaponClick () {
			if (!MyPlayer.instance.tutorial.tutorialQuest) {
				// Jumps straight to tutorial step 9 instead of advancing one step.
				TutorialController.SetStep (9);
			}
		}

		public void ToogleActive (int id) {
			for (int i=0; i < toggleGroup.Length; i++) {
				toggleGroup[i].isOn = false;
			}
			toggleGroup[id].isOn = true;
			toggleGroup[id].transform.SetAsLastSibling ();
		}

		public void SetEnable (int id) {
			for (int i = 0; i < toggleGroup.Length; i++) {
				// Only toggle id stays interactable and keeps its EventTrigger, which limits the
				// player to that one tab.
				bool status = (i == id);
				toggleGroup[i].interactable = status;

				EventTrigger eventTrigger = toggleGroup [i].GetComponent<EventTrigger> ();
				if (eventTrigger != null) {
					eventTrigger.enabled = status;
				}
			}
		}

		public void SetEnable (bool enable) {
			for (int i = 0; i < toggleGroup.Length; i++) {
				toggleGroup[i].interactable = enable;

				EventTrigger eventTrigger = toggleGroup [i].GetComponent<EventTrigger> ();
				if (eventTrigger != null) {
					eventTrigger.enabled = enable;
				}
			}
		}
	}
}
