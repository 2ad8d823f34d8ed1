/*
 * Drives a live game scene through text commands and checks world objects, the player's
 * collections and the screen text. Each test starts a fresh game and then acts only through
 * helpers. MoveTo writes the controlled person's position and lets one frame pass. TapOn taps
 * where the main camera shows a world point. PassGameTime pushes the player's clock forward, and
 * the wait after it lets timed checks notice the jump. Shown finds the live UniqueObject of an id,
 * so null means that object is not in the scene now. The building tests share Place, PickPart and
 * UsePart, which click through the bag, the quick slot and the building HUD in a fixed order.
 */
using System;
using System.IO;
using System.Linq;
using BelnoFen.Game.Utility.WorldCell;
using Host;
using UnityEngine;
using Xunit;
using static Typed;
using static System.FormattableString;

// The jobs in the world, played through the host's scene: the cells streamed around the player,
// gathering, animals, chests and drop boxes, building, the map, the weather and the time of day.
public class WorldTests
{
    /// <summary>A new game in slot 0, easy, without the tutorial, once the camera has come round.</summary>
    static MyPlayer NewGame(string dir = null, int seed = 1)
    {
        // Seeding Unity's generator before the start makes anything that draws on
        // UnityEngine.Random repeat from run to run; the deer test passes its own seed of 5.
        UnityEngine.Random.InitState(seed);
        // With dir null this is a plain start; slot 0, easy and no tutorial come from
        // Typed.NewGame's defaults.
        return Typed.NewGame(dir);
    }

    /// <summary>A touch on the screen where a point of the world is seen.</summary>
    static void TapOn(Vector3 point)
    {
        // The result is in screen pixels for the main camera, so the tap lands on whatever is
        // drawn there; a point out of view or hidden behind something hits something else.
        Vector3 s = Camera.main.WorldToScreenPoint(point);
        // Invariant prints the floats with a '.' decimal point on every machine; a culture that
        // uses ',' would otherwise break the number apart in the command text.
        Do(Invariant($"tap {s.x} {s.y}"));
    }

    /// <summary>
    /// Teleports rather than walks, so no animation or collision lies on the way.
    /// </summary>
    static void MoveTo(Vector3 p)
    {
        // The command takes x,y,z separated by commas, which is why the floats must not print
        // commas of their own.
        Do(Invariant($"set UserControlPerson.position {p.x},{p.y},{p.z}"));
        // One frame lets the systems that read the position in their update see the new spot
        // before the caller asserts anything.
        Do("frames 1");
    }

    /// <summary>
    /// Jumps game time instead of waiting it out in real time; the callers pass 301 or 601 seconds.
    /// </summary>
    static void PassGameTime(long seconds)
    {
        // The new clock is built from the current value when the call runs, so two calls add up.
        Do("set MyPlayer.instance.time " + (MyPlayer.instance.time + seconds));
        // Six seconds of frames give the periodic checks time to run against the moved clock.
        Do("wait 6");
    }

    /// <summary>The world object of that id that is shown now, or null.</summary>
    static UniqueObject Shown(int uniqueId) =>
        UnityEngine.Object.FindObjectsOfType<UniqueObject>().FirstOrDefault(u => u.uniqueId == uniqueId);

    /// <summary>
    /// Adds itemCount over every stack of the template, so an item split over several bag cells
    /// counts in full; the result is 0 when there is none.
    /// </summary>
    static int Count(int itemId) => MyPlayer.instance.items.GetItemsTemplateId(itemId).Sum(i => i.itemCount);

    /// <summary>
    /// Adds one of the item and equips it, returning that stack so a test can follow it.
    /// </summary>
    static PlayerItemsTemplate Equip(int itemId)
    {
        // Last takes the final entry of what AddItem returns.
        PlayerItemsTemplate item = MyPlayer.instance.AddItem(itemId, 1).Last();
        MyPlayer.instance.EquipItem(item, true);
        return item;
    }

    /// <summary>
    /// Streaming is checked with two objects in different places: 1001 is near the start and 1004
    /// is near the far point.
    /// </summary>
    [Fact]
    public void CellsLoadAroundThePlayerAndUnloadBehindHim()
    {
        NewGame();
        Assert.NotNull(Shown(1001));
        Assert.Null(Shown(1004));

        MoveTo(new Vector3(-3110f, 40f, 3370f));
        // Two seconds give the cells time to load and unload after the jump.
        Do("wait 2");

        Assert.NotNull(Shown(1004));
        Assert.Null(Shown(1001));

        // Back at the start the unloaded trees come out of the pool again: no new copies are made,
        // and each keeps its prefab's name.
        var trees = Scene.All().Where(g => g.name.StartsWith("NormTrees")).ToList();
        // Back at the spawn point, the cell holding 1001 must come back.
        MoveTo(GetSpawnPoint.GetPoint());
        Do("wait 2");
        Assert.NotNull(Shown(1001));
        // Assert.Equal compares the two sequences element by element in order, so only the same
        // GameObject instances, and no new ones, pass.
        Assert.Equal(trees, Scene.All().Where(g => g.name.StartsWith("NormTrees")));
        // Unity's Instantiate gives copies a "(Clone)" suffix, so an exact name shows that pooled
        // objects are handed back unchanged.
        Assert.All(trees, g => Assert.Equal("NormTrees", g.name));
    }

