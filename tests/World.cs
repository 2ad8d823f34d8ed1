using System;
using System.IO;
using System.Linq;
using BelnoFen.Game.Utility.WorldCell;
using Host;
using UnityEngine;
using Xunit;
using static System.FormattableString;

// The jobs in the world, played through the host's scene: the cells streamed around the player,
// gathering, animals, chests and drop boxes, building, the map, the weather and the time of day.
public class WorldTests
{
    static string Do(string line)
    {
        string result = Commands.Execute(line);
        Assert.DoesNotContain("error:", result);
        return result;
    }

    /// <summary>A new game in slot 0, easy, without the tutorial, once the camera has come round.</summary>
    static MyPlayer NewGame(string dir = null)
    {
        Game.Start(dir);
        Do("click Canvas/PanelMenu/btnNew");
        Do("click Canvas/PanelNewGame/Slot0");
        Do("click btnEasy");
        Do("click Canvas/PanelNewGame/TutorialWindow/btnNo");
        Do("wait 3");
        return MyPlayer.instance;
    }

    /// <summary>A touch on the screen where a point of the world is seen.</summary>
    static void TapOn(Vector3 point)
    {
        Vector3 s = Camera.main.WorldToScreenPoint(point);
        Do(Invariant($"tap {s.x} {s.y}"));
    }

    static void MoveTo(Vector3 p) => Do(Invariant($"set UserControlPerson.position {p.x},{p.y},{p.z}"));

    static void PassGameTime(long seconds)
    {
        Do("set MyPlayer.instance.time " + (MyPlayer.instance.time + seconds));
        Do("wait 6");
    }

    /// <summary>The world object of that id that is shown now, or null.</summary>
    static UniqueObject Shown(int uniqueId) =>
        UnityEngine.Object.FindObjectsOfType<UniqueObject>().FirstOrDefault(u => u.uniqueId == uniqueId);

    static int Count(int itemId) => MyPlayer.instance.items.GetItemsTemplateId(itemId).Sum(i => i.itemCount);

    static PlayerItemsTemplate Equip(int itemId)
    {
        PlayerItemsTemplate item = MyPlayer.instance.AddItem(itemId, 1).Last();
        MyPlayer.instance.EquipItem(item, true);
        return item;
    }

    [Fact]
    public void CellsLoadAroundThePlayerAndUnloadBehindHim()
    {
        NewGame();
        Assert.NotNull(Shown(1001));
        Assert.Null(Shown(1004));

        MoveTo(new Vector3(-3110f, 40f, 3370f));
        Do("wait 2");

        Assert.NotNull(Shown(1004));
        Assert.Null(Shown(1001));
    }

    [Fact]
    public void TheBakedLayoutIsWhatTheNextStartLoads()
    {
        Game.Start();
        string file = Path.Combine(Application.dataPath, "Resources", "data", "system", "ItemsPoint.bytes");
        byte[] kept = File.ReadAllBytes(file);
        try
        {
            Vector3 near = GetSpawnPoint.GetPoint() + new Vector3(6, 0, 6);
            var statics = new GameObject("Rocks", typeof(WorldGroupeStaticObject));
            var rock = new GameObject("Rock");
            rock.transform.SetParent(statics.transform);
            rock.transform.position = near + new Vector3(0, 0, 1000);
            var uniques = new GameObject("Trees", typeof(WorldGroupeUniqueObject));
            var tree = new GameObject("NormTrees", typeof(ResourceObject)) { tag = "NormTrees" };
            tree.transform.SetParent(uniques.transform);
            tree.transform.position = near;
            tree.GetComponent<ResourceObject>().uniqueId = 77;

            new GameObject("Bake", typeof(WorldCellSave)).GetComponent<WorldCellSave>().SaveWorldPosition();
            Game.Start();
            Do("wait 1");

            Assert.Equal(near, Shown(77).transform.position);
            Assert.Null(Shown(1001));
            Assert.DoesNotContain(Scene.All(), g => g.name == "Rock" && g.activeInHierarchy);
        }
        finally
        {
            File.WriteAllBytes(file, kept);
        }
    }

