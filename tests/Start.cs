/*
 * Plays the start of the app: the main menu, a new game in a slot, save and load, restarts on the
 * same save directory, the pause menu, the scene change and auto-save. Each test starts the game,
 * drives it with typed command lines through Do, and then checks the game's static objects, the UI
 * and the save files. Persistence is tested by quitting and starting again on the same directory
 * from NewDir. Snapshot turns the saved state into text so a whole game can be compared before and
 * after a restart. FirstStart runs one start when the module loads, and the assembly attribute
 * stops tests from running in parallel over the shared static state.
 */
using System.IO;
using System.Linq;
using Host;
using Survival.Interface.Game.Quests;
using Survival.Interface.Menu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Typed;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class FirstStart
{
    // The app starts once before any test touches the game, so that each later start finds the
    // game's static state as it was before the game first ran.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Start() => Game.Start();
}

// The jobs from the start of the app: the main menu, a new game in a slot, loading and continuing,
// saving, the pause menu and the scene change, each played through the host's scene as typed lines.
public class StartTests
{
    [Fact]
    public void TheMenuStartsWithTheSavedSettingsAndOffersTheCurrentSlot()
    {
        // On a fresh directory there is no save, so Continue is hidden and Load cannot be pressed.
        string dir = NewDir();
        Game.Start(dir);
        var menu = (PanelMenu)Commands.Instance(typeof(PanelMenu));
        Assert.False(menu.btnContinue.activeSelf);
        Assert.False(menu.btnLoad.interactable);
        // The ads start with the start program's key; the store answers through its stand-in.
        Assert.True(MyAppodeal.instance.isInit);
        Assert.True(MyIAP.instance.isInitialize);
        Do("click btnOtherApp");
        Assert.Equal("market://search?q=pub%3AExampleStudio&c=apps", Application.LastOpenedURL);
        // The settings set here are sound at 0.25, music at 0.5 and one language switch.
        // Restarting must bring all of them back, with the language being Russian.
        Do("click PanelMenu/btnSettings", "slider sliderSound 0.25", "slider sliderMusic 0.5", "click btnLang", "click PanelOption/btnClose",
            "click btnNew", "click PanelNewGame/Slot1", "click DiffWindow/btnEasy", "click TutorialWindow/btnNo");
        Enter();
        // The player is moved off the spawn point so the restart can show the saved position
        // rather than a fresh spawn.
        Vector3 place = GetSpawnPoint.GetPoint() + new Vector3(10, 0, 10);
        UserControlPerson.instance.position = place;
        Do("click BtnSettings", "click btnSaveAndExit");
        // Save and exit writes the slot before Quit, and Start then reads it back on the same
        // directory.
        Game.Quit();

        Game.Start(dir);

        Assert.Equal(Survival.TypesLanguage.Russian, Localization.instance.Lang);
        Assert.Equal(0.25f, MySound.volume);
        Assert.Equal(0.5f, MyMusic.volume);
        menu = (PanelMenu)Commands.Instance(typeof(PanelMenu));
        Assert.True(menu.btnContinue.activeSelf);
        Assert.True(menu.btnLoad.interactable);
        Assert.Equal(place, UserControlPerson.instance.position);
        Do("click btnLoad");
        var slots = menu.GetComponentsInChildren<PanelLoadSlot>();
        // Slot 1 holds the save, with its time and a screenshot a quarter of the screen wide. The
        // empty slot 0 cannot be pressed and shows its "not enabled" text.
        Assert.Equal(SaveLoad.GetSaveTimeSlot(1), slots[1].textSaveTime.text);
        Assert.True(slots[1].iconSave.enabled);
        Assert.Equal(Screen.width / 4, slots[1].iconSave.sprite.texture.width);
        Assert.True(slots[1].GetComponent<Button>().interactable);
        Assert.False(slots[0].GetComponent<Button>().interactable);
        Assert.True(slots[0].textNotEnable.enabled);
    }