    /// <summary>
    /// Builds a small layout in code, bakes it into ItemsPoint.bytes and checks that the next start
    /// loads that layout.
    /// </summary>
    [Fact]
    public void TheBakedLayoutIsWhatTheNextStartLoads()
    {
        Game.Start();
        string file = Path.Combine(Application.dataPath, "Resources", "data", "system", "ItemsPoint.bytes");
        // The baked file is overwritten by the bake, so its bytes are kept and written back in the
        // finally block, even when an assertion fails.
        byte[] kept = File.ReadAllBytes(file);
        try
        {
            // Six units off the spawn on x and z keeps the tree close to the player.
            Vector3 near = GetSpawnPoint.GetPoint() + new Vector3(6, 0, 6);
            var statics = new GameObject("Rocks", typeof(WorldGroupeStaticObject));
            var rock = new GameObject("Rock");
            rock.transform.SetParent(statics.transform);
            // The rock is set 1000 units further on z than the tree; after the reload no active
            // object named Rock may be found.
            rock.transform.position = near + new Vector3(0, 0, 1000);
            var uniques = new GameObject("Trees", typeof(WorldGroupeUniqueObject));
            var tree = new GameObject("NormTrees", typeof(ResourceObject)) { tag = "NormTrees" };
            tree.transform.SetParent(uniques.transform);
            tree.transform.position = near;
            // Id 77 is how Shown finds the tree after the reload.
            tree.GetComponent<ResourceObject>().uniqueId = 77;

            // SaveWorldPosition bakes the groups in the scene, and the next Game.Start reads the
            // result.
            new GameObject("Bake", typeof(WorldCellSave)).GetComponent<WorldCellSave>().SaveWorldPosition();
            Game.Start();
            Do("wait 1");

            Assert.Equal(near, Shown(77).transform.position);
            // 1001 is absent after the reload because the new bake, which never held it, is what
            // loads.
            Assert.Null(Shown(1001));
            Assert.DoesNotContain(Scene.All(), g => g.name == "Rock" && g.activeInHierarchy);
        }
        finally
        {
            File.WriteAllBytes(file, kept);
        }
    }

    /// <summary>
    /// Any load event raised during the move fails the test; cells that are already loaded must not
    /// be announced again.
    /// </summary>
    [Fact]
    public void ALoadedCellIsNotAnnouncedAgainWhenThePlayerChangesCell()
    {
        NewGame();
        int loads = 0;
        // The listener counts only events with isLoad set, so unload events do not count.
        Events.instance.AddListener<EventUpdateWorldCell>(e => { if (e.isLoad) loads++; });

        // The player moves 250 units east on x while keeping the same y and z.
        MoveTo(UserControlPerson.instance.position + new Vector3(250, 0, 0));
        Do("wait 2");

        Assert.Equal(0, loads);
    }

    /// <summary>
    /// Three timed hits with the item 1001000 fell the tree, pay out item 3 and hide the tree until
    /// game time passes.
    /// </summary>
    [Fact]
    public void ATreeFallsToTheAxeGivesSticksAndGrowsBack()
    {
        NewGame();
        Equip(1001000);
        UniqueObject tree = Shown(1001);

        // Tapping four units up the trunk selects the tree as the target.
        TapOn(tree.transform.position + Vector3.up * 4);
        for (int hit = 0; hit < 3; hit++)
        {
            Do("click BtnAction");
            Do("wait 1.5");
            // The target's name shows in the TargetHP panel only after the first hit.
            if (hit == 0) Assert.Contains("TargetHP/textName] Tree", Do("screen"));
        }
        Do("wait 2");

        // The amount paid out varies between 1 and 3, so only the range is asserted.
        Assert.InRange(Count(3), 1, 3);
        Assert.False(tree.gameObject.activeSelf);

        // After the clock jump the same GameObject is active again, so the tree is reused rather
        // than replaced.
        PassGameTime(301);
        Assert.True(tree.gameObject.activeSelf);
    }

    /// <summary>
    /// At the start the bush is the auto target; it must be dropped both when out of reach and when
    /// it lies behind the player.
    /// </summary>
    [Fact]
    public void TheAutoTargetTakesOnlyWhatLiesBeforeThePlayer()
    {
        NewGame();
        UniqueObject bush = Shown(1003);
        // get prints the selected object's name, and Trim strips the line end.
        Assert.Equal("Bush", Do("get PanelInteraction.selectObject.name").Trim());

        // He walks off south, out of reach, then stands with his back to the bush.
        Do("set JoystickController.input 0,-1");
        Do("wait 2");
        Do("set JoystickController.input 0,0");
        // The command prints the text "null" when nothing is selected.
        Assert.Equal("null", Do("get PanelInteraction.selectObject").Trim());
        // Three units south of the bush, still facing south from the walk, the player has his back
        // to it and is within reach.
        MoveTo(bush.transform.position + new Vector3(0, 0, -3));
        Do("wait 1");
        Assert.Equal("null", Do("get PanelInteraction.selectObject").Trim());
    }