    [Fact]
    public void ALoadedCellIsNotAnnouncedAgainWhenThePlayerChangesCell()
    {
        NewGame();
        int loads = 0;
        Events.instance.AddListener<EventUpdateWorldCell>(e => { if (e.isLoad) loads++; });

        MoveTo(UserControlPerson.instance.position + new Vector3(250, 0, 0));
        Do("wait 2");

        Assert.Equal(0, loads);
    }

    [Fact]
    public void ATreeFallsToTheAxeGivesSticksAndGrowsBack()
    {
        MyPlayer player = NewGame();
        Equip(1001000);
        UniqueObject tree = Shown(1001);

        TapOn(tree.transform.position + Vector3.up * 4);
        for (int hit = 0; hit < 3; hit++)
        {
            Do("click BtnAction");
            Do("wait 1.5");
            if (hit == 0) Assert.Contains("TargetHP/textName] Tree", Do("screen"));
        }
        Do("wait 2");

        Assert.InRange(Count(3), 1, 3);
        Assert.False(tree.gameObject.activeSelf);

        PassGameTime(301);
        Assert.True(tree.gameObject.activeSelf);
    }

    [Fact]
    public void AWolfBitesThePlayerAndFallsToTheSword()
    {
        MyPlayer player = NewGame();
        Equip(1001002);
        MoveTo(new Vector3(-5000, 39.46f, 3585));
        Do("wait 12");
        Assert.True(player.stats.GetStatValue(StatEnum.HP) < 1000);
        UniqueObject wolf = Shown(3002);

        for (int hit = 0; hit < 5; hit++)
        {
            Do("click BtnAction");
            Do("wait 1.5");
        }

        Assert.Equal(1, player.Kills);
        Assert.Equal(2, Count(15));
        Assert.Equal(1, player.quests.GetProgress(2).progress);
        Do("wait 6");
        Assert.False(wolf.gameObject.activeSelf);

        // Its cell unloads and loads again: the dead wolf is no second kill.
        MoveTo(new Vector3(-3110f, 40f, 3370f));
        Do("wait 2");
        MoveTo(new Vector3(-5000, 39.46f, 3585));
        Do("wait 6");
        Assert.Equal(1, player.quests.GetProgress(2).progress);

        PassGameTime(301);
        Assert.True(wolf.gameObject.activeSelf);
    }

    [Fact]
    public void ADeerRoamsAloneRunsFromThePlayerAndTakesAnArrow()
    {
        MyPlayer player = NewGame();
        UnityEngine.Random.InitState(5);
        UniqueObject deer = Shown(3001);
        var animator = deer.GetComponent<AnimalAnimator>();
        var states = new System.Collections.Generic.HashSet<AnimalAnimator.AnimState>();
        for (int s = 0; s < 40; s++)
        {
            Do("wait 1");
            states.Add(animator.animState);
        }
        Assert.Contains(AnimalAnimator.AnimState.WALK, states);
        Assert.Contains(AnimalAnimator.AnimState.SLEEP, states);

        Equip(1001100);
        Equip(1001101);
        MoveTo(deer.transform.position + new Vector3(0, 0, -8));
        Do("click BtnAttackDistance");
        Do("wait 1");
        Assert.Equal(15, player.animals.GetAnimal(3001, 1).hp);
        Assert.Equal(0, Count(1001101));

        states.Clear();
        for (int s = 0; s < 10; s++)
        {
            Do("wait 1");
            states.Add(animator.animState);
        }
        Assert.Contains(AnimalAnimator.AnimState.RUN, states);
        Assert.DoesNotContain(AnimalAnimator.AnimState.ATTACK, states);
        Assert.Equal(1000, player.stats.GetStatValue(StatEnum.HP));
    }
}