    [Fact]
    public void ANewGameInASlotStartsAtTheSpawnPointWithTheStartItemsAndIsSaved()
    {
        Game.Start();
        ChooseNewGame(0, Difficult.HARD);

        var menu = (PanelMenu)Commands.Instance(typeof(PanelMenu));
        // After the new game the menu object is off, while its main panel is left active for the
        // next return.
        Assert.False(menu.gameObject.activeSelf);
        Assert.True(menu.panelMain.activeSelf);
        Assert.False(MyPlayer.instance.inMenu);
        Assert.Equal(menu.cameraEndPos, Camera.main.transform.localPosition);
        Assert.Equal(24, MyPlayer.instance.items.GetItemCountByTemplateId(6));
        Assert.Equal(2, MyPlayer.instance.items.GetItemCountByTemplateId(1000012));
        Assert.Equal(GetSpawnPoint.GetPoint(), UserControlPerson.instance.position);
        // The new game becomes the current slot and is saved at once, with both the .bin file and
        // the _Screen.png screenshot.
        Assert.Equal(0, SaveLoad.GetCurrentSlot());
        Assert.NotEqual("", SaveLoad.GetSaveTimeSlot(0));
        Assert.True(File.Exists(Saved(0, ".bin")));
        Assert.True(File.Exists(Saved(0, "_Screen.png")));
    }

    [Fact]
    public void ASavedGameComesBackWholeAfterARestart()
    {
        string dir = NewDir();
        Game.Start(dir);
        ChooseNewGame(1, Difficult.HARD);
        MyPlayer p = MyPlayer.instance;
        // Every field set below is moved away from a new game's value. A part that failed to save
        // would then differ in the snapshot.
        PlayerItemsTemplate axe = p.AddItem(1001000, 1).Last();
        p.EquipItem(axe, true);
        p.stats.SetStatValue(StatEnum.FOOD, 321);
        p.skills.SetSkillActive(SkillsEnum.Heal, true);
        p.bag.size = 31;
        p.fastItems[2] = axe.itemObjectId;
        UserControlPerson.instance.position = GetSpawnPoint.GetPoint() + new Vector3(7, 0, -3);
        UserControlPerson.instance.rotation = Quaternion.Euler(0, 95, 0);
        p.bedPosition = GetSpawnPoint.GetPoint() + new Vector3(1, 0, 1);
        p.quests.AddProgress(QuestsType.ITEM, 6, 3);
        p.tutorial.tutorialStep = 4;
        p.dropBox.Add(GetSpawnPoint.GetPoint() + Vector3.right, PlayerItemsColection.ItemFoSave(6, 5));
        p.playerChest.Add(9, PlayerItemsColection.ItemFoSave(1000012, 1)[0]);
        p.buildings.BuildingSpawn(4000007, 0, GetSpawnPoint.GetPoint() + Vector3.forward * 4, 90);
        p.resources.GetDespawed().Add(new ResourceDespawed(4242, p.time));
        var weather = Object.FindObjectOfType<TOD_Weather>();
        weather.Weather = TOD_WeatherType.Storm;
        weather.isRainNow = true;
        TOD_Sky.Instance.Cycle.Hour = 21.5f;
        // The snapshot is taken before Save and exit, so it holds exactly what the restart must
        // restore.
        string before = Snapshot();

        Do("click BtnSettings", "click btnSaveAndExit");
        Game.Quit();
        Game.Start(dir);

        // The current slot loads behind the menu; Continue then takes the player into it.
        Assert.Equal(before, Snapshot());
        Do("click btnContinue");
        Enter();
        Assert.False(MyPlayer.instance.inMenu);
        Assert.Equal(Difficult.HARD, MyPlayer.instance.difficult.difficult);
        // The equipped axe is back in the RightArm slot, and the one building spawned above is in
        // the scene.
        Assert.True(MyPlayer.instance.items.GetItemInSlotEqiped("RightArm"));
        Assert.Equal(1, Object.FindObjectsOfType<Survival.Building.BuildBlock>().Length);
    }

    [Fact]
    public void SavingAtTheBedKeepsTheSpotForTheNextRun()
    {
        string dir = NewDir();
        Game.Start(dir);
        ChooseNewGame(0);
        Vector3 spot = GetSpawnPoint.GetPoint() + new Vector3(3, 0, 2);
        UserControlPerson.instance.position = spot;
        MyPlayer.instance.BuildingSpawn(4000006, 0, spot + new Vector3(0, 0, 3), 0);
        // One frame lets the spawned bed appear in the scene before its SavePoint is looked up.
        Do("frames 1");
        Vector2 bed = Camera.main.WorldToScreenPoint(Object.FindObjectsOfType<SavePoint>().Single().transform.position);

        // A tap picks the bed, the action button asks to keep the spot; closing keeps nothing.
        Do(System.FormattableString.Invariant($"tap {bed.x} {bed.y}"), "click BtnAction", "click PanelSavePosition/btnClose");
        Assert.Equal(Vector3.zero, MyPlayer.instance.bedPosition);
        Do("wait 2", "click BtnAction", "click PanelSavePosition/btnSave");
        Assert.Equal(spot, MyPlayer.instance.bedPosition);
        Assert.False(Commands.Find("PanelSavePosition").activeSelf);

        // Quit runs without Save and exit. The spot still returns after the restart, so keeping it
        // at the bed saved it on its own.
        Game.Quit();
        Game.Start(dir);
        Assert.Equal(spot, MyPlayer.instance.bedPosition);
    }