    /// <summary>
    /// The wolf reaches the player on its own; five sword hits kill it, and the kill must count
    /// once even after its cell reloads.
    /// </summary>
    [Fact]
    public void AWolfBitesThePlayerAndFallsToTheSword()
    {
        MyPlayer player = NewGame();
        Equip(1001002);
        MoveTo(new Vector3(-5000, 39.46f, 3585));
        // Twelve seconds give the wolf time to come and bite; HP below 1000 shows the bite.
        Do("wait 12");
        Assert.True(player.stats.GetStatValue(StatEnum.HP) < 1000);
        UniqueObject wolf = Shown(3002);

        for (int hit = 0; hit < 5; hit++)
        {
            Do("click BtnAction");
            Do("wait 1.5");
        }

        // One kill, two of item 15 and progress 1 on quest 2 all come from the same death.
        Assert.Equal(1, player.Kills);
        Assert.Equal(2, Count(15));
        Assert.Equal(1, player.quests.GetProgress(2).progress);
        // Six seconds later the body is hidden.
        Do("wait 6");
        Assert.False(wolf.gameObject.activeSelf);

        // Its cell unloads and loads again: the dead wolf is no second kill.
        MoveTo(new Vector3(-3110f, 40f, 3370f));
        // Moving away unloads the wolf's cell, and coming back loads it again.
        Do("wait 2");
        MoveTo(new Vector3(-5000, 39.46f, 3585));
        Do("wait 6");
        // Reloading a cell whose wolf is dead adds no progress.
        Assert.Equal(1, player.quests.GetProgress(2).progress);

        PassGameTime(301);
        Assert.True(wolf.gameObject.activeSelf);
    }

    /// <summary>
    /// Seed 5 fixes the deer's random roaming; 40 one-second samples must show both walking and
    /// sleeping.
    /// </summary>
    [Fact]
    public void ADeerRoamsAloneRunsFromThePlayerAndTakesAnArrow()
    {
        MyPlayer player = NewGame(seed: 5);
        UniqueObject deer = Shown(3001);
        var animator = deer.GetComponent<AnimalAnimator>();
        var states = new System.Collections.Generic.HashSet<AnimalAnimator.AnimState>();
        for (int s = 0; s < 40; s++)
        {
            Do("wait 1");
            // The set records each state seen at least once, with no order.
            states.Add(animator.animState);
        }
        Assert.Contains(AnimalAnimator.AnimState.WALK, states);
        Assert.Contains(AnimalAnimator.AnimState.SLEEP, states);

        Equip(1001100);
        // The shot spends item 1001101, so its count falls to 0.
        Equip(1001101);
        MoveTo(deer.transform.position + new Vector3(0, 0, -5));
        Do("click BtnAttackDistance");
        Do("wait 1");
        // The hit leaves 15 hp on the animal record of id 3001, entry 1, in the player's animal
        // data.
        Assert.Equal(15, player.animals.GetAnimal(3001, 1).hp);
        Assert.Equal(0, Count(1001101));

        states.Clear();
        for (int s = 0; s < 10; s++)
        {
            Do("wait 1");
            states.Add(animator.animState);
        }
        // After the hit the deer runs but never attacks, and the player's HP stays at 1000.
        Assert.Contains(AnimalAnimator.AnimState.RUN, states);
        Assert.DoesNotContain(AnimalAnimator.AnimState.ATTACK, states);
        Assert.Equal(1000, player.stats.GetStatValue(StatEnum.HP));
    }

