/*
 * Main menu and the camera move into play. Show, run on Start, enables Continue and Load only when
 * a current save slot exists and loads that save behind the menu. It also hides the game HUD and
 * sub-panels, marks the player as in a menu and puts the camera at its start pose. StartGame hides
 * the menu and tweens the camera to its end pose with DOTween. When the rotation tween completes,
 * StartGameComplete returns control to the player, shows the HUD and turns on the tutorial.
 * NewGame and Load pick a slot and then call StartGame.
 */
using DG.Tweening;
using RootMotion;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Menu
{
    public class PanelMenu : MonoBehaviour
    {
        public SaveManager saveManager;
        public Game.PanelOption panelOption;
        public PanelNewGame panelNewGame;
        public PanelLoad panelLoad;

        public GameObject btnContinue;
        public Button btnLoad, btnOtherApp; 

        public CameraController cameraCtrl;
        public GameObject cameraPivot, cameraMain;
        public GameObject panelMain;

        public Vector3 cameraStartRotation, cameraEndRotation;
        public Vector3 cameraStartPos, cameraEndPos;
        public float time;

        public Game.Tutorial.TutorialController TutorialController;

        public void Show()
        {
            gameObject.SetActive(true);

            // -1 means no slot has been chosen yet.
            if (SaveLoad.GetCurrentSlot() != -1)
            {
                btnLoad.interactable = true;
                btnContinue.SetActive(true);
                saveManager.LoadGame();
            }
            else
            {
                btnLoad.interactable = false;
                btnContinue.SetActive(false);
            }

            btnOtherApp.interactable = OtherAppManager.instance.enable;

            panelMain.SetActive(false);

            panelOption.Close();
            panelNewGame.Hide();
            panelLoad.Hide();

            saveManager.SetThirdPerson();

            MyPlayer.instance.inMenu = true;

            // The controller angles are reset along with the pivot and camera transforms, so the
            // menu always opens from the same view.
            cameraCtrl.x = 180f;
            cameraCtrl.y = 0f;
            cameraPivot.transform.localRotation = Quaternion.Euler(cameraStartRotation);
            cameraMain.transform.localPosition = cameraStartPos;
            cameraMain.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        }

        void Start()
        {
            Show();
        }

        public void StartGame()
        {
            // Set on every start, whether new or loaded.
            MyPlayer.instance.tutorial.tutorialQuest = true;

            gameObject.SetActive(false);
            
            cameraMain.transform.DOLocalMove(cameraEndPos, time, false);
            // Only the rotation tween carries the completion callback. Both tweens use the same
            // time, so they end together.
            cameraPivot.transform.DOLocalRotate(cameraEndRotation, time).OnComplete(StartGameComplete);
        }

        void StartGameComplete()
        {
            // Runs only after the rotation tween finishes, so the camera has reached its end pose
            // first.
            cameraCtrl.UpdateValue();

            MyPlayer.instance.inMenu = false;
            panelMain.SetActive(true);

            TutorialController.gameObject.SetActive(true);

            saveManager.SetPlayerCamera();
        }

        public void NewGame(int slot)
        {
            SaveLoad.SetCurrentSlot(slot);
            saveManager.NewGame();
            StartGame();
        }

        public void Load(int slot)
        {
            int currentSlot = SaveLoad.GetCurrentSlot();

            // Reloads only when switching slots, because Show already loaded the current slot's
            // save.
            if (currentSlot != slot)
            {
                SaveLoad.SetCurrentSlot(slot);
                saveManager.LoadGame();
            }
            StartGame();
        }
    }
}
