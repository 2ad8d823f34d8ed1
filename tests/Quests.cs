/*
 * Plays quests and the tutorial through the host scene, using text commands sent with Do, direct
 * clicks and direct calls on the player's quest and tutorial state, then checks the visible quest
 * rows, the gold balance and the saved progress. Rows and Row read the quest list as it stands
 * when they are called, so a test opens the list with OpenQuests first and fetches rows again
 * after each claim. Save tests write to a fresh temporary directory and load it again with
 * Game.Start and the continue button. Tutorial checks go through the single TutorialController in
 * the scene, which is gone once the tutorial ends.
 */
using System.Linq;
using Host;
using Survival.Interface.Game.Quests;
using Survival.Interface.Game.Tutorial;
using UnityEngine;
using Xunit;
using static Typed;

// Quests and the tutorial, played through the host's scene as the player does.
public class QuestsTests
{
    /// <summary>
    /// The row named "Template" is left out. FindObjectsOfType returns only active objects, so a
    /// row that is hidden or removed after its reward drops out of the next call.
    /// </summary>
    static QuestTemplate[] Rows() =>
        Object.FindObjectsOfType<QuestTemplate>().Where(r => r.name != "Template").ToArray();

    /// <summary>
    /// Single throws when no row or more than one row has this text, so each lookup also asserts
    /// that the quest is listed exactly once.
    /// </summary>
    static QuestTemplate Row(string text) => Rows().Single(r => r.QuestText.text == text);

    /// <summary>
    /// Opens the inventory and then its quests tab, in that order. Tests call this before Row or
    /// Rows.
    /// </summary>
    static void OpenQuests()
    {
        Do("click BtnInventory");
        Do("click ToggleQuests");
    }

    [Fact]
    public void AQuestDoneRaisesItsMessageItsRewardIsClaimedAndItsFollowUpAppears()
    {
        NewGame();
        // Adds five of item template 3, the stick the tutorial test collects from a tree, which is
        // exactly the count the first quest asks for.
        Do("call MyPlayer.AddItem 3 5");
        Assert.Contains("Quest completed \"Collect 5 sticks\"", Do("screen"));

        OpenQuests();
        QuestTemplate sticks = Row("Collect 5 sticks");
        Assert.True(sticks.GetRewardButton.interactable);
        Assert.True(sticks.CheckMark.activeSelf);
        // The wolf row is listed beside the sticks row but is not done yet, so its reward cannot
        // be taken.
        Assert.False(Row("Kill a wolf").GetRewardButton.interactable);

        // Claiming pays 20 gold and rebuilds the list, which leaves only the follow-up quest.
        Commands.Click(sticks.GetRewardButton.gameObject);
        Assert.Equal(20, Balance.golds);
        Assert.Equal(new[] { "Kill a wolf" }, Rows().Select(r => r.QuestText.text));
        // Quest 1 is the sticks quest, and its completion stays recorded after the claim.
        Assert.True(MyPlayer.instance.quests.GetProgress(1).completed);
    }

    [Fact]
    public void EachKindOfQuestCountsOnlyWhatItAsksFor()
    {
        NewGame();
        QuestsManager quests = MyPlayer.instance.quests;
        int messages = 0;
        // Counts each system message that announces a finished quest, so quests that are not
        // finished can be told apart from ones that are.
        Events.instance.AddListener<EventSystemMsg>(e => messages += e.msg.StartsWith("Quest completed") ? 1 : 0);

        // Stones (template 14) do not count toward the sticks quest, and four sticks leave it one
        // short of five.
        MyPlayer.instance.AddItem(14, 5);
        MyPlayer.instance.AddItem(3, 4);
        Assert.Equal(4, quests.GetProgress(1).progress);
        // The NPC quest counts only its own target id: 102 leaves it at 0, and 101 below makes it
        // 1.
        quests.AddProgress(QuestsType.NPC, 102, 1);
        Assert.Equal(0, quests.GetProgress(2).progress);
        quests.AddProgress(QuestsType.NPC, 101, 1);
        Assert.Equal(1, quests.GetProgress(2).progress);

        // The map altar opens the map; only the skill altars count.
        Object.FindObjectsOfType<AltarController>().Single(a => a.skill == SkillsEnum.OpenMap).ActivateButton();
        Assert.Equal(0, quests.GetProgress(3).progress);
        // The command form reaches an altar that the quest does count, so progress moves from 0 to
        // 1.
        Do("call AltarController.ActivateButton");
        Assert.Equal(1, quests.GetProgress(3).progress);

        // A survive quest ignores the id and takes the whole amount of 3 in one call.
        quests.AddProgress(QuestsType.SURVIVE, 0, 3);
        Assert.Equal(3, quests.GetProgress(4).progress);
        // Three messages, for the wolf, altar and survive quests; the sticks quest is still at 4
        // of 5 and raises none.
        Assert.Equal(3, messages);
        Assert.Equal(3, quests.GetNotCompletedCount());
    }