    /// <summary>
    /// Opening the chest with item 1000 pays 10 to 30 gold and two stacks of items; the emptied
    /// chest hides and comes back after game time.
    /// </summary>
    [Fact]
    public void TheKeyOpensAChestOfGoldAndItemsThatComesBackLater()
    {
        MyPlayer player = NewGame();
        player.AddItem(1000, 1);
        float gold = Balance.golds;
        UniqueObject chest = Shown(2001);
        // Standing three units to the side and six back keeps the chest in view and within reach.
        MoveTo(chest.transform.position + new Vector3(-3, 0, -6));

        TapOn(chest.transform.position + Vector3.up * 0.5f);
        Do("click BtnAction");
        Do("wait 1.5");
        // The open button appears only after the action, before the chest is opened.
        Assert.Contains("(button) Canvas/PanelLoot/PanelOpen/BtnOpenCheset", Do("screen"));
        Do("click BtnOpenCheset");
        // Opening spends item 1000.
        Assert.Equal(0, Count(1000));
        string screen = Do("screen");
        // The regex needs a plus sign followed by two digits whose first is 1 to 3; together with
        // the check on the balance, this bounds the gold.
        Assert.Matches(@"PanelGold/textGoldCount\] \+[1-3][0-9]", screen);
        Do("click btnGold");
        Assert.InRange(Balance.golds - gold, 10, 30);
        Assert.Contains("(button) Canvas/PanelLoot/PanelTake/TakeAllButton", Do("screen"));
        // The loot is read from the player's chest record before the take, so it can be checked
        // against the bag afterwards.
        var loot = player.chests.GetInteractObject()[2001].items.ToList();
        Assert.Equal(2, loot.Count);
        Do("click TakeAllButton");

        Assert.False(Commands.Find("PanelLoot").activeSelf);
        // At least itemCount, not exactly, because the bag may already hold some of the same item.
        Assert.All(loot, i => Assert.True(Count(i.itemTemplateId) >= i.itemCount));
        Do("wait 2");
        Assert.False(chest.gameObject.activeSelf);
        // The emptied chest is no longer the target: the action button does not open it again.
        Do("click BtnAction", "wait 1.5");
        // The second action on the hidden chest must log no exception.
        Assert.DoesNotContain(UnityEngine.Debug.Lines, l => l.StartsWith("Exception"));
        PassGameTime(301);
        Assert.True(chest.gameObject.activeSelf);

        // A chest type with no template, or an action with no items, gives nothing.
        Assert.Empty(ParseObjects.instance.chest.GetItemSave(2));
        // A chest type with no template yields no money count.
        Assert.Equal(0, ParseObjects.instance.chest.GetMoney(2).count);
        // The inline template has an empty actions element, so GetItem finds nothing to give.
        Assert.Empty(ChestCollection.LoadFromText("<chest_templates><chest_template id=\"2\"><actions/></chest_template></chest_templates>").GetItem(2));
    }

    /// <summary>Steps back and to the side of a box at the player's feet and taps it, then the action button.</summary>
    static void OpenBoxAtFeet()
    {
        // FindObjectOfType returns the first box found, which is the one just added when only one
        // exists.
        var box = UnityEngine.Object.FindObjectOfType<DropboxController>();
        // The offset keeps the box in view and within reach for the tap.
        MoveTo(box.transform.position + new Vector3(2, 0, -5));
        TapOn(box.transform.position + Vector3.up * 0.3f);
        Do("click BtnAction");
    }

    /// <summary>
    /// The bag is sized to leave a set number of free cells; the loot window must report them and
    /// refuse takes that do not fit.
    /// </summary>
    [Fact]
    public void TheLootWindowCountsTheFreeBagCells()
    {
        MyPlayer player = NewGame();
        // The bag gets one more cell than there are stacks, so exactly one cell is free.
        player.bag.size = player.items.Items.Count + 1;
        // The box at the player's feet holds two kinds: 5 of item 3 and 2 of item 14.
        player.dropBox.Add(UserControlPerson.instance.position,
            PlayerItemsColection.ItemFoSave(3, 5).Concat(PlayerItemsColection.ItemFoSave(14, 2)).ToList());
        OpenBoxAtFeet();
        Assert.Contains("FreeSlotsCount] Free slots: 1", Do("screen"));
        // Take All is disabled because two kinds need two cells.
        Assert.False(Commands.Find("TakeAllButton").GetComponent<UnityEngine.UI.Button>().interactable);

        var icons = Commands.Find("PanelLoot/Content").GetComponentsInChildren<LootItemIconTemplate>();
        icons[0].GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        // Selecting the first icon uses up the one free cell, so the second toggle is refused and
        // stays off.
        icons[1].GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        Assert.True(icons[0].IsOn);
        Assert.False(icons[1].IsOn);
        Assert.Contains("FreeSlotsCount] Free slots: 0", Do("screen"));
        Do("click TakeAllSelect");

        // Only the selected stack moves, and the box keeps the other one.
        Assert.Equal(5, Count(3));
        Assert.Equal(0, Count(14));
        Assert.Single(player.dropBox.boxs.Values.Single().items);

        // An opened chest's two new kinds fill one row and do not fit in the cell its key leaves.
        player.AddItem(1000, 1);
        // The bag is set to exactly its stack count; spending item 1000 on the chest later frees
        // one cell.
        player.bag.size = player.items.Items.Count;
        UniqueObject chest = Shown(2001);
        MoveTo(chest.transform.position + new Vector3(-3, 0, -6));
        TapOn(chest.transform.position + Vector3.up * 0.5f);
        Do("click BtnAction");
        Do("wait 1.5");
        Do("click BtnOpenCheset");
        Do("click btnGold");
        // A content height of 100 shows the chest's two new kinds in a single row.
        Assert.Equal(100, ((RectTransform)Commands.Find("PanelLoot/Content").transform).sizeDelta.y);
        Assert.Contains("FreeSlotsCount] Free slots: 1", Do("screen"));
        // One free cell cannot take two kinds, so Take All stays off.
        Assert.False(Commands.Find("TakeAllButton").GetComponent<UnityEngine.UI.Button>().interactable);
    }