    [Fact]
    public void ThePauseMenuStopsTheGameAndItsSoundsUntilItCloses()
    {
        Game.Start();
        ChooseNewGame(0);
        var option = (Survival.Interface.Game.PanelOption)Commands.Instance(typeof(Survival.Interface.Game.PanelOption));
        MySound sound = Object.FindObjectsOfType<MySound>().First();
        sound.play();

        Do("click BtnInventory");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(sound.isPlaying);
        // panelGroup[1] is the group open from the inventory button. The craft tab switches to
        // panelGroup[2] and hides the first.
        Assert.True(option.panelGroup[1].activeSelf);
        Do("click Tabs/ToggleCraft");
        Assert.True(option.panelGroup[2].activeSelf);
        Assert.False(option.panelGroup[1].activeSelf);
        Do("click PanelOption/btnClose");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(sound.isPlaying);
    }

    [Fact]
    public void ASceneChangeGoesThroughTheLoadingSceneAndKeepsTheTarget()
    {
        Game.Start();
        Do("log");

        // LoadScene goes through the loading scene first; the target name is held in newSceneName
        // for the step after it.
        string output = Do("call MApplication.instance.LoadScene Game", "frames 2", "log");

        Assert.Equal("LanchScreenInGame", EngineHost.ActiveScene);
        Assert.Equal("Game", MApplication.instance.newSceneName);
        Assert.DoesNotContain("Error", output);
    }

    [Fact]
    public void ANewGameOverASaveAsksFirstAndKeepsNothingOfTheOldGame()
    {
        Game.Start();
        ChooseNewGame(0, Difficult.HARD);
        MyPlayer old = MyPlayer.instance;
        old.AddItem(1001000, 1);
        old.dropBox.Add(GetSpawnPoint.GetPoint() + Vector3.right, PlayerItemsColection.ItemFoSave(6, 5));
        old.buildings.BuildingSpawn(4000007, 0, GetSpawnPoint.GetPoint() + Vector3.forward * 4, 90);
        UserControlPerson.instance.position += new Vector3(20, 0, 0);
        TOD_Sky.Instance.Cycle.Hour = 3f;
        // Save and exit returns to the menu. Slot 0 now holds a save, so choosing it asks before
        // overwriting.
        Do("click BtnSettings", "click btnSaveAndExit", "click btnNew", "click PanelNewGame/Slot0");

        // A slot holding a save asks before it is overwritten; No keeps the old game.
        Assert.True(Commands.Find("PanelNewGame/panelAccept").activeSelf);
        Do("click panelAccept/btnNo");
        // No keeps the very same player object; Yes closes the question and goes on to the new
        // game's choices.
        Assert.Same(old, MyPlayer.instance);
        Do("click PanelNewGame/Slot0", "click panelAccept/btnYes");
        Assert.False(Commands.Find("PanelNewGame/panelAccept").activeSelf);
        Do("click DiffWindow/btnEasy", "click TutorialWindow/btnNo");
        Enter();

        MyPlayer p = MyPlayer.instance;
        Assert.Equal(0, p.items.GetItemCountByTemplateId(1001000));
        // The new game holds only its three start items. None of the old boxes, buildings or their
        // scene objects remain, and the player starts at spawn at noon, within one decimal.
        Assert.Equal(3, p.items.Items.Count);
        Assert.Empty(p.dropBox.boxs);
        Assert.Empty(p.buildings.buildings);
        Assert.Empty(Object.FindObjectsOfType<DropboxController>());
        Assert.Empty(Object.FindObjectsOfType<Survival.Building.BuildBlock>());
        Assert.Equal(Difficult.EASY, p.difficult.difficult);
        Assert.Equal(GetSpawnPoint.GetPoint(), UserControlPerson.instance.position);
        Assert.Equal(12f, TOD_Sky.Instance.Cycle.Hour, 1);
    }

