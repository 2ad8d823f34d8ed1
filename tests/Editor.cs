/*
 * Runs the level designer's context-menu tools on the host's Island scene through Do commands,
 * then checks what each tool leaves in the hierarchy. The first test chains the tools in order on
 * one scene: ids are set per group, then objects are sorted, swapped for prefabs, snapped to the
 * terrain and scattered by the ground's paint. The second test bakes the layout into a binary
 * resource under a temporary assets folder and reads it back through WorldToCellPointCollection.
 */
using System;
using System.IO;
using System.Linq;
using BelnoFen.Game.Utility.WorldCell;
using Host;
using UnityEngine;
using Xunit;
using static Typed;

// The level designer's tools, run from their context menus on the host's island scene.
public class EditorTests
{
    /// <summary>
    /// Lists the children in hierarchy order, as enumerating a Transform yields them.
    /// </summary>
    static Transform[] Children(string path) => Commands.Find(path).transform.Cast<Transform>().ToArray();

    /// <summary>
    /// Reads each child's uniqueId, so the expected arrays follow sibling order.
    /// </summary>
    static int[] Ids<T>(string group) where T : UniqueObject =>
        Children(group).Select(t => t.GetComponent<T>().uniqueId).ToArray();

    [Fact]
    public void TheToolsNumberSortSwapSnapAndScatterTheIslandsObjects()
    {
        Game.Start();
        Do("scene Island");

        Do("menu SetUniqueIdChest SetID");
        Do("menu SetUniqueIdAnimals SetID");
        Do("menu SetUniqueIdResources SetID");
        // Chests count up from 1000001. Each animal kind gets its own block, wolves from 101000001
        // and deer from 102000001. Resource kinds start at a whole million, trees at 1000000 and
        // stones at 2000000.
        Assert.Equal(new[] { 1000001, 1000002 }, Ids<LootChest>("Chests"));
        Assert.Equal(new[] { 101000001, 101000002 }, Ids<AnimalObject>("Wolves"));
        Assert.Equal(new[] { 102000001 }, Ids<AnimalObject>("Deer"));
        Assert.Equal(new[] { 1000000, 1000001, 1000002 }, Ids<ResourceObject>("Trees"));
        Assert.Equal(new[] { 2000000, 2000001 }, Ids<ResourceObject>("Stones"));

        Do("menu SortToGrope Sort");
        Assert.Equal(new[] { "Log" }, Children("Props").Select(t => t.name));
        Assert.Equal(2, Children("Bushes").Length);

        Do("menu SwapOnPrefab Swap");
        // The swapped fence keeps the old fence's position and its 90-degree turn about y, and no
        // object named Fence remains.
        var copy = Children("Fences").Single(t => t.name == "NewFence(Clone)" && t.position == new Vector3(10, 0, 20));
        Assert.Equal(Quaternion.Euler(0, 90, 0), copy.rotation);
        Assert.DoesNotContain(Children("Fences"), t => t.name == "Fence");
        Do("menu SwapAndCorrectPrefab Swap");
        // SwapAndCorrectPrefab also corrects the position, so the new hut ends at (-60, 1, 30).
        Assert.Equal(new Vector3(-60, 1, 30), Children("Huts").Single(t => t.name == "NewHut(Clone)").position);

        // The menu item's name holds a space, so it is quoted for the command.
        Do("menu SetOnTerrain \"SetOnTerrain child\"");
        Assert.Equal(new[] { new Vector3(-30, 0, -30), new Vector3(60, 10, 60) }, Children("Lamps").Select(t => t.position));
        Do("menu ChechPosition Check");
        Assert.Equal(new[] { 0f, 5f }, Children("Posts").Select(t => t.position.x));

        // Each colour of the ground's paint gets its own model, over the whole shore's area.
        Do("menu SwapPrefabOnIsland SwapPrefabOnIsland");
        Transform[] placed = Children("Scattered");
        Assert.NotEmpty(placed);
        Assert.All(placed, t =>
        {
            // Every scattered object lies within 140 units of the centre on x and z. Its model
            // follows the paint band: a pine for x below -50, grass from -50 to 50, and a boulder
            // from 50 up.
            Assert.InRange(t.position.x, -140, 140);
            Assert.InRange(t.position.z, -140, 140);
            Assert.Equal(t.position.x < -50 ? "PineTree" : t.position.x < 50 ? "GrassTuft" : "Boulder", t.name);
        });
        // Objects beyond 100 on each axis show that the scatter reaches the shore's far edges.
        Assert.Contains(placed, t => t.position.x > 100);
        Assert.Contains(placed, t => t.position.z > 100);
    }

    [Fact]
    public void BakingTheLayoutWritesTheGroupsForTheWorldToLoad()
    {
        // A new temp folder for each run keeps the baked file apart from any other run's.
        string assets = Path.Combine(Path.GetTempPath(), "survival-assets-" + Guid.NewGuid().ToString("N"));
        string dataPath = Application.dataPath;
        try
        {
            Game.Start();
            Do("scene Island");
            Do("menu SetUniqueIdChest SetID");
            // The second child of Statics is switched off before baking. The layout then lists two
            // static positions, so the inactive one is expected to be left out.
            Commands.Find("Statics").transform.GetChild(1).gameObject.SetActive(false);
            Application.dataPath = assets;
            Do("menu WorldCellSave \"Save World Item Position from Group\"");

            // Resource loading is pointed at the temp Resources folder, so the load reads back
            // what was just baked.
            Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", Path.Combine(assets, "Resources"));
            var layout = WorldToCellPointCollection.LoadFromBinTextAsset("data/system/ItemsPoint");
            Assert.Equal(new[] { new Vector3(-80, 0, 90), new Vector3(-100, 0, 90) }, layout.StaticObjects.Select(o => o.position));
            Assert.Equal(10, layout.UniqueObjects.Length);
            var chest = layout.UniqueObjects.Single(o => o.uniqueId == 1000002);
            Assert.Equal(("LootChest", 1, new Vector3(40, 0, 10)), (chest.tag, chest.typeId, chest.position));
            Assert.Equal(new Vector3(-100, 0, -60), layout.vMin);
            Assert.Equal(new Vector3(80, 0, 90), layout.vMax);
        }
        finally
        {
            // Clearing the variable and restoring dataPath in finally keeps later tests on the
            // normal paths even when an assert fails.
            Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", null);
            Application.dataPath = dataPath;
        }
    }
}