    /// <summary>Puts a building part from the bag on the first quick slot and taps it there: the building HUD opens.</summary>
    static void PickPart(int itemId)
    {
        // FindIndex returns the bag index of the first stack with the id, and the inventory names
        // its cells Item_0_ followed by that index.
        int cell = MyPlayer.instance.items.Items.FindIndex(i => i.itemInfo.itemId == itemId);
        Do("click BtnInventory");
        Do("click PanelInventory/Content/Item_0_" + cell);
        // The order matters: the bag cell is chosen first, then quick slot 0 is assigned, then the
        // option panel is closed and the quick slot tapped to open the building HUD.
        Do("click PanelInventoryFast/FastSlot0");
        Do("click PanelOption/btnClose");
        Do("click PanelFastInventory/FastSlot0");
    }

    /// <summary>
    /// Returns the first BuildBlock under the build script's parent object, which is the preview.
    /// </summary>
    static Survival.Building.BuildBlock Preview() =>
        Commands.Find("PanelBuilding").GetComponent<BuildScript>().parentObjects.GetComponentInChildren<Survival.Building.BuildBlock>();

    /// <summary>
    /// The part's ColorMesh child carries the colour that marks its state.
    /// </summary>
    static Color Tint(Component part) =>
        part.transform.Find("ColorMesh").GetComponent<MeshRenderer>().material.GetColor("_Color");

    /// <summary>
    /// Red before aiming, green on a valid spot, placed on a 4-unit grid and turned 90 degrees by
    /// one rotate, then removed in delete mode.
    /// </summary>
    [Fact]
    public void AFoundationIsAimedTurnedPlacedAndTakenDown()
    {
        MyPlayer player = NewGame();
        player.AddItem(4000000, 2);
        MoveTo(new Vector3(-5160, 39.46f, 3360));
        PickPart(4000000);
        var preview = Preview();
        Assert.Equal("WoodFoundation", preview.name);
        Assert.Equal(Color.red, Tint(preview));

        // The player looks down at the ground before him: the part stands on the grid there.
        Do("set CameraController.transform.localEulerAngles 15,0,0");
        // Two frames let the preview follow the camera's new 15-degree downward pitch.
        Do("frames 2");
        Assert.Equal(Color.green, Tint(preview));
        Vector3 at = preview.transform.position;
        // x and z must be multiples of 4 to three decimals.
        Assert.Equal(0, at.x % 4, 3);
        Assert.Equal(0, at.z % 4, 3);
        // The preview stands 4 to 16 units ahead of the player on z.
        Assert.InRange(at.z - UserControlPerson.instance.position.z, 4, 16);
        Do("click btnRotate");
        Do("click btnAccept");

        Assert.Equal(1, Count(4000000));
        Assert.Equal(1, player.Builds);
        var placed = SpawnBuildingController.instance.buildings.Single();
        Assert.Equal(at, placed.transform.position);
        // The range 89 to 90 allows for float error after one rotate.
        Assert.InRange(placed.transform.eulerAngles.y, 89, 90);
        // The placed part hides its ColorMesh.
        Assert.False(placed.transform.Find("ColorMesh").gameObject.activeSelf);

        Do("click btnDelete");
        MoveTo(UserControlPerson.instance.position + new Vector3(3, 0, 0));
        TapOn(at + Vector3.up * 0.5f);
        // In delete mode a tapped part turns blue.
        Assert.Equal(Color.blue, Tint(placed));
        // A house collider that is no part (as a part's step) takes no selection.
        var step = new GameObject("Step", typeof(BoxCollider)) { tag = "House" };
        // The step carries the House tag but no part component; tapping it must throw nothing.
        step.transform.position = at + new Vector3(0, 0.5f, -2.5f);
        TapOn(step.transform.position);
        Assert.DoesNotContain(UnityEngine.Debug.Lines, l => l.StartsWith("Exception"));
        TapOn(at + Vector3.up * 0.5f);
        TapOn(at + Vector3.up * 0.5f);
        // After the two taps the part is gone from both the spawned list and the player's saved
        // buildings.
        Assert.Empty(SpawnBuildingController.instance.buildings);
        Assert.Empty(player.buildings.buildings);
        Assert.False(placed.gameObject.activeInHierarchy);
    }

    /// <summary>Places a part on the ground before a spot, looking down, and closes the building HUD.</summary>
    static Survival.Building.BuildBlock Place(int itemId, Vector3 standAt)
    {
        // Gives one of the part, so the caller needs no stock of it.
        MyPlayer.instance.AddItem(itemId, 1);
        MoveTo(standAt);
        PickPart(itemId);
        Do("set CameraController.transform.localEulerAngles 15,0,0");
        Do("frames 2");
        // Accept places the preview where the downward look has aimed it.
        Do("click btnAccept");
        Do("click Canvas/PanelBuilding/btnClose");
        // Takes the last entry of the list as the part just placed.
        return SpawnBuildingController.instance.buildings.Last();
    }

    /// <summary>Taps a placed part from beside it and presses the action button.</summary>
    static void UsePart(Component part)
    {
        // The offset keeps the part in view and within reach before the tap.
        MoveTo(part.transform.position + new Vector3(3, 0, -6));
        TapOn(part.transform.position + Vector3.up * 0.3f);
        Do("click BtnAction");
    }