    [Fact]
    public void AFollowUpAlreadyDoneIsShownOnceAndPaysOnce()
    {
        NewGame();
        MyPlayer.instance.AddItem(3, 5);
        // The wolf quest is finished before the sticks reward is claimed, so the follow-up is
        // already done when it is unlocked.
        MyPlayer.instance.quests.AddProgress(QuestsType.NPC, 101, 1);
        OpenQuests();
        Assert.True(Row("Kill a wolf").GetRewardButton.interactable);

        Commands.Click(Row("Collect 5 sticks").GetRewardButton.gameObject);
        // Fetched again after the claim; Single fails if the already finished follow-up was added
        // a second time.
        QuestTemplate wolf = Row("Kill a wolf");
        Commands.Click(wolf.GetRewardButton.gameObject);
        // 20 for sticks plus 50 for the wolf: each reward is paid once.
        Assert.Equal(20 + 50, Balance.golds);
        Assert.Equal(new[] { "Activate an altar" }, Rows().Select(r => r.QuestText.text));
        Assert.False(MyPlayer.instance.quests.GetNotCompleted());

        // Opened again, the list shows only what is left.
        Do("click btnClose");
        // Reopening rebuilds the list from the quest state instead of showing the rows from
        // before.
        OpenQuests();
        Assert.Equal(new[] { "Activate an altar" }, Rows().Select(r => r.QuestText.text));
    }

    [Fact]
    public void TheTutorialQuestPaysItsFixedRewardAndClosesTheMenu()
    {
        NewGame(tutorial: true);
        // The bag comes with the quick slots, which the tutorial shows at step 6.
        Tutorial().SetStep(6);
        OpenQuests();
        QuestTemplate tutorial = Row("Finish the tutorial");
        // The tutorial quest shows a fixed reward of 50 rather than a value counted from progress.
        Assert.Equal("50", tutorial.RewardCount.text);
        // The tutorial row is the first child of its parent, so it sits at the top of the list.
        Assert.Same(tutorial.transform, tutorial.transform.parent.GetChild(0));

        Commands.Click(tutorial.GetRewardButton.gameObject);
        Assert.Equal(50, Balance.golds);
        // Claiming hides the row, closes the options panel and leaves game time at normal speed.
        Assert.False(tutorial.gameObject.activeSelf);
        Assert.False(Commands.Find("PanelOption").activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void QuestProgressIsKeptWithTheSave()
    {
        // A unique directory per run keeps this save apart from saves made by other tests.
        string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "survival-" + System.Guid.NewGuid().ToString("N"));
        NewGame(dir);
        MyPlayer.instance.AddItem(3, 5);
        OpenQuests();
        Commands.Click(Row("Collect 5 sticks").GetRewardButton.gameObject);
        Do("click ToggleSettings");
        Do("click btnSaveAndExit");

        // Starts again from the same directory; the wait gives the loaded game time to finish
        // before its state is read.
        Game.Start(dir);
        Do("click btnContinue");
        Do("wait 3");
        Assert.True(MyPlayer.instance.quests.GetProgress(1).completed);
        OpenQuests();
        Assert.Equal(new[] { "Kill a wolf" }, Rows().Select(r => r.QuestText.text));
    }

    /// <summary>
    /// Returns null once the tutorial is over and its controller is gone; throws if there are two.
    /// </summary>
    static TutorialController Tutorial() => Object.FindObjectsOfType<TutorialController>().SingleOrDefault();

    /// <summary>
    /// activeInHierarchy is false when any parent is inactive, so an element counts as hidden even
    /// if its own flag is on.
    /// </summary>
    static bool Shown(string name) => Commands.Find(name).activeInHierarchy;

    [Fact]
    public void TheTutorialShowsEachStepRevealsTheHudAndIsSkippedForGood()
    {
        string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "survival-" + System.Guid.NewGuid().ToString("N"));
        NewGame(dir, true);
        TutorialController tutorial = Tutorial();
        Assert.Equal("Welcome to the island! Tap Next to go on.", tutorial.Description.text);
        Assert.True(tutorial.Hand.gameObject.activeSelf);
        // The text box starts at a fixed anchored position, and the hand's x must fall within 70
        // of the box's x of 200.
        Assert.Equal(new Vector2(200, -135), tutorial.Back.anchoredPosition);
        Assert.InRange(((RectTransform)tutorial.Hand.transform).anchoredPosition.x, 130, 270);
        Assert.False(Shown("Joystick"));
        Assert.False(Shown("BtnAction"));
        Assert.False(Shown("PanelSliders"));
        // The HUD name is passed as the assert message, so a failure shows which element was
        // visible.
        foreach (string hud in new[] { "BtnInventory", "btnMap", "ButtonSkill0" })
            Assert.False(Shown(hud), hud);

        Do("click TextBack/btnNext");
        Assert.Equal("Move with the joystick.", tutorial.Description.text);
        Assert.True(Shown("Joystick"));

        // The marked tree stands by the start, so the next step is reached at once.
        Do("click TextBack/btnNext");
        Assert.Equal("Hit the tree to get a stick.", tutorial.Description.text);
        Assert.True(Shown("BtnAction"));
        // The hand pointer is hidden from the tree step on.
        Assert.False(tutorial.Hand.gameObject.activeSelf);
        // One hit gives one stick and moves the tutorial straight on to the stone step.
        Do("click BtnAction");
        Do("wait 1");
        Assert.Equal(1, MyPlayer.instance.items.GetItemCountByTemplateId(3));
        Assert.Equal("Hit the stone to get 3 stones.", tutorial.Description.text);

        // Skipping removes the controller, marks the tutorial quest and shows every HUD element at
        // once.
        Do("click btnSkip");
        Assert.Null(Tutorial());
        Assert.True(MyPlayer.instance.tutorial.tutorialQuest);
        foreach (string hud in new[] { "PanelSliders", "BtnAction", "BtnSwitchCamera", "BtnSettings", "BtnBuild", "Joystick", "PanelFastInventory" })
            Assert.True(Shown(hud), hud);

        Do("click BtnSettings");
        Do("click btnSaveAndExit");
        // After saving and loading, the tutorial does not come back and its quest row is not
        // listed again.
        Game.Start(dir);
        Do("click btnContinue");
        Do("wait 3");
        Assert.Null(Tutorial());
        Assert.True(Shown("BtnSwitchCamera"));
        OpenQuests();
        Assert.DoesNotContain(Rows(), r => r.name == "QuestTutorial");
    }

