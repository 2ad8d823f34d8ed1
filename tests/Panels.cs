using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Host;
using PelteTra.Unity.Api;
using QuariToServer;
using Survival.Building;
using Survival.Interface.Game.Building;
using Survival.Interface.Game.Craft;
using Survival.Interface.Game.Inventory;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The craft tab, building placement from the quick slots and the house-ad banner, through the
// game's own classes. Where the host's scene does not hold a panel yet, it is put together here
// as the scene would hold it.
public class PanelsTests
{
    [Fact]
    public void TheCraftTabMakesTheSelectedRecipesProductFromTheBag()
    {
        Game.Start();
        MyPlayer player = MyPlayer.instance;
        player.AddItem(3, 1);
        player.AddItem(14, 3);

        PanelCraft craft = CraftTab();
        craft.gameObject.SetActive(true);

        // The tools page opens with its first slot selected: the stone axe, whose wood and stones
        // are in the bag.
        Assert.True(craft.btnCraft.interactable);
        Commands.Click(craft.btnCraft.gameObject);

        Assert.Equal(1, player.items.GetItemCountByTemplateId(1001000));
        Assert.Equal(0, player.items.GetItemCountByTemplateId(3));
        Assert.Equal(0, player.items.GetItemCountByTemplateId(14));
        Assert.False(craft.btnCraft.interactable);
    }

    [Fact]
    public void AQuickSlotWithABuildingPartOpensItsPlacement()
    {
        Game.Start();
        EngineHost.RegisterPrefab("WoodFoundation", new GameObject("WoodFoundation", typeof(BoxCollider), typeof(BuildBlockType0)));
        PanelBuilding building = BuildingHud();
        List<PlayerItemsTemplate> added = MyPlayer.instance.AddItem(4000000, 1);
        var slot = Need<PanelFastInventorySlot>();
        slot.SetItem(added[0]);

        slot.ClickSlot();

        Assert.True(building.gameObject.activeSelf);
        Assert.True(building.joystick.isBuild);
        BuildBlock preview = building.buildScript.parentObjects.GetComponentInChildren<BuildBlock>();
        Assert.Equal("WoodFoundation", preview.name);
        Assert.True(building.buildScript.btnAccept.interactable);

        building.Hide();
        Assert.False(building.joystick.isBuild);
        Assert.False(preview.gameObject.activeInHierarchy);
    }

    [Fact]
    public void AHouseAdBannerLoadsShowsAndTakesAClick()
    {
        Game.Start();
        using var server = new BannerServer();
        GameObject canvas = BannerCanvas();

        bool? shown = null;
        bool clicked = false;
        QuariTo.LoadAndShowAds().OnShow(s => shown = s).OnClick(() => clicked = true);

        Until(() => shown != null);
        Assert.True(shown);
        Assert.True(canvas.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        QuariToCanvasBanner banner = canvas.GetComponent<QuariToCanvas>().panelBanner;
        Assert.Equal(Color.white, banner.image.sprite.texture.GetPixel(0, 0));

        banner.Click();
        Until(() => clicked);
        Assert.False(canvas.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>
    /// Runs frames until the answer of a real request has come back through DoOnMainThread.
    /// </summary>
    static void Until(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 10)
        {
            EngineHost.Frame();
            Thread.Sleep(5);
        }
    }

    /// <summary>
    /// The craft tab, inactive: the category toggle of the tools, and the page template with 20
    /// slots whose toggles (one group) call BtnClick, inactive as the recipe grid needs it.
    /// </summary>
    static PanelCraft CraftTab()
    {
        var craft = (PanelCraft)Commands.Instance(typeof(PanelCraft));
        if (craft != null) return craft;
        Need<MenuSound>();
        Need<PlayerSound>().sndCraft = new[] { new GameObject("sndCraft").AddComponent<MySound>() };

        var root = new GameObject("PanelCraft");
        root.SetActive(false);
        craft = root.AddComponent<PanelCraft>();
        var tools = new GameObject("toggleTools").AddComponent<Toggle>();
        tools.transform.SetParent(root.transform);
        tools.isOn = true;
        craft.toggleType = new[] { tools };
        craft.recipeTypes = new[] { "tools" };
        craft.btnCraft.onClick.AddPersistentListener(craft, "BtnCraftClick");

        GameObject page = craft.panelCraftRecipe.panelCraftPageTemplate.gameObject;
        page.SetActive(false);
        page.AddComponent<PanelCraftPage>();
        var group = page.AddComponent<ToggleGroup>();
        for (int i = 0; i < 20; i++)
        {
            var slot = new GameObject("slot" + i);
            slot.transform.SetParent(page.transform);
            var toggle = slot.AddComponent<Toggle>();
            toggle.group = group;
            var template = slot.AddComponent<PanelCraftSlotTemplate>();
            template._thisToogle = toggle;
            toggle.onValueChanged.AddPersistentListener(template, "BtnClick");
        }
        return craft;
    }

    /// <summary>
    /// The building HUD, inactive, with BuildScript on it; the parts it places go under a world
    /// object.
    /// </summary>
    static PanelBuilding BuildingHud()
    {
        var building = (PanelBuilding)Commands.Instance(typeof(PanelBuilding));
        if (building != null) return building;
        Need<MenuSound>();

        var hud = new GameObject("PanelBuilding");
        hud.SetActive(false);
        hud.AddComponent<BuildScript>().parentObjects = new GameObject("Buildings");
        return hud.AddComponent<PanelBuilding>();
    }

    /// <summary>
    /// The banner's canvas, found as the game finds it: "QuariToCanvas" (with a Canvas) under the
    /// object "QuariTo"; DoOnMainThread brings the server's answers to the main thread.
    /// </summary>
    static GameObject BannerCanvas()
    {
        Need<DoOnMainThread>();
        GameObject root = GameObject.Find("QuariTo");
        if (root != null) return root.FindObject("QuariToCanvas");

        root = new GameObject("QuariTo");
        var canvas = new GameObject("QuariToCanvas");
        canvas.transform.SetParent(root.transform);
        canvas.SetActive(false);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<QuariToCanvas>();
        return canvas;
    }

    static T Need<T>() where T : Component =>
        (T)Commands.Instance(typeof(T)) ?? new GameObject(typeof(T).Name).AddComponent<T>();
}