    /// <summary>
    /// A placed chest stores and returns items, a bed saves the respawn point, and a campfire
    /// flickers and is gone after game time.
    /// </summary>
    [Fact]
    public void AChestKeepsItemsABedSetsTheRespawnAndACampfireBurnsOut()
    {
        MyPlayer player = NewGame();
        player.AddItem(3, 5);
        // The quest progress is recorded so that the item moves can be shown to leave it
        // unchanged.
        int progress = player.quests.GetProgress(1).progress;
        var chest = Place(4000007, new Vector3(-5160, 39.46f, 3360));
        UsePart(chest);
        Do("wait 1.5");
        Assert.True(Commands.Find("PanelPlayerChest").activeSelf);

        var bag = Commands.Find("PanelPlayerChest/Left").GetComponentsInChildren<Survival.Interface.Game.PlayerChest.PanelPlayerChestLeftSlotTemplate>();
        // The bag slots are in the same order as player.items.Items, so the stack's index picks
        // its slot.
        Commands.Click(bag[player.items.Items.FindIndex(i => i.itemInfo.itemId == 3)].gameObject);
        Assert.Equal(0, Count(3));
        // All five go into the chest as a single stack.
        Assert.Equal(5, player.playerChest.Get(chest.uniqueId).items.Single().itemCount);
        var kept = Commands.Find("PanelPlayerChest/Right").GetComponentsInChildren<Survival.Interface.Game.PlayerChest.PanelPlayerChestRightSlotTemplate>();
        Commands.Click(kept[0].gameObject);
        Assert.Equal(5, Count(3));
        // Moving the items out and back leaves the progress of quest 1 unchanged.
        Assert.Equal(progress, player.quests.GetProgress(1).progress);

        // A full chest takes nothing more.
        for (int i = 0; i < PlayerChestManager.MAX_SIZE; i++)
            player.playerChest.Add(chest.uniqueId, PlayerItemsColection.ItemFoSave(14, 1)[0]);
        // The chest already holds MAX_SIZE entries beyond its first one; the click changes
        // nothing, and all five stay in the bag.
        Commands.Click(bag[player.items.Items.FindIndex(i => i.itemInfo.itemId == 3)].gameObject);
        Assert.Equal(5, Count(3));
        Do("click Canvas/PanelPlayerChest/btnClose");

        var bed = Place(4000006, new Vector3(-5175, 39.46f, 3360));
        UsePart(bed);
        // Using the bed must not play an attack animation.
        Assert.DoesNotContain("Attack", UserControlPerson.instance.animatorThird.currentState);
        Do("click Canvas/PanelSavePosition/btnSave");
        // The respawn point saved is the player's position at the moment of saving.
        Assert.Equal(UserControlPerson.instance.position, player.bedPosition);

        var fire = Place(4000005, new Vector3(-5190, 39.46f, 3360));
        var light = fire.GetComponentInChildren<Light>();
        Assert.True(fire.transform.Find("Flames").gameObject.activeSelf);
        float flicker = light.intensity;
        Do("wait 0.3");
        // The light's intensity changes within 0.3 s.
        Assert.NotEqual(flicker, light.intensity);
        PassGameTime(601);
        Assert.False(fire.gameObject.activeInHierarchy);
        // The burnt-out campfire leaves the list, while the chest and the bed stay.
        Assert.Equal(2, SpawnBuildingController.instance.buildings.Count);
    }

    /// <summary>
    /// Parts, the wall's link to its foundation and the build count survive a restart in the same
    /// data folder.
    /// </summary>
    [Fact]
    public void BuildingsComeBackWithTheSavedGame()
    {
        string dir = Path.Combine(Path.GetTempPath(), "survival-" + Guid.NewGuid().ToString("N"));
        NewGame(dir);
        var floor = Place(4000000, new Vector3(-5160, 39.46f, 3360));
        var wall = Place(4000001, UserControlPerson.instance.position);
        // clickObject points to the part a new one was set on, here the foundation under the wall.
        Assert.Same(floor, wall.clickObject);
        var bed = Place(4000006, new Vector3(-5175, 39.46f, 3360));
        UsePart(bed);
        Do("click Canvas/PanelSavePosition/btnSave");
        // Two frames pass after the bed's save before the layout is recorded.
        Do("frames 2");
        var saved = SpawnBuildingController.instance.buildings.Select(b => (b.name, b.transform.position, b.transform.rotation.eulerAngles.y)).ToList();

        Game.Start(dir);
        Do("click btnContinue");
        Do("wait 3");

        var loaded = SpawnBuildingController.instance.buildings;
        // Names, positions and yaw come back in the same order.
        Assert.Equal(saved, loaded.Select(b => (b.name, b.transform.position, b.transform.rotation.eulerAngles.y)));
        Assert.Same(loaded[0], loaded[1].clickObject);
        Assert.Equal(3, MyPlayer.instance.Builds);
    }

