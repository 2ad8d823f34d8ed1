using System.Linq;
using Host;
using Survival.Interface.Game.Quests;
using Survival.Interface.Game.Tutorial;
using UnityEngine;
using Xunit;

// Quests and the tutorial, played through the host's scene as the player does.
public class QuestsTests
{
    internal static string Do(string line)
    {
        string output = Commands.Execute(line);
        Assert.DoesNotContain("error:", output);
        return output;
    }

    /// <summary>A new game in the first slot, from the main menu, with or without the tutorial.</summary>
    internal static void NewGame(bool tutorial, string dataDir = null)
    {
        Game.Start(dataDir);
        Do("click btnNew");
        Do("click Slot0");
        Do("click btnEasy");
        Do("click TutorialWindow/" + (tutorial ? "btnYes" : "btnNo"));
        Do("wait 3");
    }

    static QuestTemplate[] Rows() =>
        Object.FindObjectsOfType<QuestTemplate>().Where(r => r.name != "Template").ToArray();

    static QuestTemplate Row(string text) => Rows().Single(r => r.QuestText.text == text);

    static void OpenQuests()
    {
        Do("click BtnInventory");
        Do("click ToggleQuests");
    }

    [Fact]
    public void AQuestDoneRaisesItsMessageItsRewardIsClaimedAndItsFollowUpAppears()
    {
        NewGame(false);
        Do("call MyPlayer.AddItem 3 5");
        Assert.Contains("Quest completed \"Collect 5 sticks\"", Do("screen"));

        OpenQuests();
        QuestTemplate sticks = Row("Collect 5 sticks");
        Assert.True(sticks.GetRewardButton.interactable);
        Assert.True(sticks.CheckMark.activeSelf);
        Assert.False(Row("Kill a wolf").GetRewardButton.interactable);

        Commands.Click(sticks.GetRewardButton.gameObject);
        Assert.Equal(20, Balance.golds);
        Assert.Equal(new[] { "Kill a wolf" }, Rows().Select(r => r.QuestText.text));
        Assert.True(MyPlayer.instance.quests.GetProgress(1).completed);
    }

    [Fact]
    public void EachKindOfQuestCountsOnlyWhatItAsksFor()
    {
        NewGame(false);
        QuestsManager quests = MyPlayer.instance.quests;
        int messages = 0;
        Events.instance.AddListener<EventSystemMsg>(e => messages += e.msg.StartsWith("Quest completed") ? 1 : 0);

        MyPlayer.instance.AddItem(14, 5);
        MyPlayer.instance.AddItem(3, 4);
        Assert.Equal(4, quests.GetProgress(1).progress);
        quests.AddProgress(QuestsType.NPC, 102, 1);
        Assert.Equal(0, quests.GetProgress(2).progress);
        quests.AddProgress(QuestsType.NPC, 101, 1);
        Assert.Equal(1, quests.GetProgress(2).progress);

        // The map altar opens the map; only the skill altars count.
        Object.FindObjectsOfType<AltarController>().Single(a => a.skill == SkillsEnum.OpenMap).ActivateButton();
        Assert.Equal(0, quests.GetProgress(3).progress);
        Do("call AltarController.ActivateButton");
        Assert.Equal(1, quests.GetProgress(3).progress);

        quests.AddProgress(QuestsType.SURVIVE, 0, 3);
        Assert.Equal(3, quests.GetProgress(4).progress);
        Assert.Equal(3, messages);
        Assert.Equal(3, quests.GetNotCompletedCount());
    }

    [Fact]
    public void AFollowUpAlreadyDoneIsShownOnceAndPaysOnce()
    {
        NewGame(false);
        MyPlayer.instance.AddItem(3, 5);
        MyPlayer.instance.quests.AddProgress(QuestsType.NPC, 101, 1);
        OpenQuests();
        Assert.True(Row("Kill a wolf").GetRewardButton.interactable);

        Commands.Click(Row("Collect 5 sticks").GetRewardButton.gameObject);
        QuestTemplate wolf = Row("Kill a wolf");
        Commands.Click(wolf.GetRewardButton.gameObject);
        Assert.Equal(20 + 50, Balance.golds);
        Assert.Equal(new[] { "Activate an altar" }, Rows().Select(r => r.QuestText.text));
        Assert.False(MyPlayer.instance.quests.GetNotCompleted());

        // Opened again, the list shows only what is left.
        Do("click btnClose");
        OpenQuests();
        Assert.Equal(new[] { "Activate an altar" }, Rows().Select(r => r.QuestText.text));
    }

    [Fact]
    public void TheTutorialQuestPaysItsFixedRewardAndClosesTheMenu()
    {
        NewGame(true);
        OpenQuests();
        QuestTemplate tutorial = Row("Finish the tutorial");
        Assert.Equal("50", tutorial.RewardCount.text);
        Assert.Same(tutorial.transform, tutorial.transform.parent.GetChild(0));

        Commands.Click(tutorial.GetRewardButton.gameObject);
        Assert.Equal(50, Balance.golds);
        Assert.False(tutorial.gameObject.activeSelf);
        Assert.False(Commands.Find("PanelOption").activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void QuestProgressIsKeptWithTheSave()
    {
        string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "survival-" + System.Guid.NewGuid().ToString("N"));
        NewGame(false, dir);
        MyPlayer.instance.AddItem(3, 5);
        OpenQuests();
        Commands.Click(Row("Collect 5 sticks").GetRewardButton.gameObject);
        Do("click ToggleSettings");
        Do("click btnSaveAndExit");

        Game.Start(dir);
        Do("click btnContinue");
        Do("wait 3");
        Assert.True(MyPlayer.instance.quests.GetProgress(1).completed);
        OpenQuests();
        Assert.Equal(new[] { "Kill a wolf" }, Rows().Select(r => r.QuestText.text));
    }
}
