/*
 * Plays the player's jobs in the host's scene the way a player does: mostly click, toggle, set and
 * wait commands through Do and Commands, followed by checks on panel texts, stats and components.
 * Most tests begin with NewGame and act on the MyPlayer it returns. The controller tests start
 * with Game.Start instead and work on UserControlPerson, ShootController and the like directly.
 * State is read back through MyPlayer.instance, UserControlPerson.instance and Camera.main, so
 * every test starts the game afresh before using them.
 */
using System.Linq;
using Host;
using Survival.Building;
using Survival.Interface.Game;
using Survival.Interface.Game.AfterResurrect;
using Survival.Interface.Game.Die;
using Survival.Interface.Game.Inventory;
using Survival.Interface.Game.LowHP;
using Survival.Interface.Game.NewItem;
using Survival.Interface.Game.Player;
using Survival.Interface.Game.PlayerAttacked;
using Survival.Interface.Game.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Typed;

// The player's jobs through the host's scene, as the player does them: the bag, what is worn, the
// bars and the stats that run down, the skills and the altars, death and what follows; then the
// controllers: walking, the swing, the bow, the camera, the view distance, the wall post and the
// tutorial marker.
public class PlayerTests
{
    #region through the scene

    /// <summary>
    /// Finds the object at a hierarchy path through Commands.Find and returns its T component.
    /// </summary>
    static T Get<T>(string path) where T : Component => Commands.Find(path).GetComponent<T>();

    static string Text(string path) => Get<Text>(path).text;

    /// <summary>
    /// Reads a value by a dotted path such as UserControlPerson.weaponType. The tests compare its
    /// ToString.
    /// </summary>
    static object Field(string path) => Commands.Get(path);

    /// <summary>A tap on the screen where a world point shows.</summary>
    static void TapOn(Vector3 point) => Commands.Tap(Camera.main.WorldToScreenPoint(point));

    /// <summary>
    /// Returns a stat's current value on the live player.
    /// </summary>
    static float Stat(StatEnum stat) => MyPlayer.instance.stats.GetStatValue(stat);

    #endregion

    #region the bag

    [Fact]
    public void AnItemReadsInTheChosenLanguageFoodIsEatenAndAToolTakenInHand()
    {
        MyPlayer player = NewGame();
        // Food is lowered first, so that eating later shows as a rise to 650.
        player.AddItem(1001000, 1);
        player.AddFood(-500);
        Do("click BtnInventory");

        // The axe is expected in cell Item_0_3.
        Do("click PanelInventory/Content/Item_0_3");
        Assert.Equal("Stone axe", Text("PanelInventoryInfo/textName"));
        Assert.Equal("Cuts trees.\nAttack 10\nDurability 100/100", Text("PanelInventoryInfo/textInfo"));
        // The language button on the settings tab switches the language. Reopening the item then
        // shows its info in Russian, with the same numbers.
        Do("click Tabs/ToggleSettings");
        Do("click btnLang");
        Do("click Tabs/ToggleInventory");
        Do("click PanelInventory/Content/Item_0_3");
        Assert.Equal("Рубит деревья.\nАтака 10\nПрочность 100/100", Text("PanelInventoryInfo/textInfo"));

        // Using the axe equips it in the right arm, puts its model under the StoneAxeT holder and
        // raises attack from 5 to 15, the axe's 10. Using it again undoes all three.
        Do("click btnUse");
        Assert.True(player.items.GetItemInSlotEqiped("RightArm"));
        Assert.Equal("StoneAxe", Get<EquipmentController>("Player").StoneAxeT.transform.GetChild(0).name);
        Assert.Equal(15, Stat(StatEnum.ATTACK));
        Assert.Equal("Axe", Field("UserControlPerson.weaponType").ToString());
        Assert.Equal("OneHand", Field("UserControlPerson.movementType").ToString());
        Do("click PanelInventory/Content/Item_0_3");
        Do("click btnUse");
        Assert.Equal(0, Get<EquipmentController>("Player").StoneAxeT.transform.childCount);
        Assert.Equal(5, Stat(StatEnum.ATTACK));
        Assert.Equal("Hand", Field("UserControlPerson.weaponType").ToString());

        // Item_0_0 holds food. Eating one brings food to 650 and leaves 23 in the stack, and the
        // bar shows 0.65, food over a maximum of 1000.
        Do("click PanelInventory/Content/Item_0_0");
        Do("click btnUse");
        Assert.Equal(650, Stat(StatEnum.FOOD), 0);
        Assert.Equal(0.65f, Get<SlidersController>("PanelSliders").FoodBar.fillAmount, 2);
        Assert.Equal("23", Text("PanelInventory/Content/Item_0_0/imgCount/textCount"));

        // A coat or shoes that the model has no mesh for are drawn as nothing.
        Get<EquipmentController>("Player").SetTorso("FurCoat");
        // No assertion follows these two calls, so the test passes as long as neither throws.
        Get<EquipmentController>("Player").SetFoots("FurShoes");
    }

