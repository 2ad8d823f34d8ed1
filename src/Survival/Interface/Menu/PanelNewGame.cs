using UnityEngine;

using UnityEngine.UI;

namespace Survival.Interface.Menu
{
	/// <summary>
	/// Flow is slot pick, then overwrite confirmation if the slot holds a save, then difficulty,
	/// then the tutorial choice.
	/// </summary>
	public class PanelNewGame : MonoBehaviour 
	{
		public PanelMenu panelMenu;
		public GameObject panelAccept;
        public GameObject TutorialWindow, DiffWindow;

        Difficult difficult;
		/// <summary>
		/// Set by NewGame; -1 until a slot has been picked.
		/// </summary>
		int selectId = -1;

		public void Show()
		{
			gameObject.SetActive(true);
			HidePanelAccept();
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		
        public void TutorialShow()
        {
            TutorialWindow.SetActive(true);
        }

        public void TutorialHide()
        {
            TutorialWindow.SetActive(false);
        }

        public void DiffWindowShow()
        {
            DiffWindow.SetActive(true);
        }

        public void DiffWindowHide()
        {
            DiffWindow.SetActive(false);
        }

        /// <summary>
        /// The difficulty is assigned after panelMenu.NewGame, so a player state created there does
        /// not overwrite it; the game is then saved again so the file holds the choices.
        /// </summary>
        public void YesTutorial()
        {
			panelMenu.NewGame(selectId);
			MyPlayer.instance.difficult.difficult = difficult;
			panelMenu.TutorialController.ResetStep();
            MyPlayer.instance.tutorial.tutorialQuest = false;
            panelMenu.saveManager.SaveGame();
            TutorialHide();
        }

        public void NoTutorial()
        {
			panelMenu.NewGame(selectId);
			MyPlayer.instance.difficult.difficult = difficult;
			// tutorialQuest true when the tutorial is declined, false when accepted; keep that
			// pairing when editing.
			MyPlayer.instance.tutorial.tutorialQuest = true;
			panelMenu.saveManager.SaveGame();
            TutorialHide();
        }

        /// <summary>
        /// difficulty is an int because it is passed from a UI button; it is cast straight to
        /// Difficult without a range check.
        /// </summary>
        public void SetDifficultEasy(int difficulty)
		{
            difficult = (Difficult)difficulty;
            // Logs the player's current difficulty, not the one just chosen, which is only applied
            // on the tutorial choice.
            Debug.Log(MyPlayer.instance.difficult.difficult);
            DiffWindowHide(); 
            TutorialShow();
		}

		public void NewGame(int id)
		{
			selectId = id;
			// Resets the offer timer before any new game in this slot starts.
			MyGameManager.offerTime = 0;
			
			if (SaveLoad.GetSaveTimeSlot(selectId) == string.Empty)
			{
				CreateNewGame();
			}
			else
			{
				ShowPanelAccept();
			}
		}

		public void CreateNewGame()
		{
            DiffWindowShow();
		}

		public void ShowPanelAccept()
		{
			panelAccept.SetActive(true);
		}

		public void HidePanelAccept()
		{
			panelAccept.SetActive(false);
		}
	}
}
