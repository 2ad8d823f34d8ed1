/*
 * Works the settings panel, the audio, the language switch, the debug panel and the main-thread
 * queue through the host scene, and reads the results from components, static game state and the
 * debug log. Log checks take LogCount before an action and then read only the newer lines with
 * LogSince, so output from earlier tests does not matter. Persistence is checked by starting the
 * game again from the same directory, while Game.Start without a directory gives a fresh player
 * with default settings. Some tests turn on BuildSettings.isDebug to open the debug panel and the
 * debug log.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Host;
using Survival.Interface.Game.Settings;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Typed;

// The settings tab, the sounds and music, the texts in two languages, the debug panel, and the
// main-thread queue with the debug log, through the host's scene.
public class SettingsTests
{
    /// <summary>
    /// Reads the Text component on the object found at this path.
    /// </summary>
    static string Shown(string path) => Commands.Find(path).GetComponent<Text>().text;

    /// <summary>
    /// Reads under a lock on the list itself, so the count is taken while no other code holding
    /// that lock is changing it.
    /// </summary>
    static int LogCount() { lock (Debug.Lines) return Debug.Lines.Count; }

    /// <summary>
    /// ToArray copies the newer lines, so callers can go through them after the lock is released.
    /// </summary>
    static string[] LogSince(int count) { lock (Debug.Lines) return Debug.Lines.Skip(count).ToArray(); }

    [Fact]
    public void SettingsTakeEffectAtOnceAndAreKeptForTheNextRun()
    {
        string dir = NewDir();
        Game.Start(dir);
        Do("click btnSettings");
        Do("dropdown dropdownQuality 1");
        Do("slider sliderSound 0.25");
        Do("slider sliderMusic 0.5");
        Do("slider sliderSensitivity 0.5");
        Do("toggle toggleFog off");
        Do("toggle toggleAutoTarget off");
        Do("toggle toggleAutoDistance on");
        Do("slider sliderAutoDistance 0.5");
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(0.25f, Object.FindObjectOfType<ClickSound>().click1.audio.volume);
        Assert.Equal(0.5f, Object.FindObjectOfType<MyMusic>().audio.volume);
        // The sensitivity slider at 0.5 gives 105.
        Assert.Equal(105, MyGameManager.cameraSesitivity);
        Assert.False(RenderSettings.fog);
        Assert.False(MyGameManager.autoTarget);
        // Auto distance with its slider at 0.5 sets the camera's far clip plane to 650.
        Assert.Equal(650, Camera.main.farClipPlane);
        Assert.Equal("Sound", Shown("sliderSound/Title"));

        Do("click btnLang");
        // The language button switches the labels to Russian at once, the quality dropdown's text
        // included.
        Assert.Equal("Звук", Shown("sliderSound/Title"));
        Assert.Equal("Среднее", Shown("dropdownQuality/Label"));

        // The group's page opens in its app; when no app takes it, its web page opens a second later.
        int log = LogCount();
        Do("click btnVK");
        var clock = System.Diagnostics.Stopwatch.StartNew();
        // Polls for up to 10 s: it sleeps 100 ms and runs three frames per pass until two OpenURL
        // lines have been logged.
        while (LogSince(log).Count(l => l.StartsWith("OpenURL")) < 2 && clock.ElapsedMilliseconds < 10000)
        {
            Thread.Sleep(100);
            Do("frames 3");
        }
        // At least 900 ms must pass, because the web address is opened about a second after the
        // app link.
        Assert.InRange(clock.ElapsedMilliseconds, 900, 10000);
        Assert.Equal(new[] { "OpenURL: vk://vk.com/examplegroup", "OpenURL: https://vk.com/examplegroup" },
            LogSince(log).Where(l => l.StartsWith("OpenURL")));

        Game.Quit();
        // A new player's first start has the fog on, as the setting's default says.
        Game.Start();
        Assert.True(RenderSettings.fog);
        Game.Start(dir);
        Assert.Equal(0.25f, Object.FindObjectOfType<ClickSound>().click1.audio.volume);
        Assert.Equal(0.5f, Object.FindObjectOfType<MyMusic>().audio.volume);
        Assert.Equal(650, Camera.main.farClipPlane);
        Do("click btnSettings");
        PanelSettings settings = Object.FindObjectOfType<PanelSettings>();
        Assert.Equal("Звук", Shown("sliderSound/Title"));
        // Compared to 3 decimal places, since the slider value is rebuilt from the saved setting.
        Assert.Equal(0.5f, settings.sliderSensitivity.value, 3);
        Assert.False(settings.toggleFog.isOn);
        Assert.False(RenderSettings.fog);
        Assert.False(settings.toggleAutoTarget.isOn);
        Assert.True(settings.toggleAutoDistance.isOn);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void OpeningTheSettingsAgainOrSwitchingTheLanguageChangesNoSetting()
    {
        Game.Start();
        Do("click btnSettings");
        PanelSettings settings = Object.FindObjectOfType<PanelSettings>();
        // Every sensitivity from min to max must come through UpdateAll unchanged; refreshing the
        // panel must not write a rounded slider value back.
        for (int sensitivity = MyGameManager.MinCameraSesitivity; sensitivity <= MyGameManager.MaxCameraSesitivity; sensitivity++)
        {
            MyGameManager.cameraSesitivity = sensitivity;
            settings.UpdateAll();
            Assert.Equal(sensitivity, MyGameManager.cameraSesitivity);
        }
        Do("toggle toggleAutoDistance on");
        for (int distance = MyGameManager.MinCameraDistance; distance <= MyGameManager.MaxCameraDistance; distance++)
        {
            MyGameManager.cameraDistance = distance;
            settings.UpdateAll();
            Assert.Equal(distance, MyGameManager.cameraDistance);
        }

        // Fog off and the distance set by hand stay so when the quality list is refilled.
        Do("toggle toggleFog off");
        // Switching the language refills the quality list but leaves fog and auto distance as the
        // player set them.
        Do("click btnLang");
        Assert.False(MyGameManager.fog);
        Assert.False(MyGameManager.autoDistance);
        // Choosing quality 0 does turn both fog and auto distance back on.
        Do("dropdown dropdownQuality 0");
        Assert.True(MyGameManager.fog);
        Assert.True(MyGameManager.autoDistance);
    }

    [Fact]
    public void SoundsFollowTheirVolumePauseWithTheGameAndTheMusicTakesTurns()
    {
        NewGame();
        // A track began as the game started; the next waits for its length and the pause after it.
        MusicEnterval music = Object.FindObjectOfType<MusicController>().musics[0];
        // The next track is due one interval from now, give or take a few seconds.
        Assert.InRange(music.startTime, Time.time + music.interval - 3, Time.time + music.interval + 2);
        Assert.False(music.clips[music.selectClip].audio.isPlaying);

        // The action plays the resource sound, and opening the settings pauses it until the panel
        // closes.
        Do("click BtnAction");
        MySound take = Object.FindObjectOfType<PlayerSound>().sndResourcesTake;
        Assert.True(take.isPlaying);
        Do("click BtnSettings");
        Assert.False(take.isPlaying);
        Do("slider sliderSound 0.5");
        Do("slider sliderMusic 0.2");
        // Each sound's volume is the sound slider multiplied by its own local volume; music clips
        // take the music slider as it is.
        Assert.All(Object.FindObjectsOfType<MySound>(), s => Assert.Equal(0.5f * s.localVolume, s.audio.volume));
        Assert.All(music.clips, t => Assert.Equal(0.2f, t.audio.volume));
        Do("click PanelOption/btnClose");
        Assert.True(take.isPlaying);

        // Waits until just after the track is due. InvariantCulture writes the number with a dot,
        // whatever the machine's culture.
        Do("wait " + (music.startTime - Time.time + 0.1f).ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.True(music.clips[music.selectClip].audio.isPlaying);
        // Once a track starts, the next start moves past one more interval.
        Assert.True(music.startTime > Time.time + music.interval);
    }

    [Fact]
    public void TheVideoNotLoadedPanelShowsItsMessage()
    {
        NewGame();
        WorldEvents.VideoNotLoad();
        Do("frames 1");
        Assert.Equal("The video did not load", Shown("PanelRewardNotLoad/back/text"));
        Do("click PanelRewardNotLoad/back/btnClose");
        Assert.False(Commands.Find("PanelRewardNotLoad/back").activeSelf);
    }

    [Fact]
    public void TheDebugPanelStaysClosedInThisBuild()
    {
        NewGame();
        Do("click BtnSettings");
        // Without a debug build the admin button does nothing, and infinite stats stay off.
        Do("click btnAdmin");
        Assert.False(Commands.Find("PanelAdmin/Back").activeInHierarchy);
        Assert.False(PanelAdmin.instance.InfinityStat);
    }

    [Fact]
    public void TheDebugPanelChangesTheGameInADebugBuild()
    {
        NewGame();
        // Set before the button is clicked, since the panel checks the flag when it opens.
        BuildSettings.isDebug = true;
        Do("click BtnSettings");
        Do("click btnAdmin");
        Assert.True(Commands.Find("PanelAdmin/Back").activeInHierarchy);

        Do("dropdown itemDropDown 2");
        int item = ParseObjects.instance.items.Items[2].itemId;
        // Choosing an item fills the amount field with that item's max stack.
        Assert.Equal(ParseObjects.instance.items.Items[2].max_stack.ToString(), Commands.Find("itemInputField").GetComponent<InputField>().text);
        Do("input itemInputField 4");
        Do("click btnAddItem");
        Assert.Equal(4, MyPlayer.instance.items.GetItemCountByTemplateId(item));
        Do("click btnDropAll");
        Assert.Equal(0, MyPlayer.instance.items.GetItemCountByTemplateId(item));
        Do("click btnAddItem");
        Do("click btnRemoveAll");
        Assert.Equal(0, MyPlayer.instance.items.GetItemCountByTemplateId(item));

        // A skill given here is used from the HUD; the panel's reset makes it ready again.
        Do("toggle ToggleSkillHeal on");
        Assert.True(MyPlayer.instance.skills.GetSkillActive(SkillsEnum.Heal));
        Do("click PanelAdmin/Back/btnClose");
        Do("click PanelOption/btnClose");
        // Using the granted heal puts it on cooldown; the panel's reset makes it ready again.
        Do("click ButtonSkill1");
        Do("frames 2");
        Assert.False(MyPlayer.instance.skills.GetSkillEnabled(SkillsEnum.Heal));
        Do("click BtnSettings");
        Do("click btnAdmin");
        Do("click btnResetSkillCD");
        Do("frames 1");
        Assert.True(MyPlayer.instance.skills.GetSkillEnabled(SkillsEnum.Heal));

        Do("toggle ToggleInfinityStat on");
        // With infinite stats on, HP is set to half its maximum, and the check after the wait
        // shows it stays there.
        Do("slider sliderHP 0.5");
        Assert.Equal(MyPlayer.instance.stats.GetMaxValue(StatEnum.HP) / 2, MyPlayer.instance.stats.GetStatValue(StatEnum.HP));
        Do("input goldInputField 777");
        Do("click btnSetGold");
        Assert.Equal(777, Balance.golds);
        Do("input bagSizeInputField 40");
        Do("click btnBagSize");
        Assert.Equal(40, MyPlayer.instance.bag.size);
        // The time field takes a comma as its decimal separator and gives 20.5 hours.
        Do("input timeInputField 20,5");
        Do("click btnSetTime");
        Assert.Equal(20.5f, TOD_Sky.Instance.Cycle.Hour, 2);
        Do("dropdown weatherDropDown 2");
        Do("dropdown cloudDropDown 4");
        Do("toggle ToggleRainNow on");
        Do("toggle ToggleUseCustomWeather on");
        Do("toggle ToggleUseConsole on");
        Do("toggle ToggleUseFPS on");
        Assert.True(Commands.Find("Console").activeSelf);
        Assert.True(Commands.Find("FPS").activeSelf);
        int log = LogCount();
        Do("click btnTestPush");
        Do("click btnTestAppMetric");
        // The test push and the analytics button each write one log line.
        Assert.Contains(LogSince(log), l => l.StartsWith("Notifications stand-in: notification") && l.EndsWith("\"title\" in 10 s: message"));
        Assert.Contains(LogSince(log), l => l.StartsWith("AppMetrica event: "));

        Do("click PanelAdmin/Back/btnClose");
        Do("click PanelOption/btnClose");
        // Weather, clouds and rain are checked after a second of game time, once they have taken
        // effect.
        Do("wait 1");
        TOD_Weather weather = Object.FindObjectOfType<TOD_Weather>();
        Assert.Equal(TOD_Weather.weathers[2].Weather, weather.Weather);
        Assert.Equal(TOD_CloudType.Overcast, weather.Clouds);
        Assert.True(weather.isRainNow);
        Assert.Equal(MyPlayer.instance.stats.GetMaxValue(StatEnum.HP) / 2, MyPlayer.instance.stats.GetStatValue(StatEnum.HP));
    }

    [Fact]
    public void WorkQueuedFromAnotherThreadRunsOnTheFrameLoopAndDebugLogsOnlyInDebugBuilds()
    {
        Game.Start();
        int frameThread = Thread.CurrentThread.ManagedThreadId;
        int ranOn = 0;
        // The worker only queues the action, so after the task ends it has not run yet.
        Task.Run(() => DoOnMainThread.AddAction(() => ranOn = Thread.CurrentThread.ManagedThreadId)).Wait();
        Assert.Equal(0, ranOn);
        // A few frames later it has run, on the thread that runs the frames.
        Do("wait 0.2");
        Assert.Equal(frameThread, ranOn);

        int log = LogCount();
        // Outside a debug build MyDebug.Log writes nothing.
        MyDebug.Log("quiet");
        Do("wait 0.2");
        Assert.DoesNotContain("quiet", LogSince(log));

        BuildSettings.isDebug = true;
        // An error logged from a worker appears only after the frame loop runs.
        Task.Run(() => MyDebug.LogError("from a worker")).Wait();
        MyStopWatch.Start();
        MyStopWatch.Stop("timed");
        Assert.DoesNotContain("Error: from a worker", LogSince(log));
        Do("wait 0.2");
        Assert.Contains("Error: from a worker", LogSince(log));
        // The stopwatch line is queued after the worker's error, so it is the last line written.
        Assert.Matches(@"^timed \d+ mSec [\d.E+-]+ nSec [\d.E+-]+ ticks$", LogSince(log).Last());
    }
}