    [Fact]
    public void TheTutorialGoesThroughEveryStepAndEndsAtTheCameraSwitch()
    {
        NewGame(tutorial: true);
        TutorialController tutorial = Tutorial();
        var seen = new System.Collections.Generic.List<int>();
        // Steps are counted from 0, and the loop stops when the step reaches 20.
        while (MyPlayer.instance.tutorial.tutorialStep < 20)
        {
            int step = MyPlayer.instance.tutorial.tutorialStep;
            seen.Add(step);
            // Localization keys are numbered from 1, so step n shows key n+1. The second check
            // catches a key that has no text and is shown as it is.
            Assert.Equal(Localization.GetText("#TutorStep" + (step + 1)), tutorial.Description.text);
            Assert.NotEqual("#TutorStep" + (step + 1), tutorial.Description.text);
            Do("click TextBack/btnNext");
        }
        // Steps 2 and 4 are never seen at the top of the loop, because they are passed within the
        // same click that reaches them.
        Assert.Equal(Enumerable.Range(0, 20).Except(new[] { 2, 4 }), seen);
        Assert.True(Shown("PanelSliders"));
        Assert.True(Shown("BtnSwitchCamera"));
        // Finishing the steps does not yet mark the tutorial quest; switching the camera does.
        Assert.False(MyPlayer.instance.tutorial.tutorialQuest);

        Do("toggle BtnSwitchCamera on");
        Assert.True(MyPlayer.instance.tutorial.tutorialQuest);
        Assert.Null(Tutorial());
    }

    [Fact]
    public void TutorialStepsMoveOnlyForwardAndOnlyOnWhatTheyWaitFor()
    {
        NewGame(tutorial: true);
        TutorialController tutorial = Tutorial();
        TutorialManager state = MyPlayer.instance.tutorial;
        // A tap anywhere does not move step 0 on.
        Do("tap 960 540");
        Assert.Equal(0, state.tutorialStep);

        // The craft tab moves the tutorial on once, the tools category on to the craft step; the
        // craft step waits for the axe, made of the stick and stones in the bag.
        MyPlayer.instance.AddItem(3, 1);
        MyPlayer.instance.AddItem(14, 3);
        // 6 and 7 are taken, but going back to 5 is ignored, so the step stays at 7.
        tutorial.SetStep(6);
        tutorial.SetStep(7);
        tutorial.SetStep(5);
        Assert.Equal(7, state.tutorialStep);
        Do("click BtnInventory");
        Do("click ToggleCraft");
        // The first click on the craft tab moves 7 to 8; clicking it again leaves 8 alone.
        Assert.Equal(8, state.tutorialStep);
        Do("click ToggleCraft");
        Assert.Equal(8, state.tutorialStep);
        Do("click Toggle_tools");
        Assert.Equal(9, state.tutorialStep);
        Do("click btnCraft");
        Assert.Equal(10, state.tutorialStep);

        // The three bar steps go on with a tap anywhere.
        Do("click btnClose");
        // From 16, two taps reach 18 and a third reaches 19; taps after that leave it at 19.
        tutorial.SetStep(16);
        Do("tap 960 540");
        Do("tap 960 540");
        Assert.Equal(18, state.tutorialStep);
        Do("tap 960 540");
        Assert.Equal(19, state.tutorialStep);
        Do("tap 960 540");
        Assert.Equal(19, state.tutorialStep);
    }
}
