using System.Linq;
using BelnoFen.Game.Utility.WorldCell;
using Host;
using Survival.Interface.Game.PlayerChest;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class WorldTests
{
    static GameObject Prefab<T>(string name, string tag = "Untagged") where T : Component
    {
        var go = new GameObject(name, typeof(T)) { tag = tag };
        return EngineHost.RegisterPrefab(name, go);
    }

    static GameObject Player(Vector3 position)
    {
        var player = new GameObject("Player") { tag = "Player" };
        player.transform.position = position;
        return player;
    }

    static UniqueObject Shown(int uniqueId) =>
        Object.FindObjectsOfType<UniqueObject>().FirstOrDefault(u => u.uniqueId == uniqueId);

    [Fact]
    public void ThePoolHandsOutAReturnedObjectAgain()
    {
        Game.Start();
        Prefab<BoxCollider>("Rock");
        var hand = new GameObject("Hand");

        GameObject rock = PullObjects.Get("Rock");
        Assert.Equal("Rock", rock.name);
        Assert.False(rock.activeSelf);
        Assert.NotSame(rock, PullObjects.Get("Rock"));
        rock.transform.SetParent(hand.transform);
        rock.SetActive(true);

        PullObjects.Return(rock, true);

        Assert.False(rock.activeInHierarchy);
        Assert.Equal(0, hand.transform.childCount);
        Assert.Same(rock, PullObjects.Get("Rock"));
        Assert.Null(PullObjects.Get("NoSuchPrefab"));
    }

    [Fact]
    public void CellsLoadAroundThePlayerAndUnloadBehindHim()
    {
        Game.Start();
        Prefab<BoxCollider>("Rock");
        foreach (var name in new[] { "NormTrees", "BigStone", "Bush", "LootChest", "Deer", "Wolf" })
            Prefab<UniqueObject>(name);
        var player = Player(GetSpawnPoint.GetPoint());
        new GameObject("World", typeof(WorldToCellLoad));

        EngineHost.Run(1);
        Assert.NotNull(Shown(1001));
        Assert.Null(Shown(1004));

        player.transform.position = new Vector3(-3110f, 40f, 3380f);
        EngineHost.Run(1.5f);
        Assert.NotNull(Shown(1004));
        Assert.Null(Shown(1001));
    }

    [Fact]
    public void ALoadedCellIsNotAnnouncedAgainWhenThePlayerChangesCell()
    {
        Game.Start();
        Prefab<UniqueObject>("Wolf");
        var player = Player(GetSpawnPoint.GetPoint());
        new GameObject("World", typeof(WorldToCellLoad));
        int loads = 0;
        Events.instance.AddListener<EventUpdateWorldCell>(e => { if (e.isLoad && e.WorldCell.name == "2_2") loads++; });

        EngineHost.Run(1);
        int firstLoad = loads;
        player.transform.position += new Vector3(250, 0, 0);
        EngineHost.Run(1.5f);

        Assert.Equal(firstLoad, loads);
    }

    [Fact]
    public void ADroppedItemLiesInABoxUntilPickedUp()
    {
        Game.Start();
        Prefab<DropboxController>("DropBox", "DropboxController");
        Player(new Vector3(10, 0, 5));
        new GameObject("DropItems", typeof(DropItems));
        EngineHost.Frame();
        var player = MyPlayer.instance;
        PlayerItemsTemplate gel = player.items.GetItemsTemplateId(6)[0];

        player.DropItem(gel);
        player.DeleteItem(gel);

        var box = Object.FindObjectOfType<DropboxController>();
        Assert.Equal(new Vector3(10, 0, 5), box.transform.position);
        Assert.Empty(player.items.GetItemsTemplateId(6));

        player.GetDropBox(player.dropBox.Get(box.id));

        Assert.Equal(24, player.items.GetItemsTemplateId(6).Sum(i => i.itemCount));
        Assert.Null(Object.FindObjectOfType<DropboxController>());
        Assert.Empty(player.dropBox.boxs);
    }

    [Fact]
    public void AnItemGoesIntoAPlayerChestAndBack()
    {
        Game.Start();
        var panel = new GameObject("PanelPlayerChest", typeof(PanelPlayerChest)).GetComponent<PanelPlayerChest>();
        panel.left.panelContentRectTransform.gameObject.AddComponent<UnityEngine.UI.GridLayoutGroup>();
        panel.right.panelContentRectTransform.gameObject.AddComponent<UnityEngine.UI.GridLayoutGroup>();
        panel.gameObject.SetActive(false);
        panel.Init();
        var player = MyPlayer.instance;
        PlayerItemsTemplate torch = player.items.GetItemsTemplateId(1000012)[0];

        WorldEvents.PlayerChestOpen(77);
        panel.ToChest(torch);

        SavePlayerItems stored = Assert.Single(player.playerChest.Get(77).items);
        Assert.Equal(1000012, stored.itemTemplateId);
        Assert.Equal(1, player.items.GetItemsTemplateId(1000012).Sum(i => i.itemCount));

        panel.ToInventory(stored);

        Assert.Empty(player.playerChest.Get(77).items);
        Assert.Equal(2, player.items.GetItemsTemplateId(1000012).Sum(i => i.itemCount));
    }

    [Fact]
    public void ARoamingAnimalWalksOnceItsWalkHasFadedIn()
    {
        Game.Start();
        Random.InitState(3);
        var deer = new GameObject("Deer") { tag = "Animals" };
        deer.SetActive(false);
        var sense = new GameObject("Danger", typeof(SphereCollider), typeof(AnimalsAutoTarget));
        sense.transform.SetParent(deer.transform, false);
        deer.AddComponent<NavMeshAgent>();
        deer.AddComponent<AnimalObject>().typeId = 1;
        deer.AddComponent<AnimalAnimator>();
        deer.AddComponent<AnimalController>();
        deer.SetActive(true);

        for (int i = 0; i < 120 && deer.transform.position.magnitude < 1; i++)
            EngineHost.Run(1);

        Assert.True(deer.transform.position.magnitude >= 1);
    }

    [Fact]
    public void RainComesAfterItsCloudsThroughTheRainController()
    {
        Game.Start();
        var rain = new GameObject("Rain");
        rain.SetActive(false);
        new GameObject("Drops", typeof(ParticleSystem)).transform.SetParent(rain.transform, false);
        rain.AddComponent<RainController>();
        rain.SetActive(true);
        var weather = new GameObject("Sky", typeof(TOD_Weather)).GetComponent<TOD_Weather>();
        EngineHost.Frame();
        weather.countWeather = 3;
        weather.timer = 0;

        EngineHost.Frame();
        Assert.Equal(TOD_CloudType.Overcast, weather.Clouds);
        Assert.False(weather.isRainNow);

        EngineHost.Run(31);
        Assert.Equal(TOD_WeatherType.Storm, weather.Weather);
        Assert.True(weather.rainController.intensity > 10);
    }
}