    [Fact]
    public void TheChoicesOfANewGameAndTheCameraComeBackAfterARestart()
    {
        string dir = NewDir();
        Game.Start(dir);
        ChooseNewGame(2, Difficult.HARD, tutorial: true);
        // The app closes before any other save: the new game's own save holds the choices.
        Game.Quit();
        Game.Start(dir);
        Assert.Equal(Difficult.HARD, MyPlayer.instance.difficult.difficult);
        Assert.False(MyPlayer.instance.tutorial.tutorialQuest);

        Do("click btnContinue");
        Enter();
        // The camera switch is saved on Save and exit. After the restart the first-person view
        // comes back.
        Do("toggle BtnSwitchCamera on", "click BtnSettings", "click btnSaveAndExit");
        Game.Quit();
        Game.Start(dir);
        Do("click btnContinue");
        Enter();
        Assert.True(UserControlPerson.instance.isFirst);
    }

    [Fact]
    public void AutoSaveKeepsANewGameOnItsTimerAndOnItsEvents()
    {
        Game.Start();
        ChooseNewGame(0);
        string file = Saved(0, ".bin");

        // The timer looks every 30 s and saves once a minute has passed since the last save
        // ("set AutoSave.lastSave 0" stands for a minute of the clock going by).
        File.Delete(file);
        // 31 s covers one 30-second check, but the last save is recent, so nothing is written.
        Do("wait 31");
        Assert.False(File.Exists(file));
        Do("set AutoSave.lastSave 0", "wait 31");
        Assert.True(File.Exists(file));

        // An item change saves when 30 s have passed since the last save, a change of gold at once.
        File.Delete(file);
        // An item change within 30 s of the last save writes nothing. After lastSave is set to 0
        // the next change saves, and a gold change saves without any wait.
        MyPlayer.instance.AddItem(6, 1);
        Assert.False(File.Exists(file));
        Do("set AutoSave.lastSave 0");
        MyPlayer.instance.AddItem(6, 1);
        Assert.True(File.Exists(file));
        File.Delete(file);
        Balance.golds += 10;
        Assert.True(File.Exists(file));

        // Back in the menu item changes are not saved.
        Do("click BtnSettings", "click btnSaveAndExit", "set AutoSave.lastSave 0");
        File.Delete(file);
        MyPlayer.instance.AddItem(6, 1);
        Do("wait 31");
        Assert.False(File.Exists(file));
    }

    #region helpers

    /// <summary>The saved parts of a game as text, to compare before and after.</summary>
    static string Snapshot()
    {
        MyPlayer p = MyPlayer.instance;
        var weather = Object.FindObjectOfType<TOD_Weather>();
        // Joins each box's id, position (cast to Vector3) and items, so box contents take part in
        // the comparison.
        string Boxes(System.Collections.Generic.Dictionary<int, DropBox> d) =>
            string.Join(";", d.Values.Select(b => b.id + "@" + (Vector3)b.position + ":" + string.Join(",", b.items)));
        // One line per saved part: items, stats, skills, bag, quick slots, position, bed,
        // difficulty, quests, tutorial, boxes, chest, buildings, despawned resources, weather and
        // the sky clock. Each part goes through a null-safe ToString so the whole state compares
        // as one string.
        return string.Join("\n", new object[]
        {
            string.Join(";", p.items.Items.Select(i => i.itemObjectId + "/" + i.itemInfo.itemId + "x" + i.itemCount + " d" + i.itemDurability + " e" + i.isEquipped)),
            string.Join(",", p.stats.stats), string.Join(",", p.skills.skills.Select(k => k.active + "/" + k.enabled)),
            p.bag.size, string.Join(",", p.fastItems),
            UserControlPerson.instance.position, UserControlPerson.instance.rotation.eulerAngles, p.bedPosition,
            p.difficult.difficult, string.Join(";", p.quests.progress), p.tutorial.tutorialStep,
            Boxes(p.dropBox.boxs), Boxes(p.playerChest.boxs),
            string.Join(";", p.buildings.buildings.Values.Select(b => b.buildingUniqueId + "/" + b.buildingId + "@" + (Vector3)b.pos + " h" + b.heading)),
            string.Join(";", p.resources.GetDespawed().Select(r => r.id + "@" + r.time)),
            weather.Weather + " " + weather.Clouds + " rain " + weather.isRainNow, TOD_Sky.Instance.Cycle.DateTime.ToString("d HH:mm"),
        }.Select(o => o?.ToString()));
    }

    /// <summary>
    /// A slot's files share the slot path as a prefix, with ".bin" for the save and "_Screen.png"
    /// for its picture.
    /// </summary>
    static string Saved(int slot, string suffix) => SaveLoad.GetPath(slot) + suffix;

    #endregion
}