    [Fact]
    public void ARoofIsPlacedOnATurnedWall()
    {
        NewGame();
        var floor = Place(4000000, new Vector3(-5160, 39.46f, 3360));
        var wall = Place(4000001, UserControlPerson.instance.position);
        // Aimed from where Place last stood, the wall ends up turned about 90 degrees.
        Assert.InRange(wall.transform.eulerAngles.y, 89, 90);

        // Aimed from off the wall's middle, the roof meets the wall along its turned length.
        var roof = Place(4000004, new Vector3(-5159, 39.46f, 3362));
        // The roof snaps to the turned wall, as its clickObject shows.
        Assert.Equal("WoodRoof", roof.name);
        Assert.Same(wall, roof.clickObject);

        // Aimed at the foundation's top just past its middle, a roof lies on that foundation.
        var low = Place(4000004, new Vector3(-5160, 39.46f, 3359));
        // The second roof lies one unit above the foundation's position.
        Assert.Equal(floor.transform.position + Vector3.up, low.transform.position);
    }

    /// <summary>How much fog the map shows over a world point (its fog pixel's alpha).</summary>
    static float Fog(Vector3 world)
    {
        // Finds the live map panel so the fog texture can be read.
        var map = (PanelMap)Commands.Instance(typeof(PanelMap));
        float scale = 335f / 11000f, pixel = 0.36571428f;
        // Example: x = -5000 gives 5000 × 0.0304545 × 0.3657 ≈ 55.7, so column 55; z = 3360 gives
        // (140 - 102.33) × 0.3657 ≈ 13.8, so row 13; the int cast cuts toward zero, and an alpha
        // of 1 is fog while 0 is clear.
        return map.FogOfWar.sprite.texture.GetPixel((int)(-world.x * scale * pixel), (int)((-world.z * scale + 140) * pixel)).a;
    }

    /// <summary>
    /// The fog clears along the player's path and in a ring around the altar, the bed shows on the
    /// map, and the fog is saved per slot.
    /// </summary>
    [Fact]
    public void TheMapMarksTheBedClearsTheFogWhereThePlayerGoesAndKeepsItPerSlot()
    {
        string dir = Path.Combine(Path.GetTempPath(), "survival-" + Guid.NewGuid().ToString("N"));
        MyPlayer player = NewGame(dir);
        Vector3 spawn = UserControlPerson.instance.position, east = spawn + new Vector3(1100, 0, 0);
        Assert.Equal(0, Fog(spawn));
        Assert.Equal(1, Fog(east));

        MoveTo(east);
        // Just over five seconds at the new place let the fog clear there.
        Do("wait 5.1");
        Assert.Equal(0, Fog(east));
        // A point 600 units north stays fogged, so the cleared patch reaches less far than that.
        Assert.Equal(1, Fog(east + new Vector3(0, 0, 600)));

        player.bedPosition = spawn;
        Do("click btnMap");
        var bed = Commands.Find("PanelMap/Content/Bed").GetComponent<RectTransform>();
        Assert.True(bed.gameObject.activeSelf);
        // The marker uses the same map scale as Fog, without the pixel factor.
        Assert.Equal(-spawn.x * 335f / 11000f, bed.anchoredPosition.x, 2);
        Assert.False(Commands.Find("PanelMap/Content/Grave").activeSelf);
        Do("slider PanelMap/Zoom 2");
        // The zoom slider's value becomes the content's scale.
        Assert.Equal(2, Commands.Find("PanelMap/Content").transform.localScale.x);
        Do("click PanelOption/btnClose");

        // The map altar clears a wide ring around it.
        Transform altar = Commands.Find("AltarOpenMap").transform;
        // Ten units south of the altar, within reach; fog still covers 600 units north before the
        // action.
        MoveTo(altar.position - new Vector3(0, 0, 10));
        Assert.Equal(1, Fog(altar.position + new Vector3(0, 0, 600)));
        TapOn(altar.position + Vector3.up);
        Do("click BtnAction");
        Assert.Equal(0, Fog(altar.position + new Vector3(0, 0, 600)));

        Do("call SaveManager.SaveGame");
        // Slot 0 writes its fog as Save0_Map.png in the data folder.
        Assert.True(File.Exists(Path.Combine(dir, "Save0_Map.png")));
        Game.Start(dir);
        Do("click btnContinue");
        Assert.Equal(0, Fog(east));
        // After the restart the cleared area is still clear, and 1500 units further east is still
        // fogged.
        Assert.Equal(1, Fog(east + new Vector3(1500, 0, 0)));
    }

