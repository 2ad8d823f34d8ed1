/*
 * Runs a step-by-step tutorial over the game UI. SetStep records the step in
 * MyPlayer.instance.tutorial, shows localized text, and for each step toggles buttons, places the
 * Back panel and points the HandTween hand. Steps advance through NextStep. NextStep is called by
 * a click when CanSkip is set, by ListenerTutorialNextStep when an EventTutorialNextStep arrives,
 * or by ListenerTargetFind after SetToTarget has marked a world object. Any step with no case,
 * such as 21 or the 100 used by SkipTutorial, runs ShowAllObject. ShowAllObject restores the full
 * interface, marks the tutorial done and disables this object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Survival.Interface.Game.Offer;
using BelnoFen.Utility;
using System.Collections.Generic;
using Survival.Interface.Game;

namespace Survival.Interface.Game.Tutorial
{
    public class TutorialController : MonoBehaviour
    {

        /// <summary>
        /// Supplies world positions of objects by tag to SetToTarget.
        /// </summary>
        public SpawnController resources;
        /// <summary>
        /// Its position is the reference point passed to MyUtils.GetNear in SetToTarget.
        /// </summary>
        public GameObject Player;

        public RectTransform Back;
        /// <summary>
        /// Pointer moved with SetRotation and SetTweener. SetRotation also resets its sprite to the
        /// plain hand.
        /// </summary>
        public HandTween Hand;

        #region Objects
        public TargetUI targetUI;
        /// <summary>
        /// Controls hidden when the tutorial starts, then switched back on step by step, and all
        /// together in ShowAllObject.
        /// </summary>
        public GameObject PanelSliders, BtnJump, BtnRun, BtnAction, BtnSwitchCamera, BtnSettings, PanelFastInventory, panelJoystick, bntbuild,
            btnShareScreen, btnOpenOffer;
        public GameObject TextBack;

        public UnityEngine.UI.Text Description;

        public GameObject TutorialQuest;
        #endregion

        public PanelOption panelOption;

        #region MonoBehaviour

        /// <summary>
        /// The step is reset to -1 first so that the forward-only check in SetStep accepts step 0
        /// or 100. If tutorialQuest is already set, the tutorial goes straight to step 100 and so
        /// to ShowAllObject. Otherwise every control is hidden and the Back panel, hand and text
        /// are shown before step 0.
        /// </summary>
        void OnEnable()
        {
            MyPlayer.instance.tutorial.tutorialStep = -1;
            if (MyPlayer.instance.tutorial.tutorialQuest)
            {
                SetStep(100);
            }
            else
            {
                PanelSliders.SetActive(false);
                BtnJump.SetActive(false);
                BtnRun.SetActive(false);
                BtnAction.SetActive(false);
                bntbuild.SetActive(false);
                btnShareScreen.SetActive(false);
                btnOpenOffer.SetActive(false);
                BtnSwitchCamera.SetActive(false);
                BtnSettings.SetActive(false);
                PanelFastInventory.SetActive(false);
                panelJoystick.SetActive(false);
                Back.gameObject.SetActive(true);
                Hand.gameObject.SetActive(true);
                TextBack.SetActive(true);

                SetStep(0);
            }
        }


        /// <summary>
        /// Only steps 16 to 18 set CanSkip, and those steps register no event listener, so a left
        /// mouse press moves them on.
        /// </summary>
        void Update()
        {
            if (MyPlayer.instance.tutorial.CanSkip)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    NextStep();
                }
            }

        }

        #endregion

        #region Setters

        /// <summary>
        /// Puts the step back to -1 so SetStep will accept step 0 again, resets the control steps
        /// through UserControlPerson, and moves TutorialQuest to the first sibling position. It
        /// does not call SetStep itself.
        /// </summary>
        public void ResetStep()
        {
            MyPlayer.instance.tutorial.tutorialStep = -1;
            UserControlPerson.instance.ResetSteps();
            TutorialQuest.SetActive(true);
            TutorialQuest.transform.SetAsFirstSibling();
            panelOption.SetEnable(true);
        }

        /// <summary>
        /// Steps only move forward. A step equal to or below the current one returns at once, so
        /// repeated events and late calls are ignored. Example: at step 5, SetStep(5) and
        /// SetStep(3) do nothing, while SetStep(6) runs case 6.
        /// </summary>
        public void SetStep(int step)
        {
            if (MyPlayer.instance.tutorial.tutorialStep >= step)
            {
                return;

            }

            MyPlayer.instance.tutorial.tutorialStep = step;

            // Text keys are one-based: step 0 reads #TutorStep1 and step 20 reads #TutorStep21.
            Description.text = Localization.GetText("#TutorStep" + (MyPlayer.instance.tutorial.tutorialStep + 1));

            #region GameAnalytics
            // Only steps 0 to 21 are reported, so the jump to 100 from SkipTutorial is not.
            if (step >= 0 && step <= 21)
            {
                Analytics.StartTutorialStep(step);
            }
            #endregion

            // These three values are cleared before the switch so that only the new step's case
            // sets them. A step that sets none leaves them cleared.
            MyPlayer.instance.tutorial.neadItem = null;
            MyPlayer.instance.tutorial.SelectItemId = 0;
            MyPlayer.instance.tutorial.CanSkip = false;
            switch (MyPlayer.instance.tutorial.tutorialStep)
            {
                #region Обычные действия

                case 0: //выберите действие, как только перепобежите

                    // Each case sets the text position it needs, since the value from the previous
                    // step would otherwise stay.
                    TextBack.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

                    Back.anchoredPosition = new Vector2(200, -135);
                    // Back keeps this size through later steps until step 14 changes it.
                    Back.sizeDelta = new Vector2(1500, 1500);
                    Hand.SetRotation(new Vector3(0, 0, -90));
                    // The hand slides between center plus and minus the offset, here x 270 to x
                    // 130 at y -135, over the point Back was moved to.
                    Hand.SetTweener(new Vector2(200, -135), new Vector2(70, 0), true);
                    break;

                case 1://выберите действие, как только перепобежите
                    Back.anchoredPosition = new Vector2(-350, -135);
                    Hand.SetRotation(Vector3.zero);
                    // Here the hand bobs vertically by 30 around (-260, -170) while panelJoystick
                    // is shown.
                    Hand.SetTweener(new Vector2(-260, -170), new Vector2(0, 30), true);
                    panelJoystick.SetActive(true);
                    break;
                #region Игровое управление
                case 2: // cobite tree
                    TextBack.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                    TextBack.SetActive(true);
                    // Steps 2 to 5 hide both Back and the hand, so no pointer is shown while the
                    // player acts in the world.
                    Back.gameObject.SetActive(false);
                    Hand.gameObject.SetActive(false);


                    BtnJump.SetActive(true);
                    BtnRun.SetActive(true);
                    // ListenerTargetFind moves the tutorial on once an EventTargetFind arrives for
                    // the marked object.
                    StartCoroutine(SetToTarget("NormTrees"));
                    break;

                case 3: // make stick 
                    TextBack.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                    TextBack.SetActive(true);
                    Back.gameObject.SetActive(false);
                    Hand.gameObject.SetActive(false);
                    BtnAction.SetActive(true);
                    BtnJump.SetActive(true);
                    BtnRun.SetActive(true);
                    Events.instance.AddListener<EventTutorialNextStep>(ListenerTutorialNextStep);

                    // neadItem stays set on the shared tutorial state until the next SetStep
                    // clears it.
                    MyPlayer.instance.tutorial.neadItem = new ResourceAddItem(3, 1);

                    break;
                case 4: // mine stone
                    TextBack.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                    TextBack.SetActive(true);
                    Back.gameObject.SetActive(false);
                    Hand.gameObject.SetActive(false);
                    BtnAction.SetActive(true);
                    BtnJump.SetActive(true);
                    BtnRun.SetActive(true);
                    StartCoroutine(SetToTarget("BigStone"));
                    break;
                case 5:  // mine stone

                    TextBack.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                    TextBack.SetActive(true);
                    Back.gameObject.SetActive(false);
                    Hand.gameObject.SetActive(false);
                    BtnAction.SetActive(true);
                    BtnJump.SetActive(true);
                    BtnRun.SetActive(true);

                    Events.instance.AddListener<EventTutorialNextStep>(ListenerTutorialNextStep);

                    MyPlayer.instance.tutorial.neadItem = new ResourceAddItem(14, 3);
                    break;
                #endregion
                #region Сумка и крафт

                case 6: //  показываем действия в четвертый слот
                    Back.gameObject.SetActive(true);
                    Hand.gameObject.SetActive(true);
                    Back.anchoredPosition = new Vector2(-180, -245);
                    Hand.SetRotation(new Vector3(0, 0, 30));
                    // The last argument lets HandTween switch to the circled sprite near the end
                    // of each sweep.
                    Hand.SetTweener(new Vector2(-150, -175), new Vector2(15, 15), true, true);
                    PanelFastInventory.SetActive(true);

                    break;

                case 7: // возвращаемся к месту крафта
                    TextBack.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
                    panelOption.SetEnable(2);
                    Back.gameObject.SetActive(true);
                    Hand.gameObject.SetActive(true);
                    Back.anchoredPosition = new Vector2(-160, 190);
                    Hand.SetRotation(new Vector3(0, 0, -90));
                    Hand.SetTweener(new Vector2(-160, 130), new Vector2(0, 15), true, true);

                    break;
                case 8: // еще раз
                    Back.gameObject.SetActive(true);
                    Hand.gameObject.SetActive(true);
                    Back.anchoredPosition = new Vector2(-263, 108);
                    Hand.SetRotation(new Vector3(0, 0, -90));
                    Hand.SetTweener(new Vector2(-263, 17), new Vector2(0, 15), true, true);
                    break;

                case 9:   // craft recept 
                    TextBack.SetActive(true);
                    TextBack.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -200);
                    Back.gameObject.SetActive(false);
                    Hand.gameObject.SetActive(true);
                    Hand.SetRotation(new Vector3(0, 0, 90));
                    // Back is hidden here, but the hand stays visible and points with a downward
                    // offset.
                    Hand.SetTweener(new Vector2(290, -93), new Vector2(0, -15), true, true);
                    Events.instance.AddListener<EventTutorialNextStep>(ListenerTutorialNextStep);

                    MyPlayer.instance.tutorial.neadItem = new ResourceAddItem(1001000, 1);
                    break;


                case 10: // прилагем к дереву
                    Back.gameObject.SetActive(true);
                    Back.anchoredPosition = new Vector2(-190, 220);
                    TextBack.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
                    panelOption.SetEnable(1);
                    Hand.SetRotation(Vector3.zero);
                    Hand.SetTweener(new Vector2(-170, 215), new Vector2(15, -10), true, true);

                    break;

                case 11: // анимация применения

                    Back.gameObject.SetActive(false);
                    TextBack.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -300);
                    Hand.gameObject.SetActive(false);

                    // Gives the player the same item id that step 9 set as neadItem, passing false
                    // as AddItem's second argument, and records that id as SelectItemId.
                    MyPlayer.instance.AddItem(PlayerItemsColection.ItemFoSave(1001000, 1), false);
                    MyPlayer.instance.tutorial.SelectItemId = 1001000;
                    Events.instance.AddListener<EventTutorialNextStep>(ListenerTutorialNextStep);
                    break;

                case 12: // screen_tree

                    Back.gameObject.SetActive(false);
                    TextBack.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
                    Hand.gameObject.SetActive(true);
                    Hand.SetRotation(new Vector3(0, 0, 90));
                    Hand.SetTweener(new Vector2(-280, -120), new Vector2(0, 15), true, true);
                    // SelectItemId was cleared before the switch, so it is set again here.
                    MyPlayer.instance.tutorial.SelectItemId = 1001000;
                    Events.instance.AddListener<EventTutorialNextStep>(ListenerTutorialNextStep);

                    break;

                case 13: // регистрация инструмента
                    Back.gameObject.SetActive(true);
                    Back.anchoredPosition = new Vector2(-105, 220);
                    TextBack.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);

                    panelOption.SetEnable(3);
                    Hand.gameObject.SetActive(true);
                    Hand.SetRotation(Vector3.zero);
                    Hand.SetTweener(new Vector2(-45, 215), new Vector2(15, -10), true, true);
                    break;

                    #endregion


                #endregion
                #region Дополнительные

                case 14:
                    Back.gameObject.SetActive(true);
                    Back.anchoredPosition = new Vector2(0, 75);
                    // Back takes a wide 3000 by 700 shape here and keeps it in later steps.
                    Back.sizeDelta = new Vector2(3000, 700);
                    TextBack.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -200);
                    Hand.SetRotation(new Vector3(0, 0, -30));
                    Hand.SetTweener(new Vector2(335, 60), new Vector2(15, -10), true, true);

                    break;
                #endregion


                #region important system

                case 15: // discription active system 
                    // Shows most controls again. Camera switch, settings, share and offer buttons
                    // stay hidden until step 20 or ShowAllObject.
                    PanelSliders.SetActive(true);
                    BtnJump.SetActive(true);
                    BtnRun.SetActive(true);
                    BtnAction.SetActive(true);
                    bntbuild.SetActive(true);
                    PanelFastInventory.SetActive(true);
                    panelJoystick.SetActive(true);

                    Back.gameObject.SetActive(false);
                    TextBack.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -300);
                    Hand.SetRotation(new Vector3(0, 0, -90));
                    Hand.SetTweener(new Vector2(-315, 50), new Vector2(0, -15), true, true);

                    Events.instance.AddListener<EventTutorialNextStep>(ListenerTutorialNextStep);
                    break;
                case 16:
                    // The hand stays still, with a zero offset and tweening off. Steps 16 to 18
                    // wait for a click through Update instead of an event.
                    MyPlayer.instance.tutorial.CanSkip = true;
                    TextBack.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);

                    Hand.SetRotation(new Vector3(0, 0, 90));
                    Hand.SetTweener(new Vector2(-140, -100), new Vector2(0, 0), false);
                    break;

                case 17:
                    MyPlayer.instance.tutorial.CanSkip = true;
                    TextBack.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);


                    Hand.SetRotation(new Vector3(0, 0, 90));
                    Hand.SetTweener(new Vector2(-45, -100), new Vector2(0, 0), false);
                    break;

                case 18:
                    MyPlayer.instance.tutorial.CanSkip = true;
                    TextBack.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);


                    Hand.SetRotation(new Vector3(0, 0, 90));
                    Hand.SetTweener(new Vector2(5, -100), new Vector2(0, 0), false);
                    break;


                case 19://Кокнопка bntbuild ctive system 
                    TextBack.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -300);


                    Hand.SetRotation(new Vector3(0, 0, -90));
                    Hand.SetTweener(new Vector2(-315, 50), new Vector2(0, -15), true, true);

                    Events.instance.AddListener<EventTutorialNextStep>(ListenerTutorialNextStep);
                    break;

                case 20://Кокнопка calamera
                    BtnSwitchCamera.SetActive(true);
                    TextBack.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -300);
                    Hand.SetRotation(new Vector3(0, 0, -90));
                    Hand.SetTweener(new Vector2(-375, 50), new Vector2(0, -15), true, true);

                    Events.instance.AddListener<EventTutorialNextStep>(ListenerTutorialNextStep);
                    break;

                #endregion

                // Reached by step 21 after NextStep from step 20, or by step 100 from
                // SkipTutorial.
                default:
                    ShowAllObject();
                    break;
            }
        }

        /// <summary>
        /// Ends the tutorial in one pass. It marks tutorialQuest so that OnEnable comes straight
        /// here next time, shows all controls, hides the overlays and this object, drops pending
        /// listeners, then shows the offer panel.
        /// </summary>
        public void ShowAllObject()
        {

            panelOption.SetEnable(true);
            MyPlayer.instance.tutorial.tutorialQuest = true;

            PanelSliders.SetActive(true);
            BtnJump.SetActive(true);
            BtnRun.SetActive(true);
            BtnAction.SetActive(true);
            bntbuild.SetActive(true);
            // The share button stays hidden when the market is iOS.
            if (BuildSettings.Market != TargetMarket.IOS)
            {
                btnShareScreen.SetActive(true);
            }
            else
            {
                btnShareScreen.SetActive(false);
            }

            // The offer button follows whatever OfferChecker currently reports in HasOffers.
            btnOpenOffer.SetActive(OfferChecker.Instance.HasOffers.Value);

            BtnSwitchCamera.SetActive(true);
            BtnSettings.SetActive(true);
            PanelFastInventory.SetActive(true);
            panelJoystick.SetActive(true);
            Back.gameObject.SetActive(false);
            Hand.gameObject.SetActive(false);
            TextBack.SetActive(false);
            // Because this object is deactivated here, OnEnable runs again the next time it is
            // enabled.
            gameObject.SetActive(false);
            MyPlayer.instance.tutorial.neadItem = null;
            // A skipped step's listener goes too, so a later event does not move the tutorial on.
            Events.instance.RemoveListener<EventTutorialNextStep>(ListenerTutorialNextStep);
            // Also drops a target listener left by step 2 or 4 if the tutorial ends before the
            // target is found.
            Events.instance.RemoveListener<EventTargetFind>(ListenerTargetFind);

            SceneOffer.Instance.PanelOffer.Show(string.Empty);
        }

        /// <summary>
        /// Jumps to step 100, which has no case and so runs ShowAllObject. After that, the check in
        /// SetStep blocks every lower step.
        /// </summary>
        public void SkipTutorial()
        {
            SetStep(100);
        }

        /// <summary>
        /// From step 20 this gives 21, which has no case and ends the tutorial.
        /// </summary>
        public void NextStep()
        {
            SetStep(MyPlayer.instance.tutorial.tutorialStep + 1);
        }

        #endregion

        #region Enumerators
        /// <summary>
        /// The loop ends with break, so its body runs once. It asks resources for every position
        /// tagged TargetTag and passes them, with the player's position, to MyUtils.GetNear. The
        /// listener is added before targetUI gets the position, and the coroutine finishes one
        /// frame later.
        /// </summary>
        IEnumerator SetToTarget(string TargetTag)
        {
            Vector3 targetPosition = Vector3.zero;
            while (true)
            {
                List<Vector3> targetPositions = resources.GetObject(TargetTag);
                targetPosition = MyUtils.GetNear(Player.transform.position, targetPositions);
                break;
            }
            Events.instance.AddListener<EventTargetFind>(ListenerTargetFind);
            targetUI.SetTargetPosition(targetPosition);
            yield return null;
        }

        /// <summary>
        /// Removes itself before advancing, so each registration moves the tutorial on by one step
        /// only.
        /// </summary>
        void ListenerTargetFind(EventTargetFind arg)
        {
            Events.instance.RemoveListener<EventTargetFind>(ListenerTargetFind);
            NextStep();
        }

        /// <summary>
        /// Same single-use pattern for EventTutorialNextStep. Cases 3, 5, 9, 11, 12, 15, 19 and 20
        /// register it.
        /// </summary>
        void ListenerTutorialNextStep(EventTutorialNextStep arg)
        {
            Debug.Log("NextStep");
            Events.instance.RemoveListener<EventTutorialNextStep>(ListenerTutorialNextStep);
            NextStep();
        }

        #endregion
    }
}
