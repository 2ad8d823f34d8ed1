using System.IO;
using Host;
using Xunit;

// The tests' way in: input lines typed at the start program, as the player types them, and the
// way from the main menu into a new game.
static class Typed
{
    /// <summary>Typed input lines, each of which must go through without an error.</summary>
    public static string Do(params string[] lines)
    {
        string all = "";
        foreach (var line in lines)
        {
            string output = Commands.Execute(line);
            Assert.False(output.Contains("error:"), line + ": " + output);
            all += output;
        }
        return all;
    }

    /// <summary>A new folder for the persistent data of a run.</summary>
    public static string NewDir() =>
        Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "survival-" + System.Guid.NewGuid().ToString("N"))).FullName;

    /// <summary>A fresh start of the app (in dataDir, else in a new folder), then a new game in the first slot.</summary>
    public static MyPlayer NewGame(string dataDir = null, bool tutorial = false, Difficult difficult = Difficult.EASY)
    {
        Game.Start(dataDir);
        ChooseNewGame(0, difficult, tutorial);
        return MyPlayer.instance;
    }

    /// <summary>A new game from the menu in an empty slot, through the choices, into play.</summary>
    public static void ChooseNewGame(int slot, Difficult difficult = Difficult.EASY, bool tutorial = false)
    {
        Do("click btnNew", "click PanelNewGame/Slot" + slot, "click DiffWindow/" + (difficult == Difficult.HARD ? "btnHard" : "btnEasy"),
            "click TutorialWindow/" + (tutorial ? "btnYes" : "btnNo"));
        Enter();
    }

    /// <summary>Whether the last entry into play opened the offer window over the game.</summary>
    public static bool OfferWasShown;

    /// <summary>The camera's move into play; the offer window that the game may open over it is closed, as the player would.</summary>
    public static void Enter()
    {
        Do("wait 3");
        OfferWasShown = Commands.Find("PanelOfferBuy").activeInHierarchy;
        if (OfferWasShown) Do("click PanelOfferBuy/btnClose");
        Assert.False(MyPlayer.instance.inMenu);
    }

    /// <summary>Lets frames pass until the answer of a request to a local server has come back.</summary>
    public static void Until(System.Func<bool> done)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 10, "no answer in 10 s");
            UnityEngine.EngineHost.Frame();
            System.Threading.Thread.Sleep(5);
        }
    }
}