    /// <summary>
    /// Midnight adds a day and progress on quest 4; forced weather brings clouds first, then a
    /// storm with rain, and a roof stops the rain.
    /// </summary>
    [Fact]
    public void MidnightCountsADayAndRainComesWithItsCloudsAndStopsUnderCover()
    {
        MyPlayer player = NewGame();
        // At 23.95 the clock is a few game minutes from midnight, so one second is not yet enough
        // and six seconds are.
        Do("set TOD_Sky.Cycle.Hour 23.95");
        Do("wait 1");
        Assert.Equal(0, player.daysCount);
        Do("wait 5");
        Assert.Equal(1, player.daysCount);
        Assert.Equal(1, player.quests.GetProgress(4).progress);

        Do("set TOD_Weather.countWeather 3");
        // A count of 3 and a timer of 0 make the weather change on the next frame.
        Do("set TOD_Weather.timer 0");
        Do("frames 1");
        var weather = (TOD_Weather)Commands.Instance(typeof(TOD_Weather));
        // The clouds turn overcast at once, while the rain waits.
        Assert.Equal(TOD_CloudType.Overcast, weather.Clouds);
        Assert.False(weather.isRainNow);
        Do("wait 32");
        Assert.Equal(TOD_WeatherType.Storm, weather.Weather);
        RainController rain = weather.rainController;
        Assert.True(rain.intensity > 10);
        Do("wait 3");
        Assert.True(rain.sndRain.audio.isPlaying);
        // The storm cuts the fog range below 1.
        Assert.True(((AverageFPS)Commands.Instance(typeof(AverageFPS))).RangeFog < 1);

        // A roof built over the player keeps the rain off: a wall on the foundation's west edge
        // (unturned), and a roof aimed at the wall's end, at its top over the ground before it.
        Place(4000000, new Vector3(-5160, 39.46f, 3360));
        // The wall goes on the foundation's west edge, unturned, and the roof is aimed at the
        // wall's end.
        Place(4000001, new Vector3(-5161.8f, 39.46f, 3360));
        Place(4000004, new Vector3(-5162, 39.46f, 3360));
        // Standing on the foundation puts the player under the roof.
        MoveTo(new Vector3(-5160, 39.46f, 3360));
        Do("wait 1.5");
        Assert.Equal(0, rain.intensity);
        // Forty units east is out from under the roof, and the rain comes back.
        MoveTo(UserControlPerson.instance.position + new Vector3(40, 0, 0));
        Do("wait 1.5");
        Assert.True(rain.intensity > 10);
    }

    /// <summary>
    /// Below the sea the ambient light goes to 0 and returns to 1 at the spawn; the torch flickers,
    /// wears down and is swapped out when used up.
    /// </summary>
    [Fact]
    public void UnderTheSeaTheLightGoesAndALitTorchFlickersAndWearsOut()
    {
        MyPlayer player = NewGame();
        MoveTo(new Vector3(-6000, 39.46f, 3400));
        Do("frames 2");
        // Two frames after the move, the ambient multiplier is 0.
        Assert.Equal(0, TOD_Sky.Instance.Day.AmbientMultiplier);
        MoveTo(GetSpawnPoint.GetPoint());
        Do("frames 2");
        Assert.Equal(1, TOD_Sky.Instance.Day.AmbientMultiplier);

        // The first stack of item 1000012 is the torch to watch.
        PlayerItemsTemplate torch = player.items.GetItemsTemplateId(1000012)[0];
        player.EquipItem(torch, true);
        Do("frames 1");
        var lit = UnityEngine.Object.FindObjectsOfType<Torch>().Single();
        // The flame object sits beside the Torch component under the same parent.
        Assert.True(lit.transform.parent.Find("Flame").gameObject.activeSelf);
        float flicker = lit.GetComponent<Light>().intensity;
        Do("wait 0.2");
        Assert.NotEqual(flicker, lit.GetComponent<Light>().intensity);
        Do("wait 6.1");
        // About six seconds lit leave 298 durability.
        Assert.Equal(298, torch.itemDurability);

        player.items.UpdateItemDurability(torch, 1);
        Do("wait 3.1");
        Assert.Single(player.items.GetItemsTemplateId(1000012));
        // After the last bit wears out, one stack of the id remains, and the left arm no longer
        // holds the worn object.
        Assert.NotSame(torch, player.items.GetItemInSlot("LeftArm"));
    }

    /// <summary>
    /// A removed campfire's burn-out timer must not remove the next part that is given the same
    /// unique id.
    /// </summary>
    [Fact]
    public void ACampfireTakenDownLeavesNoTimerForTheNextPartWithItsNumber()
    {
        MyPlayer player = NewGame();
        var fire = Place(4000005, new Vector3(-5190, 39.46f, 3360));
        // The campfire's id is recorded so the next part can be checked for reuse of it.
        int number = fire.uniqueId;
        player.AddItem(4000000, 1);
        // Picking a foundation opens the building HUD, where delete mode is found.
        PickPart(4000000);
        Do("click btnDelete");
        MoveTo(UserControlPerson.instance.position + new Vector3(3, 0, 0));
        TapOn(fire.transform.position + Vector3.up * 0.2f);
        TapOn(fire.transform.position + Vector3.up * 0.2f);
        Do("click Canvas/PanelBuilding/btnClose");
        // The campfire is gone from the player's buildings.
        Assert.Empty(player.buildings.buildings);

        var floor = Place(4000000, new Vector3(-5160, 39.46f, 3360));
        // The new foundation gets the freed id.
        Assert.Equal(number, floor.uniqueId);
        // Of the two foundations given, one is placed and one is left.
        Assert.Equal(1, Count(4000000));
        PassGameTime(601);
        // After the campfire's burn time has passed, the foundation with the reused id is still
        // shown and listed.
        Assert.True(floor.gameObject.activeInHierarchy);
        Assert.Single(player.buildings.buildings);
    }
}