    [Fact]
    public void ADroppedItemLiesInABoxToLootBackAndATrashedOneIsGone()
    {
        // The axe goes into a drop box and one of the two 2000701 items into the trash, after
        // which the bag holds three entries.
        MyPlayer player = NewGame();
        player.AddItem(1001000, 1);
        player.AddItem(2000701, 2);
        Do("click BtnInventory");

        Do("click PanelInventory/Content/Item_0_3");
        Do("click btnDrop");
        Do("click PanelInventory/Content/Item_0_3");
        Do("click btnTrash");
        Assert.Equal(3, player.items.Items.Count);
        Do("click PanelOption/btnClose");

        // The box lies at the player's position, so a tap on it makes it the action button's
        // target.
        var box = Object.FindObjectOfType<DropboxController>();
        Assert.Equal(UserControlPerson.instance.position, box.transform.position);
        TapOn(box.transform.position);
        Do("click BtnAction");
        // The loot panel lists one entry with a count of 1.
        Assert.Equal("1", Text("PanelLoot/Content/Template(Clone)/Count"));
        // Taking everything brings the axe back as the bag's last item. The trashed item stays
        // gone, and the emptied box is removed.
        Do("click TakeAllButton");
        Assert.Equal("StoneAxe", player.items.Items.Last().itemInfo.itemName);
        Assert.Empty(player.items.GetItemsTemplateId(2000701));
        Assert.Null(Object.FindObjectOfType<DropboxController>());
        // The emptied box is no longer the target: the action button does not open it again.
        Do("click BtnAction");
        // Debug.Lines keeps the log, so no line starting with Exception means the second action
        // raised nothing.
        Assert.DoesNotContain(UnityEngine.Debug.Lines, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void AnItemOnAQuickSlotIsUsedFromTheHud()
    {
        MyPlayer player = NewGame();
        player.AddFood(-500);
        Do("click BtnInventory");
        Do("click PanelInventory/Content/Item_0_0");
        // Clicking a quick slot while an item is selected binds that item's object id to fast slot
        // 2.
        Do("click PanelInventoryFast/FastSlot2");
        Assert.Equal(player.items.Items[0].itemObjectId, player.fastItems[2]);
        Do("click PanelOption/btnClose");

        // Using the slot from the HUD eats one, just as the bag does. Once the stack is trashed,
        // the slot hides its count.
        Do("click PanelFastInventory/FastSlot2");
        Assert.Equal(650, Stat(StatEnum.FOOD), 0);
        Assert.Equal("23", Text("PanelFastInventory/FastSlot2/imgCount/textCount"));
        Do("click BtnInventory", "click PanelInventory/Content/Item_0_0", "click btnTrash", "click PanelOption/btnClose");
        Assert.False(Get<PanelFastInventorySlot>("PanelFastInventory/FastSlot2").textCount.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ABagCellIsBoughtWithGoldAndShortGoldLeadsToTheGoldShop()
    {
        // A new cell costs bag.cost gold. With no gold the buy button is off, and the coin button
        // opens the gold shop.
        MyPlayer player = NewGame();
        Do("click BtnInventory");
        Do("click PanelInventory/Content/itemAddNew");
        Assert.Equal(player.bag.cost.ToString(), Text("PanelInventortBuyCell/textCost"));
        Assert.False(Get<Button>("PanelInventortBuyCell/buyBtn").interactable);
        Do("click btnAddCoin");
        Assert.True(Commands.Find("PanelShop/PanelShopGold").activeInHierarchy);

        // With exactly the cost in gold, the purchase goes through: the bag grows to 26, gold
        // drops to 0 and cell Item_5_0 appears.
        Balance.golds = player.bag.cost;
        Do("click Tabs/ToggleInventory");
        Do("click PanelInventory/Content/itemAddNew");
        Do("click buyBtn");
        Assert.Equal(26, player.bag.size);
        Assert.Equal(0, Balance.golds);
        Assert.True(Commands.Find("PanelInventory/Content/Item_5_0").activeInHierarchy);
    }

    [Fact]
    public void ThePlayerTabShowsWhatIsWornAndTheTally()
    {
        MyPlayer player = NewGame();
        // Item 3005000 is worn on the head. Choosing it raises defense from 0 to 3, and the tally
        // shows the new defense once the slot is clicked again.
        player.AddItem(3005000, 1);
        player.Kills = 2;
        Do("click BtnInventory");
        Do("click Tabs/TogglePlayer");
        Assert.Equal("Defense 0\nAttack 5\nDays on the island: 0\nAltars: 0 из 3\nKills: 2\nDeaths: 0\nBuildings: 0\n",
            Text("PanelPlayer/panelInfo/textInfo"));

        Do("click SlotHead");
        Do("click PanelPlayer/panelList/Content/Item_0_0");
        Assert.Equal(3, Stat(StatEnum.DEFENSE));
        Assert.True(Get<PanelPlayerEquipSlotTemplate>("SlotHead").backImage.activeSelf);
        Do("click SlotHead");
        Assert.StartsWith("Defense 3\n", Text("PanelPlayer/panelInfo/textInfo"));
    }

    [Fact]
    public void TheNothingChoiceTakesOffWhatIsWorn()
    {
        MyPlayer player = NewGame();
        // The first item in the left-arm list is worn.
        Do("click BtnInventory", "click Tabs/TogglePlayer", "click SlotLeftArm", "click PanelPlayer/panelList/Content/Item_0_0");
        Assert.True(player.items.GetItemInSlotEqiped("LeftArm"));

        // Back from another slot, the worn torch is the choice that is on.
        Do("click SlotHead", "click SlotLeftArm", "click PanelPlayer/panelList/EmptySlot");
        // EmptySlot takes the item off, and the list's toggle for it is off as well.
        Assert.False(player.items.GetItemInSlotEqiped("LeftArm"));
        Assert.False(Get<Toggle>("PanelPlayer/panelList/Content/Item_0_0").isOn);
    }

    #endregion

    #region stats, skills, altars

    [Fact]
    public void HungerRestAndRunningMoveTheBarsWhichAnItemOrAVideoRefills()
    {
        // Over 10 seconds, food falls by 3.3 while HP and energy, both lowered first, climb to
        // 403.3. The HP bar shows 0.403, HP over a maximum of 1000.
        MyPlayer player = NewGame();
        player.AddHP(-600);
        player.AddEnergy(-600);
        float food = Stat(StatEnum.FOOD);
        Do("wait 10");
        Assert.Equal(food - 3.3f, Stat(StatEnum.FOOD), 1);
        Assert.Equal(403.3f, Stat(StatEnum.HP), 1);
        Assert.Equal(403.3f, Stat(StatEnum.ENERGY), 1);
        Assert.Equal(0.403f, Get<SlidersController>("PanelSliders").HPBar.fillAmount, 3);

        food = Stat(StatEnum.FOOD);
        // Running for 10 seconds costs 4.95 food, one and a half times the 3.3 spent standing
        // still.
        Do("toggle BtnRun on");
        Do("set JoystickController.input 0,1");
        Do("wait 10");
        Do("set JoystickController.input 0,0");
        Assert.Equal(food - 4.95f, Stat(StatEnum.FOOD), 0.05f);
        // With food emptied, hunger takes about 1 HP a second, so 2 HP over 2 seconds.
        player.AddFood(-2000);
        float hp = Stat(StatEnum.HP);
        Do("wait 2");
        Assert.Equal(hp - 2, Stat(StatEnum.HP), 1);

        // The food bar's button eats the gel held; the energy bar's asks for a video, which
        // fills the bar.
        Do("click FoodAddButton");
        // One gel is eaten, which leaves 23 of item 6.
        Assert.Equal(23, player.items.GetItemCountByTemplateId(6));
        Do("click EnergyAddButton");
        Do("click panelAddStat/btnYes");
        Assert.Equal(1000, Stat(StatEnum.ENERGY));
        Assert.False(Commands.Find("panelAddStat").activeSelf);
        Assert.False(Commands.Find("EnergyAddButton").activeSelf);
        // The video is only logged, so this log line is what shows the video was requested.
        Assert.Contains("Ads stand-in: showing rewarded video", UnityEngine.Debug.Lines);
    }

    [Fact]
    public void AnAltarUnlocksASkillThatCostsEnergyAndCoolsDownOnItsButton()
    {
        MyPlayer player = NewGame();
        // The heal skill's button shows its lock until the altar is used.
        Assert.True(Commands.Find("ButtonSkill1/Locked").activeSelf);
        Transform altar = Commands.Find("AltarHeal").transform;
        // The player is placed 10 units short of the altar, and a frame runs before the tap.
        UserControlPerson.instance.position = altar.position - new Vector3(0, 0, 10);
        Do("frames 1");
        TapOn(altar.position);
        Do("click BtnAction");
        Assert.True(player.skills.GetSkillActive(SkillsEnum.Heal));
        Assert.False(Commands.Find("ButtonSkill1/Locked").activeSelf);
        // A used altar takes no second use.
        TapOn(altar.position);
        Do("click BtnAction");
        // A second use adds nothing: quest 3's progress stays at 1, and the altar's controller is
        // disabled.
        Assert.Equal(1, player.quests.GetProgress(3).progress);
        Assert.False(altar.GetComponent<AltarController>().enabled);

        player.AddHP(-500);
        // Heal fills HP to 1000 and costs 100 energy.
        Do("click ButtonSkill1");
        Assert.Equal(1000, Stat(StatEnum.HP));
        Assert.Equal(900, Stat(StatEnum.ENERGY), 0);
        Do("wait 5");
        // After 5 seconds the cooldown image is about 0.75 full, which fits 15 of 20 seconds left.
        // After 16 more seconds the cooldown has ended and the fill is 0.
        Assert.Equal(0.75f, Get<Image>("ButtonSkill1/Cooldown").fillAmount, 1);
        float energy = Stat(StatEnum.ENERGY);
        // A click during the cooldown costs no energy.
        Do("click ButtonSkill1");
        Assert.Equal(energy, Stat(StatEnum.ENERGY), 0);
        Do("wait 16");
        Assert.Equal(0, Get<Image>("ButtonSkill1/Cooldown").fillAmount);
        Assert.True(player.skills.GetSkillEnabled(SkillsEnum.Heal));

        // The fireball charges in slow motion for a second of game time, then flies.
        player.skills.SetSkillActive(SkillsEnum.Fireboll, true);
        energy = Stat(StatEnum.ENERGY);
        Do("click ButtonSkill0");
        // Time runs at half speed while the fireball charges. The 2.1-second wait covers one
        // second of game time at a scale of 0.5, after which the scale is 1 again.
        Assert.Equal(0.5f, Time.timeScale);
        Do("wait 2.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Commands.Find("Fireboll").activeSelf);
        // The fireball costs 150 energy, so the net loss lands between 149 and 150 once
        // regeneration during the charge is counted.
        Assert.InRange(Stat(StatEnum.ENERGY), energy - 150, energy - 149);

        player.skills.SetSkillActive(SkillsEnum.Speed, true);
        Do("click ButtonSkill2");
        // Speed doubles for 10 seconds, then falls back to 1.
        Assert.Equal(2f, UserControlPerson.instance.speed);
        Do("wait 10.1");
        Assert.Equal(1f, UserControlPerson.instance.speed);
    }

    [Fact]
    public void TheMapAltarOpensPartOfTheMapAndSaysSo()
    {
        // The map altar opens part of the map instead of a skill: no skill becomes active, and
        // quest 3's progress stays at 0.
        MyPlayer player = NewGame();
        Transform altar = Commands.Find("AltarOpenMap").transform;
        UserControlPerson.instance.position = altar.position - new Vector3(0, 0, 10);
        Do("frames 1");
        TapOn(altar.position);
        Do("click BtnAction");
        Assert.Equal("A part of the map is open", Text("PanelSystemMsg/textMsg"));
        Assert.Equal(0, player.skills.GetSkillActive());
        Assert.Equal(0, player.quests.GetProgress(3).progress);
    }

    #endregion

    #region death and the HUD

    [Fact]
    public void ADeadPlayerComesBackByAVideoOrAtTheSpawnLosingOnHardWhatIsNotWorn()
    {
        // Dying shows the death panel and counts one death. On normal difficulty the hard-loss
        // notice stays hidden.
        MyPlayer player = NewGame();
        player.AddHP(-2000);
        Assert.True(Commands.Find("PanelDie").activeSelf);
        Assert.False(Commands.Find("PanelDie/HardLossNotice").activeSelf);
        Assert.Equal(1, player.Deads);
        // Do returns the commands' output, and the log command shows that the video was asked for.
        // After it, HP is full and the player is out of the menu.
        Assert.Contains("Ads stand-in: showing rewarded video", Do("click btnResurrect", "log"));
        Assert.Equal(1000, Stat(StatEnum.HP));
        Assert.False(Commands.Find("PanelDie").activeSelf);
        Assert.False(player.inMenu);

        // On HARD, the second item is worn, and the player then dies at a far-off grave point.
        player = NewGame(difficult: Difficult.HARD);
        player.EquipItem(player.items.Items[1], true);
        Vector3 grave = UserControlPerson.instance.position = new Vector3(-5000, 40, 3300);
        player.AddHP(-2000);
        Assert.True(Commands.Find("PanelDie/HardLossNotice").activeSelf);
        // Respawning at the spawn point keeps the grave position in diePosition. Only the worn
        // torch stays in the bag, and the other two items go into one box at the grave.
        Do("click btnMoveToPoint");
        Assert.Equal(GetSpawnPoint.GetPoint(), UserControlPerson.instance.position);
        Assert.Equal(grave, player.diePosition);
        Assert.Equal("Torch", Assert.Single(player.items.Items).itemInfo.itemName);
        DropBox box = Assert.Single(player.dropBox.boxs.Values);
        Assert.Equal(grave, (Vector3)box.position);
        Assert.Equal(2, box.items.Count);

        Assert.True(Commands.Find("PanelAfterResurrect").activeSelf);
        // With not-show ticked, the after-resurrect panel stays hidden on the next death, and that
        // respawn goes to the bed rather than the spawn point.
        Do("toggle toggleNotShow on");
        Do("click PanelAfterResurrect/btnClose");
        player.bedPosition = new Vector3(-5100, 40, 3400);
        player.AddHP(-2000);
        Do("click btnMoveToPoint");
        Assert.Equal(player.bedPosition, UserControlPerson.instance.position);
        Assert.False(Commands.Find("PanelAfterResurrect").activeSelf);
        // Starting again from the saved data shows that the not-show choice was kept in player
        // prefs.
        Game.Start(Application.persistentDataPath);
        Assert.True(PlayerPrefsX.GetBool("NotShowPanelAfterResurrect"));
    }

    [Fact]
    public void TheHudShowsLowHealthHitsNewThingsTheTargetsHealthAndMessages()
    {
        MyPlayer player = NewGame();
        player.AddItem(1001000, 1);
        Do("frames 1");
        // A new item pops a note with its count on the next frame. Gold added to Balance is shown
        // the same way, as 30.
        Assert.Equal("1", Text("PanelNewItem/Template(Clone)/textCount"));
        Balance.golds += 30;
        Do("frames 1");
        Assert.Contains(Object.FindObjectsOfType<PanelNewItemSlotTemplate>(), s => s.textCount.text == "30");

        // The low-health overlay starts clear. A hit of 700 leaves one hit image, and over 60
        // frames the overlay peaks at about 0.7 alpha.
        Assert.Equal(0, Get<PanelLowHP>("PanelLowHP").img.color.a);
        player.PlayerAttacked(700);
        Assert.Single(Object.FindObjectsOfType<PanelPlayerAttackedImage>());
        float strongest = 0;
        for (int i = 0; i < 60; i++, EngineHost.Frame())
            strongest = Mathf.Max(strongest, Get<PanelLowHP>("PanelLowHP").img.color.a);
        Assert.Equal(0.7f, strongest, 1);
        Assert.Single(Object.FindObjectsOfType<PanelPlayerAttackedImage>());
        Do("wait 2");
        // The hit image is gone within 2 seconds.
        Assert.Empty(Object.FindObjectsOfType<PanelPlayerAttackedImage>());

        player.AddItem(2000701, 1);
        // A system message shows the localized text and is hidden again after about 3 seconds.
        WorldEvents.SystemMsg(Localization.GetText("#InventoryIsFull"));
        Assert.Equal("The bag is full", Text("PanelSystemMsg/textMsg"));
        Do("wait 3.1");
        Assert.False(Commands.Find("PanelSystemMsg").activeSelf);
    }

    #endregion

    #region faults the jobs rest on

    [Fact]
    public void WithInfiniteSkillsHealIsReadyAgainAndAChargingFireballStillFlies()
    {
        // With InfinitySkill set, heal is enabled again within two frames, and the fireball that
        // was charging still fires. Time is back to 1, and energy is 750 to 752: 1000, less 100
        // for heal and 150 for the fireball.
        MyPlayer player = NewGame();
        player.skills.SetSkillActive(SkillsEnum.Fireboll, true);
        player.skills.SetSkillActive(SkillsEnum.Heal, true);
        Do("set PanelAdmin.InfinitySkill true");

        Do("click ButtonSkill0");
        Do("click ButtonSkill1");
        Do("frames 2");
        Assert.True(player.skills.GetSkillEnabled(SkillsEnum.Heal));
        Do("wait 2.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.InRange(Stat(StatEnum.ENERGY), 750, 752);
    }

    [Fact]
    public void AWornToolTakenBackKeepsItsWearAndTheOneInHandStaysOn()
    {
        MyPlayer player = NewGame();
        // One axe is worn down to 40, dropped into a box and deleted from the bag. A second, new
        // axe is then equipped.
        PlayerItemsTemplate worn = player.AddItem(1001000, 1).Last();
        player.items.UpdateItemDurability(worn, 40);
        player.DropItem(worn);
        player.DeleteItem(worn);
        PlayerItemsTemplate held = player.AddItem(1001000, 1).Last();
        player.EquipItem(held, true);

        // Taking the box back must leave the held axe equipped at 100 and return the old one at
        // 40, with attack staying at 15.
        player.GetDropBox(player.dropBox.boxs.Values.Single());

        Assert.True(held.isEquipped);
        Assert.Equal(100, held.itemDurability);
        Assert.Equal(40, player.items.GetItemsTemplateId(1001000).Last().itemDurability);
        Assert.Equal(15, Stat(StatEnum.ATTACK));
    }

    [Fact]
    public void AMeleeHitOnAnAnimalWearsTheWeaponByOneAndShowsItsHealth()
    {
        MyPlayer player = NewGame();
        // An axe hit on the deer wears the axe from 100 to 99. The target bar then shows the
        // deer's name and 0.7 of its health.
        PlayerItemsTemplate axe = player.AddItem(1001000, 1).Last();
        player.EquipItem(axe, true);
        Transform deer = Object.FindObjectsOfType<AnimalObject>().First(a => a.name == "Deer").transform;
        UserControlPerson.instance.position = deer.position - new Vector3(0, 0, 10);
        Do("frames 1");
        TapOn(deer.position);

        Do("click BtnAction");
        Do("wait 1");
        Assert.Equal(99, axe.itemDurability);
        Assert.Equal("Deer", Text("TargetHP/textName"));
        Assert.Equal(0.7f, Get<TargetHP>("TargetHP").sliderHP.value, 2);
    }

    [Fact]
    public void AnItemWithNoTemplateLeavesTheOthersInTheBag()
    {
        MyPlayer player = NewGame();
        // The item added straight to the items list is expected in Item_0_3 and cannot be chosen.
        // The axe after it, in Item_0_4, still equips, and nothing throws.
        player.items.AddItem(99, 424242, 1);
        player.AddItem(1001000, 1);

        Do("click BtnInventory");
        Assert.False(Get<Toggle>("PanelInventory/Content/Item_0_3").interactable);
        Do("click PanelInventory/Content/Item_0_4");
        Do("click btnUse");

        Assert.True(Get<PanelInventoySlotTemplate>("PanelInventory/Content/Item_0_4").IsEqiped.activeSelf);
        Assert.DoesNotContain(UnityEngine.Debug.Lines, l => l.StartsWith("Exception"));
    }

    #endregion

    #region the controllers

    [Fact]
    public void TheJoystickWalksThePlayerAtItsWalkingSpeedTheWayTheCameraLooks()
    {
        // The player starts in a menu, so a second of joystick input moves nothing until inMenu is
        // cleared.
        Game.Start();
        UserControlPerson player = UserControlPerson.instance;
        Vector3 start = player.position;
        // The camera faces +x, so pushing the joystick forward walks along +x. One second covers
        // SPEED_WALK units, and the body turns to face right.
        Camera.main.transform.rotation = Quaternion.Euler(0, 90, 0);
        player.joystick.input = new Vector2(0, 1);

        EngineHost.Run(1f);
        Assert.Equal(start, player.position);

        MyPlayer.instance.inMenu = false;
        EngineHost.Run(1f);
        Assert.True(player.isMovig);
        Assert.Equal(Stat(StatEnum.SPEED_WALK), player.position.x - start.x, 2);
        Assert.Equal(start.z, player.position.z, 2);
        Assert.True(Vector3.Angle(Vector3.right, player.transform.forward) < 0.1f);

        // Releasing the joystick stops the walk even with running set, and the animator returns to
        // FreeIdle.
        player.joystick.OnPointerUp(null);
        player.isRunning = true;
        EngineHost.Frame();
        Assert.False(player.isMovig);
        Assert.Equal("FreeIdle", player.animatorThird.currentState);
    }

    [Fact]
    public void WhatTheHandsHoldDecidesTheSwingAndTheStance()
    {
        Game.Start();
        UserControlPerson player = UserControlPerson.instance;
        MyPlayer.instance.inMenu = false;

        // With the axe in hand, both the third-person and first-person animators play AxeAttack.
        var axe = MyPlayer.instance.AddItem(1001000, 1).Last();
        MyPlayer.instance.EquipItem(axe, true);
        player.AttackButtonClick();
        Assert.Equal("AxeAttack", player.animatorThird.currentState);
        Assert.Equal("AxeAttack", player.animatorFirst.currentState);

        // The bow takes both hands: the axe is unequipped first, then the bow equipped.
        MyPlayer.instance.EquipItem(MyPlayer.instance.AddItem(1001100, 1).Last(), true);
        Assert.False(axe.isEquipped);
        // The bow attack holds BowAttack across a frame until SetAttackAnimFalse ends it, and the
        // stance then becomes TwoHandIdle.
        player.AttackButtonClick();
        Assert.Equal("BowAttack", player.animatorThird.currentState);
        EngineHost.Frame();
        Assert.Equal("BowAttack", player.animatorThird.currentState);
        player.SetAttackAnimFalse();
        EngineHost.Frame();
        Assert.Equal("TwoHandIdle", player.animatorThird.currentState);

        // With nothing in hand, the swing is HandAttack.
        MyPlayer.instance.UnEquipAll();
        player.AttackButtonClick();
        Assert.Equal("HandAttack", player.animatorThird.currentState);
    }

    [Fact]
    public void TheBowShootsTheQuiversArrowsOneAtATime()
    {
        NewGame();
        MyPlayer.instance.EquipItem(MyPlayer.instance.AddItem(1001100, 1).Last(), true);
        // A bow with no arrows in the quiver cannot shoot.
        Assert.False(ShootController.instance.CanAttack());

        var arrows = MyPlayer.instance.AddItem(1001101, 2).Last();
        MyPlayer.instance.EquipItem(arrows, true);
        Assert.True(ShootController.instance.CanAttack());

        Camera.main.transform.rotation = Quaternion.Euler(0, 180, 0); // away from the bush ahead
        // Each shot spends one arrow. Over one second, the bullet travels its speed in units along
        // the camera's forward.
        Do("click BtnAttackDistance");
        var bullet = Object.FindObjectsOfType<Bullet>().Single();
        Assert.True(bullet.isMove);
        Assert.Equal(1001101, bullet.itemId);
        Assert.Equal(1, arrows.itemCount);
        Vector3 from = bullet.transform.position;
        Do("wait 1");
        Assert.Equal(bullet.speed, Vector3.Dot(bullet.transform.position - from, Camera.main.transform.forward), 0);

        // The second shot uses the last arrow, which empties the quiver slot and removes the
        // arrows from the bag, so no further shot is possible.
        Do("click BtnAttackDistance");
        Assert.Equal(2, Object.FindObjectsOfType<Bullet>().Length);
        Assert.Null(MyPlayer.instance.items.GetItemInSlot("Quiver"));
        Assert.Empty(MyPlayer.instance.items.GetItemsTemplateId(1001101));
        Assert.False(ShootController.instance.CanAttack());
    }

    [Fact]
    public void TheCameraSwitchShowsOneRigAndMovesTheTutorialOnOncePerRun()
    {
        Game.Start();
        UserControlPerson player = UserControlPerson.instance;
        int steps = 0;
        // Counts the tutorial's next-step events raised by camera switches.
        Events.instance.AddListener<EventTutorialNextStep>(e => steps++);

        // Going to first person and back raises one step in all. After ResetSteps, choosing third
        // person again raises none, while switching to first person raises one.
        player.SetCamera(true);
        Assert.True(player.isFirst);
        Assert.True(player.firstPerson.activeSelf);
        Assert.False(player.thirdPerson.activeSelf);
        player.SetCamera(false);
        Assert.False(player.firstPerson.activeSelf);
        Assert.True(player.thirdPerson.activeSelf);
        Assert.Equal(1, steps);

        player.ResetSteps();
        player.SetCamera(false);
        Assert.Equal(1, steps);
        player.SetCamera(true);
        Assert.Equal(2, steps);

        // Once tutorialQuest is set, a camera switch no longer moves the tutorial on.
        MyPlayer.instance.tutorial.tutorialQuest = true;
        player.ResetSteps();
        player.SetCamera(false);
        Assert.Equal(2, steps);
    }

    [Fact]
    public void AutoDistanceShortensTheViewWhileFramesAreSlow()
    {
        Game.Start();
        MyGameManager.autoDistance = true;
        var fps = Object.FindObjectOfType<AverageFPS>();
        int start = MyGameManager.cameraDistance;
        // At the normal frame time of 1/30 second the distance stays the same. At 0.1 second a
        // frame, 10 frames a second, two seconds lower it by one step, and the far clip plane
        // follows.
        EngineHost.Run(3f);
        Assert.Equal(start, MyGameManager.cameraDistance);
        try
        {
            EngineHost.FrameTime = 0.1f;
            EngineHost.Run(2f);
            Assert.Equal(start - fps.step, MyGameManager.cameraDistance);
            Assert.Equal(start - fps.step, Camera.main.farClipPlane);
        }
        finally
        {
            // The frame time is restored in finally, so other tests keep running at 30 frames a
            // second.
            EngineHost.FrameTime = 1f / 30f;
        }
    }

    [Fact]
    public void WallsMeetingAtOneSpotDrawOnePost()
    {
        Game.Start();
        // Builds a beam at x and updates it, so its post is drawn or hidden against the beams
        // already there.
        WallBeam Beam(float x)
        {
            var go = new GameObject("Beam", typeof(WallBeam), typeof(MeshRenderer));
            go.transform.position = new Vector3(x, 0, 0);
            go.GetComponent<WallBeam>().UpdateBeam();
            return go.GetComponent<WallBeam>();
        }
        var a = Beam(0);
        // Two beams at 0 draw one post, on the first beam, while the beam at 4 draws its own.
        // Deactivating the first beam makes the second draw the post.
        var b = Beam(0);
        var c = Beam(4);
        Assert.True(a.GetComponent<MeshRenderer>().enabled);
        Assert.False(b.GetComponent<MeshRenderer>().enabled);
        Assert.True(c.GetComponent<MeshRenderer>().enabled);

        a.gameObject.SetActive(false);
        Assert.True(b.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void TheTargetMarkerReportsOnceWhenThePlayerComesWithinReach()
    {
        MyPlayer player = NewGame();
        // The tutorial is switched off, so the marker reports without it.
        player.tutorial.tutorialQuest = false;
        var marker = Get<TargetUI>("TargetUI");
        int found = 0;
        Events.instance.AddListener<EventTargetFind>(e => found++);

        Vector3 ahead = Camera.main.transform.position + Camera.main.transform.forward * 100;
        marker.SetTargetPosition(ahead);
        EngineHost.Frame();
        Assert.Equal(0, found);
        // A target 100 units straight ahead puts the marker at the screen's centre, and the player
        // is still too far away to raise an event.
        Assert.Equal(new Vector3(Screen.width / 2f, Screen.height / 2f, 0), marker.transform.position);

        // The player is moved to within ATTACK_RANGE less 5 of the point, and 2 units below it.
        // One second of frames then raises EventTargetFind once and hides the marker.
        UserControlPerson.instance.position = ahead - new Vector3(0, 2, Stat(StatEnum.ATTACK_RANGE) - 5);
        EngineHost.Run(1f);
        Assert.Equal(1, found);
        Assert.False(marker.gameObject.activeSelf);
    }

    #endregion
}
