// The start program: the game scene's canvas: the main menu, the HUD, the pause menu with its tabs,
// and the windows that the game opens. Buttons call what a scene's buttons call.
using System.Linq;
using Survival.Interface;
using Survival.Interface.Game;
using Survival.Interface.Game.AfterResurrect;
using Survival.Interface.Game.Building;
using Survival.Interface.Game.Craft;
using Survival.Interface.Game.Die;
using Survival.Interface.Game.Inventory;
using Survival.Interface.Game.LowHP;
using Survival.Interface.Game.NewItem;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Player;
using Survival.Interface.Game.PlayerAttacked;
using Survival.Interface.Game.PlayerChest;
using Survival.Interface.Game.Quests;
using Survival.Interface.Game.Settings;
using Survival.Interface.Game.Shop;
using Survival.Interface.Game.Tutorial;
using Survival.Interface.Menu;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scene
    {
        /// <summary>The layer that takes taps on the world (the game's PanelInteraction).</summary>
        public static PanelInteraction TapLayer;

        /// <summary>
        /// Builds the canvas's contents in a fixed order, because later steps depend on earlier
        /// ones. BuildWindows looks up HUD controls with Named and uses the quest row that
        /// BuildOption made through BuildQuests. BuildAdmin finds PanelSettings by name, and
        /// BuildOffers finds the HUD by name.
        /// </summary>
        static GameObject BuildCanvas(GameObject camera, GameObject player)
        {
            // The canvas is a top object, so it and everything built under it stay inactive until
            // Build switches the tops on after wiring; the EventSystem sits on the same object.
            var canvas = Top("Canvas", typeof(Canvas), typeof(EventSystem));

            // The HUD comes first: the menu hides it and the menu's Start needs the game's Start calls made.
            var option = BuildOption(canvas);
            // BuildHud is given the option panel because the HUD's inventory, build, map and
            // settings buttons all call its ShowGroup.
            var hud = BuildHud(canvas, player, option);
            // The menu receives the HUD as the panel it shows for play, and the option panel for
            // its own settings button.
            BuildMenu(canvas, camera, hud, option);
            // Named reads every object of the scene, active or not, so the lookups in BuildWindows
            // find the inactive HUD children built just above.
            BuildWindows(canvas);
            BuildOffers(canvas);
            return canvas;
        }

        #region slot templates

        /// <summary>An inactive slot template: the slot component with its toggle (or button) calling method.</summary>
        static RectTransform SlotTpl<T>(GameObject parent, string name, string method, bool toggle = true) where T : SlotTemplate
        {
            // The slot's control sits on the slot's own object, next to its Image and T; the other
            // control field stays null here and is settled after wiring by EmptySlotControls.
            var go = Child(parent, name, typeof(Image), toggle ? typeof(Toggle) : typeof(Button), typeof(T));
            var slot = go.GetComponent<T>();
            // The count stands inside its badge, which the slot hides when it has no count to show.
            slot.imgCount = Child<Image>(go, "imgCount");
            slot.textCount = Txt(slot.imgCount.gameObject, "textCount");
            if (toggle)
            {
                // The persistent call is bound by method name to the slot itself, so T must have a
                // method of that name.
                slot._thisToogle = go.GetComponent<Toggle>();
                slot._thisToogle.onValueChanged.AddPersistentListener(slot, method);
            }
            else
            {
                slot._thisBtn = go.GetComponent<Button>();
                slot._thisBtn.onClick.AddPersistentListener(slot, method);
            }
            // Child returned the slot active; it is switched off here so it serves as a template,
            // and callers that use a slot in place switch it back on.
            go.SetActive(false);
            return (RectTransform)go.transform;
        }

        /// <summary>
        /// A slot works by its own toggle or button; the control it lacks is left empty in the scene,
        /// where the engine's reference filling has put a placeholder child.
        /// </summary>
        static void EmptySlotControls()
        {
            // Runs from AfterWiring, after the engine has filled every null field, including the
            // control field that SlotTpl left empty.
            foreach (var slot in All().SelectMany(g => g.GetComponents<SlotTemplate>()))
            {
                // A placeholder is recognised by two tests: it is a direct child of the slot, and
                // it carries the field's name. The control that SlotTpl set fails the first test,
                // because it lies on the slot's own object.
                if (slot._thisBtn != null && slot._thisBtn.transform.parent == slot.transform && slot._thisBtn.name == "_thisBtn")
                {
                    // DestroyImmediate removes the placeholder at once, so it is gone before Build
                    // activates the top objects straight after AfterWiring.
                    Object.DestroyImmediate(slot._thisBtn.gameObject);
                    // The field is cleared so the slot sees that it has no control of this kind.
                    slot._thisBtn = null;
                }
                if (slot._thisToogle != null && slot._thisToogle.transform.parent == slot.transform && slot._thisToogle.name == "_thisToogle")
                {
                    Object.DestroyImmediate(slot._thisToogle.gameObject);
                    slot._thisToogle = null;
                }
            }
        }

        /// <summary>The content grid and the inactive template of a scroll box.</summary>
        static void Box(FillScrollBox box, RectTransform template, int columns = 5)
        {
            // The content grid is created under the box's own object; constraintCount is the
            // number of columns, five unless the caller passes another number.
            box.panelContentRectTransform = (RectTransform)Child(box.gameObject, "Content", typeof(GridLayoutGroup)).transform;
            box.panelContentRectTransform.GetComponent<GridLayoutGroup>().constraintCount = columns;
            // The template arrives already inactive from SlotTpl.
            box.panelTemplateRectTransform = template;
        }

        #endregion

        static GameObject BuildHud(GameObject canvas, GameObject player, PanelOption option)
        {
            // The HUD is an active child of the canvas; BuildMenu hands it to PanelMenu as
            // panelMain.
            var hud = Child(canvas, "HUD");
            var interaction = Child(hud, "PanelInteraction", typeof(Image), typeof(PanelInteraction)).GetComponent<PanelInteraction>();
            // Kept in the public static TapLayer so code outside the scene build can reach the
            // layer that takes world taps.
            TapLayer = interaction;
            interaction._player = player;
            // includeInactive is true because the player is a top object and stays inactive until
            // Build ends, so a search that skipped inactive objects would miss its AutoTarget
            // child.
            interaction.autoTarget = player.GetComponentInChildren<AutoTarget>(true);
            var joystick = Child(hud, "Joystick", typeof(Image), typeof(JoystickController));
            // The action button both calls the panel's BtnActionClick and is stored on the panel,
            // which also gets the button's cooldown image.
            var btnAction = Btn(hud, "BtnAction", interaction, "BtnActionClick");
            interaction.btnAction = btnAction;
            interaction.imgActionCD = Child<Image>(btnAction.gameObject, "imgActionCD");
            // The distance-attack button calls the player's UserControlPerson directly, not
            // through the interaction panel.
            Btn(hud, "BtnAttackDistance", player.GetComponent<UserControlPerson>(), "AttackDistanceButtonClick");
            var run = Tgl(hud, "BtnRun", null, null);
            // A runtime listener, not a persistent call: it reads UserControlPerson.instance at
            // each change rather than when the scene is built.
            run.onValueChanged.AddListener(on => UserControlPerson.instance.isRunning = on);
            // BtnJump carries no call; it exists so the tutorial controller can find it by name in
            // BuildWindows.
            Btn(hud, "BtnJump", null, null);
            var control = player.GetComponent<UserControlPerson>();
            Tgl(hud, "BtnSwitchCamera", control, "SetCamera");

            // Each add-stat button calls its own handler and its object is stored, so the panel
            // can show or hide it. The confirmation panel starts hidden and holds its yes and no
            // buttons.
            var sliders = Child(hud, "PanelSliders", typeof(SlidersController)).GetComponent<SlidersController>();
            sliders.HPAddButton = Btn(sliders.gameObject, "HPAddButton", sliders, "AddHPButton").gameObject;
            sliders.FoodAddButton = Btn(sliders.gameObject, "FoodAddButton", sliders, "AddFoodButton").gameObject;
            sliders.EnergyAddButton = Btn(sliders.gameObject, "EnergyAddButton", sliders, "AddEnergyButton").gameObject;
            sliders.panelAddStat = Inactive(Child(sliders.gameObject, "panelAddStat"));
            Btn(sliders.panelAddStat, "btnYes", sliders, "BtnAddStatYes");
            Btn(sliders.panelAddStat, "btnNo", sliders, "BtnAddStatNo");

            // The map and the skills lie with the settings button, which the tutorial shows at its end.
            var settings = Btn(hud, "BtnSettings", option, "ShowGroup", 6).gameObject;
            // The skills panel is a child of the settings button, so it shows and hides together
            // with it.
            var skills = Child(settings, "PanelSkills", typeof(SkillsController)).GetComponent<SkillsController>();
            // Three skill buttons pass their index, 0, 1 or 2, to SkillButtonClick; each holds a
            // Cooldown image and a Locked marker.
            skills.ButtonSkill = Enumerable.Range(0, 3).Select(i =>
            {
                var b = Btn(skills.gameObject, "ButtonSkill" + i, skills, "SkillButtonClick", i).gameObject;
                Child(b, "Cooldown", typeof(Image));
                Child(b, "Locked");
                return b;
            }).ToArray();

            var fast = Child(hud, "PanelFastInventory");
            // Six HUD fast slots are button slots (toggle false) with ids 0 to 5, switched back on
            // after SlotTpl left them off.
            var fastSlots = Enumerable.Range(0, 6).Select(i =>
            {
                var slot = SlotTpl<PanelFastInventorySlot>(fast, "FastSlot" + i, "ClickSlot", false).GetComponent<PanelFastInventorySlot>();
                slot.slotId = i;
                slot.gameObject.SetActive(true);
                return slot;
            }).ToArray();
            // Kept for BeforeWiring, which gives these HUD slots to the inventory's
            // PanelInventoryFast as fastInventoryslot.
            FastHudSlots = fastSlots;

            // The ShowGroup argument is an index into BuildOption's tab names: 1 is Inventory, 2
            // Craft, 5 Map and 6 Settings. So BtnBuild opens the Craft tab and btnMap the Map tab.
            Btn(fast, "BtnInventory", option, "ShowGroup", 1);
            Btn(hud, "BtnBuild", option, "ShowGroup", 2);
            Btn(settings, "btnMap", option, "ShowGroup", 5);

            Child(hud, "TargetHP", typeof(TargetHP));
            Child(hud, "PanelLowHP", typeof(PanelLowHP));
            var attacked = Child(hud, "PanelPlayerAttacked", typeof(PanelPlayerAttacked)).GetComponent<PanelPlayerAttacked>();
            // The attacked-indicator template is an Image with its component, kept inactive.
            attacked.template = Inactive(Child(attacked.gameObject, "Template", typeof(Image), typeof(PanelPlayerAttackedImage))).GetComponent<PanelPlayerAttackedImage>();
            var newItem = Child(hud, "PanelNewItem", typeof(PanelNewItem)).GetComponent<PanelNewItem>();
            // The new-item template's own Animator is stored as its anim before the template is
            // switched off.
            var newItemTpl = Child(newItem.gameObject, "Template", typeof(Image), typeof(Animator), typeof(PanelNewItemSlotTemplate));
            newItemTpl.GetComponent<PanelNewItemSlotTemplate>().anim = newItemTpl.GetComponent<Animator>();
            newItem.template = Inactive(newItemTpl);
            Child(hud, "PanelSystemMsg", typeof(PanelSystemMsg));
            Child(hud, "TargetUI", typeof(Image), typeof(TargetUI));
            // The no-ads countdown: its panel with the timer and the button to the offer that removes ads.
            var noAds = Child(hud, "NoAdsOffer", typeof(NoAdsOffer)).GetComponent<NoAdsOffer>();
            // The no-ads panel starts hidden; its timer text and button sit inside it.
            noAds.panel = Inactive(Child(noAds.gameObject, "panel"));
            noAds.textTimer = Txt(noAds.panel, "textTimer");
            Btn(noAds.panel, "btnNoAds", noAds, "BtnNoAdsClick");

            // The building panel is a child of the canvas, not of the HUD, so hiding the HUD does
            // not hide it. It starts inactive, with BuildScript and PanelBuilding on the same
            // object.
            var building = Inactive(Child(canvas, "PanelBuilding", typeof(BuildScript), typeof(PanelBuilding)));
            var build = building.GetComponent<BuildScript>();
            build.btnAccept = Btn(building, "btnAccept", build, "AcceptMoveObject");
            build.btnRotate = Btn(building, "btnRotate", build, "RotateMoveObject");
            // The delete button passes the fixed string "delete" to SetBuildType.
            build.btnDelete = Btn(building, "btnDelete", build, "SetBuildType", "delete");
            Btn(building, "btnClose", building.GetComponent<PanelBuilding>(), "Hide");
            return hud;
        }

        /// <summary>
        /// Two separate sets of six: FastSlots are the slots in the inventory tab; FastHudSlots are
        /// the slots on the HUD.
        /// </summary>
        static PanelInventoryFastSlot[] FastSlots;
        static PanelFastInventorySlot[] FastHudSlots;

        static PanelOption BuildOption(GameObject canvas)
        {
            // The pause menu starts inactive and is opened through ShowGroup calls.
            var go = Inactive(Child(canvas, "PanelOption", typeof(PanelOption)));
            var option = go.GetComponent<PanelOption>();
            Btn(go, "btnClose", option, "Hide");
            // The order of these names fixes the tab indexes. toggleGroup, toggleTextGroup and
            // panelGroup are all filled in this order, and the numbers passed to ShowGroup refer
            // to it.
            var names = new[] { "Player", "Inventory", "Craft", "Quests", "Shop", "Map", "Settings" };
            option.toggleGroup = new Toggle[names.Length];
            option.toggleTextGroup = new GameObject[names.Length];
            option.panelGroup = new GameObject[names.Length];
            var tabs = Child(go, "Tabs", typeof(ToggleGroup));
            for (int i = 0; i < names.Length; i++)
            {
                var toggle = Tgl(tabs, "Toggle" + names[i], option, "ToogleOnValueChanged");
                option.toggleGroup[i] = toggle;
                // All seven tab toggles share one ToggleGroup, so only one tab is on at a time.
                toggle.group = tabs.GetComponent<ToggleGroup>();
                option.toggleTextGroup[i] = Child(toggle.gameObject, "Text");
                // Only tabs 1 to 3 also get a pointer-click trigger: 1 calls ToogleInventoryClick,
                // 2 ToogleCraftClick and 3 ToogleTaskClick. These calls come on a click, in
                // addition to the value-change call.
                if (i >= 1 && i <= 3)
                    toggle.gameObject.AddComponent<EventTrigger>().onPointerClick.AddPersistentListener(option,
                        i == 1 ? "ToogleInventoryClick" : i == 2 ? "ToogleCraftClick" : "ToogleTaskClick");
            }
            // The Inventory tab starts selected without notify, so ToogleOnValueChanged is not
            // called while the scene is built.
            option.toggleGroup[1].SetIsOnWithoutNotify(true);
            // Each builder returns its panel's root object, which is placed at the index of its
            // tab.
            option.panelGroup[0] = BuildPlayerPanel(go);
            option.panelGroup[1] = BuildInventory(go);
            option.panelGroup[2] = BuildCraft(go);
            // The quests builder gets PanelOption so the tutorial's quest row can point at it.
            option.panelGroup[3] = BuildQuests(go, option);
            option.panelGroup[4] = BuildShop(go);
            option.panelGroup[5] = BuildMap(go);
            option.panelGroup[6] = BuildSettings(go);
            return option;
        }

        static GameObject BuildPlayerPanel(GameObject option)
        {
            var go = Child(option, "PanelPlayer", typeof(PanelPlayer));
            var panel = go.GetComponent<PanelPlayer>();
            var group = go.AddComponent<ToggleGroup>();
            // The template's toggle joins the panel's ToggleGroup, as the empty slot does below;
            // the equipment slots use a separate group.
            Box(panel, SlotTpl<PanelPlayerSlotTemplate>(go, "Template", "BtnClick"));
            panel.panelTemplateRectTransform.GetComponent<Toggle>().group = group;
            var slotGroup = Child(go, "EquipSlots", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
            // allowSwitchOff lets every equipment slot be off at once, so a selection can be
            // cleared.
            slotGroup.allowSwitchOff = true;
            panel.panelList = Child(go, "panelList");
            // Box created the content under the panel; this moves it into panelList and keeps its
            // local layout (worldPositionStays false).
            panel.panelContentRectTransform.SetParent(panel.panelList.transform, false);
            panel.panelInfo = Child(go, "panelInfo");
            panel.textInfo = Txt(panel.panelInfo, "textInfo");
            // The empty slot comes from the same builder as the template, but it stays active and
            // sits in panelList.
            panel.emptySlot = SlotTpl<PanelPlayerSlotTemplate>(panel.panelList, "EmptySlot", "BtnClick").GetComponent<PanelPlayerSlotTemplate>();
            panel.emptySlot.gameObject.SetActive(true);
            panel.emptySlot._thisToogle.group = group;
            // Nine equipment slots each get their slotName; showCount is true only for Quiver and
            // LeftArm.
            var slots = new[] { "Head", "Head2", "Body", "HightLeg", "BottomLeg", "RightArm", "LeftArm", "BothArm", "Quiver" };
            panel.EquipSlot = slots.Select(s =>
            {
                var slot = SlotTpl<PanelPlayerEquipSlotTemplate>(go, "Slot" + s, "BtnClick").GetComponent<PanelPlayerEquipSlotTemplate>();
                slot.slotName = s;
                slot.showCount = s == "Quiver" || s == "LeftArm";
                slot._thisToogle.group = slotGroup;
                slot.gameObject.SetActive(true);
                return slot;
            }).ToArray();
            return go;
        }

        static GameObject BuildInventory(GameObject option)
        {
            var go = Child(option, "PanelInventory", typeof(PanelInventory));
            var panel = go.GetComponent<PanelInventory>();
            Box(panel, SlotTpl<PanelInventoySlotTemplate>(go, "Template", "BtnClick"));
            var itemGroup = go.AddComponent<ToggleGroup>();
            // allowSwitchOff lets the inventory have no item selected.
            itemGroup.allowSwitchOff = true;
            panel.panelTemplateRectTransform.GetComponent<Toggle>().group = itemGroup;
            panel.btnUse = Btn(go, "btnUse", panel, "ClickBtnUse");
            panel.btnDrop = Btn(go, "btnDrop", panel, "ClickBtnDrop");
            panel.btnTrash = Btn(go, "btnTrash", panel, "ClickBtnTrash");
            var info = Child(go, "PanelInventoryInfo", typeof(PanelInventoryInfo));
            // The buy-cell panel starts hidden; the itemAddNew button opens it by calling Show.
            var buyCell = Inactive(Child(go, "PanelInventortBuyCell", typeof(PanelInventortBuyCell)));
            var buy = buyCell.GetComponent<PanelInventortBuyCell>();
            buy.buyBtn = Btn(buyCell, "buyBtn", buy, "BtnBuy");
            buy.btnAddCoin = Btn(buyCell, "btnAddCoin", buy, "AddCoin").gameObject;
            Btn(buyCell, "btnClose", buy, "Hide");
            // itemAddNew is made inside the content grid, so it is laid out among the item slots.
            panel.itemAddNew = Btn(panel.panelContentRectTransform.gameObject, "itemAddNew", buy, "Show").transform;
            var fast = Child(go, "PanelInventoryFast", typeof(PanelInventoryFast)).GetComponent<PanelInventoryFast>();
            // The six fast slots of the inventory tab are button slots with ids 0 to 5; the same
            // array goes to PanelInventoryFast.fastSlots.
            FastSlots = Enumerable.Range(0, 6).Select(i =>
            {
                var slot = SlotTpl<PanelInventoryFastSlot>(fast.gameObject, "FastSlot" + i, "ClickSlot", false).GetComponent<PanelInventoryFastSlot>();
                slot.slotId = i;
                slot.gameObject.SetActive(true);
                return slot;
            }).ToArray();
            fast.fastSlots = FastSlots;
            return go;
        }

        static GameObject BuildCraft(GameObject option)
        {
            var go = Child(option, "PanelCraft", typeof(PanelCraft));
            var craft = go.GetComponent<PanelCraft>();
            var recipe = Child(go, "PanelCraftRecipe", typeof(PanelCraftRecipe)).GetComponent<PanelCraftRecipe>();
            var page = Child(recipe.gameObject, "PageTemplate", typeof(PanelCraftPage), typeof(ToggleGroup));
            for (int i = 0; i < 20; i++)
            {
                var slot = SlotTpl<PanelCraftSlotTemplate>(page, "Slot" + i, "BtnClick");
                slot.GetComponent<Toggle>().group = page.GetComponent<ToggleGroup>();
                slot.gameObject.SetActive(true);
            }
            recipe.panelCraftPageTemplate = (RectTransform)Inactive(page).transform;
            // The detail panel craftInfo starts inactive; btnInfo calls ShowInfo, and the btnClose
            // inside it calls HideInfo.
            var info = Child(go, "PanelCraftRecipeInfo", typeof(PanelCraftRecipeInfo)).GetComponent<PanelCraftRecipeInfo>();
            info.craftInfo = Inactive(Child(go, "PanelCraftInfo", typeof(PanelCraftInfo))).GetComponent<PanelCraftInfo>();
            info.imgCount = Child<Image>(info.gameObject, "imgCount");
            info.textCount = Txt(info.imgCount.gameObject, "textCount");
            Btn(info.gameObject, "btnInfo", info, "ShowInfo");
            Btn(info.craftInfo.gameObject, "btnClose", info, "HideInfo");
            // Four recipe types with one toggle each, named Toggle_ followed by the type, all
            // calling SetSelectType. They share a group, and tools (index 0) starts on without
            // notify.
            craft.recipeTypes = new[] { "tools", "weapons", "clothes", "buildings" };
            craft.toggleType = craft.recipeTypes.Select(t => Tgl(go, "Toggle_" + t, craft, "SetSelectType")).ToArray();
            var typeGroup = go.AddComponent<ToggleGroup>();
            foreach (var t in craft.toggleType) t.group = typeGroup;
            craft.toggleType[0].SetIsOnWithoutNotify(true);
            // The tools hold the axe that the tutorial's step 8 asks for.
            craft.toggleType[0].gameObject.AddComponent<EventTrigger>().onPointerClick.AddPersistentListener(option.GetComponent<PanelOption>(), "ToogleCraftWeaponClick");
            craft.btnPrev = Btn(go, "btnPrev", craft, "BtnPrevClick");
            craft.btnNext = Btn(go, "btnNext", craft, "BtnNextClick");
            craft.btnCraft = Btn(go, "btnCraft", craft, "BtnCraftClick");
            return go;
        }

        static GameObject BuildQuests(GameObject option, PanelOption panelOption)
        {
            var go = Child(option, "PanelQuests", typeof(PanelQuests));
            var quests = go.GetComponent<PanelQuests>();
            quests.Content = (RectTransform)Child(go, "Content").transform;
            // The row template carries a reward of 0 and stays inactive.
            quests.Template = Inactive(QuestRow(go, "Template", 0));
            // The tutorial's quest row is active inside Content and passes 50 as its reward.
            var tutorial = QuestRow(quests.Content.gameObject, "QuestTutorial", 50);
            tutorial.GetComponent<QuestTemplate>().option = panelOption;
            // Stored for BuildWindows, which gives this row to the TutorialController as
            // TutorialQuest.
            TutorialQuestRow = tutorial;
            // iconNew is an array holding one marker.
            quests.iconNew = new[] { Child(go, "iconNew") };
            return go;
        }

        static GameObject TutorialQuestRow;

        static GameObject QuestRow(GameObject parent, string name, int reward)
        {
            var row = Child(parent, name, typeof(QuestTemplate));
            var q = row.GetComponent<QuestTemplate>();
            // The reward button passes the row's reward to GetReward as a fixed argument, for
            // example 50 for the tutorial row.
            q.GetRewardButton = Btn(row, "GetRewardButton", q, "GetReward", reward);
            return row;
        }

        static GameObject BuildShop(GameObject option)
        {
            var go = Child(option, "PanelShop", typeof(PanelShop));
            var shop = go.GetComponent<PanelShop>();
            // Index 0 is the gold toggle and index 1 the items toggle; items starts selected
            // without notify.
            shop.toggleGroup = new[] { Tgl(go, "ToggleGold", shop, "SetSelectType"), Tgl(go, "ToggleItems", shop, "SetSelectType") };
            Group(go, shop.toggleGroup);
            shop.toggleGroup[1].SetIsOnWithoutNotify(true);

            var gold = Child(go, "PanelShopGold", typeof(PanelShopGold)).GetComponent<PanelShopGold>();
            gold.panelContentRectTransform = (RectTransform)Child(gold.gameObject, "Content").transform;
            // The card's own button calls the card's ClickItem; the card then becomes the inactive
            // template of the gold list.
            var card = Child(gold.gameObject, "Template", typeof(Image), typeof(Button), typeof(PanelShopSlotTemplate));
            On(card.GetComponent<Button>(), card.GetComponent<PanelShopSlotTemplate>(), "ClickItem");
            gold.panelTemplateRectTransform = (RectTransform)Inactive(card).transform;
            Btn(gold.gameObject, "btnFree", gold, "GetFree");
            shop.shopGold = gold;

            var items = Child(go, "PanelShopItem", typeof(PanelShopItem)).GetComponent<PanelShopItem>();
            // Five item categories, each calling SetSelectType; Resources (index 0) starts on.
            items.toggleGroup = new[] { "Resources", "Weapons", "Clothes", "Buildings", "Other" }
                .Select(n => Tgl(items.gameObject, "Toggle" + n, items, "SetSelectType")).ToArray();
            items.toggleGroup[0].SetIsOnWithoutNotify(true);
            Group(items.gameObject, items.toggleGroup);
            items.btnAddCoin = Btn(items.gameObject, "btnAddCoin", items, "AddCoin").gameObject;
            var select = Child(items.gameObject, "PanelShopItemSelect", typeof(PanelShopItemSelect)).GetComponent<PanelShopItemSelect>();
            select.btnBuy = Btn(select.gameObject, "btnBuy", select, "Buy");
            select.btnNext = Btn(select.gameObject, "btnNext", select, "btnNextClick");
            select.btnPrev = Btn(select.gameObject, "btnPrev", select, "btnPrevClick");
            select.btnInfo = Btn(select.gameObject, "btnInfo", select, "ShowInfo");
            select.imgCount = Child<Image>(select.gameObject, "imgCount");
            select.textCount = Txt(select.imgCount.gameObject, "textCount");
            var ingredients = Child(select.gameObject, "PanelShopItemIngredients", typeof(PanelShopItemIngredients)).GetComponent<PanelShopItemIngredients>();
            ingredients.panelContentRectTransform = (RectTransform)Child(ingredients.gameObject, "Content").transform;
            // The ingredient template is inactive; the content object beside it receives the
            // copies.
            ingredients.panelTemplateRectTransform = (RectTransform)Inactive(Child(ingredients.gameObject, "Template", typeof(PanelShopItemIngredientTemplate))).transform;
            select.panelShopItemIngredients = ingredients;
            items.panelSelectItem = select;
            shop.shopItem = items;
            return go;
        }

        /// <summary>Toggles of which one is on at a time: a click on one turns the others off.</summary>
        static void Group(GameObject parent, Toggle[] toggles)
        {
            // Each call adds a new ToggleGroup to the parent and puts every given toggle into it.
            var group = parent.AddComponent<ToggleGroup>();
            foreach (var t in toggles) t.group = group;
        }

        /// <summary>
        /// The map tab shows the map; its keeper (PanelMap) stays active beside the pause menu, so
        /// that the fog goes on clearing around the player while the tab is closed.
        /// </summary>
        static GameObject BuildMap(GameObject option)
        {
            // The tab's root carries MapOpener, while PanelMap goes on a separate Map object under
            // the canvas (the option panel's parent).
            var go = Child(option, "PanelMap", typeof(MapOpener));
            var map = Child<PanelMap>(option.transform.parent.gameObject, "Map");
            go.GetComponent<MapOpener>().panelMap = map;
            // The map's content and markers are built under the tab root, so they hide with the
            // tab while PanelMap keeps running.
            map.Content = (RectTransform)Child(go, "Content").transform;
            var content = map.Content.gameObject;
            map.FogOfWar = Child<Image>(content, "FogOfWar");
            map.MapPlayer = (RectTransform)Child(content, "MapPlayer", typeof(Image)).transform;
            map.Bed = (RectTransform)Child(content, "Bed", typeof(Image)).transform;
            map.Grave = (RectTransform)Child(content, "Grave", typeof(Image)).transform;
            map.NorthGate = Child<Image>(content, "NorthGate");
            map.WestGate = Child<Image>(content, "WestGate");
            map.FirebollAltar = Child<Image>(content, "FirebollAltar");
            map.SpeedAltar = Child<Image>(content, "SpeedAltar");
            map.HealAltar = Child<Image>(content, "HealAltar");
            // Zoom runs from 1 to 4 and starts at 1; each change calls ZoomValueChange.
            map.Zoom = Child<Slider>(go, "Zoom");
            map.Zoom.minValue = 1;
            map.Zoom.maxValue = 4;
            map.Zoom.value = 1;
            map.Zoom.onValueChanged.AddPersistentListener(map, "ZoomValueChange");
            return go;
        }

        static GameObject BuildSettings(GameObject option)
        {
            var go = Child(option, "PanelSettings", typeof(PanelSettings));
            var s = go.GetComponent<PanelSettings>();
            // A local helper that makes a slider under the settings panel and ties it to one
            // PanelSettings method.
            Slider Sld(string name, string method)
            {
                var slider = Child<Slider>(go, name);
                slider.onValueChanged.AddPersistentListener(s, method);
                return slider;
            }
            s.sliderSound = Sld("sliderSound", "SliderSound");
            s.sliderMusic = Sld("sliderMusic", "SliderMusic");
            s.sliderSensitivity = Sld("sliderSensitivity", "SliderSensitivity");
            s.sliderAutoDistance = Sld("sliderAutoDistance", "SliderAutoDistance");
            s.toggleFog = Tgl(go, "toggleFog", s, "ToggleFog");
            s.toggleAutoTarget = Tgl(go, "toggleAutoTarget", s, "ToggleAutoTarget");
            s.toggleAutoDistance = Tgl(go, "toggleAutoDistance", s, "ToggleAutoDistance");
            s.dropdownQuality = Child<Dropdown>(go, "dropdownQuality");
            s.dropdownQuality.onValueChanged.AddPersistentListener(s, "DropdownQuality");
            // One blank 4x4 sprite for each TypesLanguage name, named after that name, so each
            // language has its own sprite.
            s.langLocaliz = System.Enum.GetNames(typeof(Survival.TypesLanguage))
                .Select(n => { var sp = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero); sp.name = n; return sp; }).ToArray();
            // imglang is a child of the language button.
            s.imglang = Child<Image>(Btn(go, "btnLang", s, "SwitchLang").gameObject, "imglang");
            Btn(go, "btnVK", s, "FollowVK");
            Btn(go, "btnFB", s, "FollowFB");
            Btn(go, "btnSaveAndExit", s, "SaveAndExit");
            // Transform.Find searches only the panel's direct children, which is where the
            // builders above put these controls. Each listed control gets a Title label;
            // sliderAutoDistance, btnVK and btnFB are not listed and get none.
            foreach (var (control, key) in new[] { ("sliderSound", "#SettingsSound"), ("sliderMusic", "#SettingsMusic"),
                ("sliderSensitivity", "#SettingsSensitivity"), ("toggleFog", "#SettingsFog"), ("toggleAutoTarget", "#SettingsAutoTarget"),
                ("toggleAutoDistance", "#SettingsDistance"), ("dropdownQuality", "#SettingsQuality"), ("btnLang", "#SettingsLanguage"),
                ("btnSaveAndExit", "#SettingsSaveAndExit") })
                Label(go.transform.Find(control).gameObject, key);
            return go;
        }

        /// <summary>A label whose authored text is a key of the language files, shown in the current language.</summary>
        static Text Label(GameObject parent, string key, string name = "Title")
        {
            // The text holds the key before LocalizationStaticText is added, so the component
            // finds its key on the Text already in place.
            var t = Txt(parent, name, key);
            t.gameObject.AddComponent<LocalizationStaticText>();
            return t;
        }

        static void BuildMenu(GameObject canvas, GameObject camera, GameObject hud, PanelOption option)
        {
            var go = Child(canvas, "PanelMenu", typeof(PanelMenu));
            var menu = go.GetComponent<PanelMenu>();
            menu.panelMain = hud;
            menu.cameraMain = camera;
            menu.cameraPivot = camera.transform.parent.gameObject;
            menu.cameraCtrl = menu.cameraPivot.GetComponent<RootMotion.CameraController>();
            // The end position (0, 2, -4) matches where BuildCamera puts the camera under its
            // pivot. The start position sits higher and farther back, turned 180 degrees.
            menu.cameraStartPos = new Vector3(0, 3, -8);
            menu.cameraEndPos = new Vector3(0, 2, -4);
            menu.cameraStartRotation = new Vector3(0, 180, 0);
            menu.cameraEndRotation = Vector3.zero;
            menu.time = 2f;

            // The slot panels lie inside the menu: hiding the menu for play hides them too.
            var newGame = Inactive(Child(go, "PanelNewGame", typeof(PanelNewGame))).GetComponent<PanelNewGame>();
            var load = Inactive(Child(go, "PanelLoad", typeof(PanelLoad))).GetComponent<PanelLoad>();
            // Continue calls StartGame, and its object is stored on the menu.
            menu.btnContinue = Btn(go, "btnContinue", menu, "StartGame").gameObject;
            Btn(go, "btnNew", newGame, "Show");
            menu.btnLoad = Btn(go, "btnLoad", load, "Show");
            // The other-apps button gets a runtime listener instead of a persistent call.
            menu.btnOtherApp = Btn(go, "btnOtherApp", null, null);
            menu.btnOtherApp.onClick.AddListener(MyOpenURL.OpenUrlMoreApps);
            Btn(go, "btnSettings", option, "ShowGroup", 6);

            // Three save slots with ids 0 to 2, the same index in the new-game panel and the load
            // panel; each slot's button calls that slot's ClickSlot.
            for (int i = 0; i < 3; i++)
            {
                var slot = Child(newGame.gameObject, "Slot" + i, typeof(Image), typeof(Button), typeof(PanelNewGameSlot)).GetComponent<PanelNewGameSlot>();
                slot.id = i;
                On(slot.GetComponent<Button>(), slot, "ClickSlot");
                var loadSlot = Child(load.gameObject, "Slot" + i, typeof(Image), typeof(Button), typeof(PanelLoadSlot)).GetComponent<PanelLoadSlot>();
                loadSlot.id = i;
                On(loadSlot.GetComponent<Button>(), loadSlot, "ClickSlot");
            }
            Btn(newGame.gameObject, "btnBack", newGame, "Hide");
            Btn(load.gameObject, "btnBack", load, "Hide");
            newGame.panelAccept = Inactive(Child(newGame.gameObject, "panelAccept"));
            // btnYes carries two persistent calls, added in this order: CreateNewGame, then
            // HidePanelAccept.
            On(Btn(newGame.panelAccept, "btnYes", newGame, "CreateNewGame"), newGame, "HidePanelAccept");
            Btn(newGame.panelAccept, "btnNo", newGame, "HidePanelAccept");
            newGame.DiffWindow = Inactive(Child(newGame.gameObject, "DiffWindow"));
            // Both difficulty buttons call SetDifficultEasy; they differ only in the argument, the
            // int value of Difficult.EASY or Difficult.HARD.
            Btn(newGame.DiffWindow, "btnEasy", newGame, "SetDifficultEasy", (int)Difficult.EASY);
            Btn(newGame.DiffWindow, "btnHard", newGame, "SetDifficultEasy", (int)Difficult.HARD);
            newGame.TutorialWindow = Inactive(Child(newGame.gameObject, "TutorialWindow"));
            Btn(newGame.TutorialWindow, "btnYes", newGame, "YesTutorial");
            Btn(newGame.TutorialWindow, "btnNo", newGame, "NoTutorial");
            MenuObject = go;
        }

        static GameObject MenuObject;

        static void BuildWindows(GameObject canvas)
        {
            // The tutorial controller starts inactive.
            var tutorial = Inactive(Child(canvas, "TutorialController", typeof(TutorialController)));
            var tc = tutorial.GetComponent<TutorialController>();
            // The HUD controls that the steps hide and show, and the quest row of the tutorial.
            tc.Player = Named("Player");
            // TutorialQuestRow was set in BuildQuests, which BuildOption ran earlier in
            // BuildCanvas.
            tc.TutorialQuest = TutorialQuestRow;
            // Named returns the first object with the name, so each name looked up here must occur
            // once in the scene.
            tc.PanelSliders = Named("PanelSliders");
            tc.BtnJump = Named("BtnJump");
            tc.BtnRun = Named("BtnRun");
            tc.BtnAction = Named("BtnAction");
            tc.BtnSwitchCamera = Named("BtnSwitchCamera");
            tc.BtnSettings = Named("BtnSettings");
            tc.PanelFastInventory = Named("PanelFastInventory");
            tc.panelJoystick = Named("Joystick");
            tc.bntbuild = Named("BtnBuild");
            tc.Back = (RectTransform)Child(tutorial, "Back", typeof(Image)).transform;
            tc.Hand = Child(tutorial, "Hand", typeof(Image), typeof(HandTween)).GetComponent<HandTween>();
            tc.Hand.speed = 1f;
            // The step's text in its box, with the button that moves on to the next step.
            tc.TextBack = Child(tutorial, "TextBack", typeof(Image));
            tc.Description = Txt(tc.TextBack, "Description");
            // The next-step button and the skip button each get a localized label child.
            Label(Btn(tc.TextBack, "btnNext", tc, "NextStep").gameObject, "#TutorialNext");
            Label(Btn(tutorial, "btnSkip", tc, "SkipTutorial").gameObject, "#TutorialSkip");

            var die = Inactive(Child(canvas, "PanelDie", typeof(PanelDie))).GetComponent<PanelDie>();
            // SaveManager is a top object made in BuildServices, which Build runs before
            // BuildCanvas.
            var saveManager = Named("SaveManager").GetComponent<SaveManager>();
            die.btnResurrect = Btn(die.gameObject, "btnResurrect", saveManager, "BtnResurrectClick");
            die.btnMoveToPoint = Btn(die.gameObject, "btnMoveToPoint", saveManager, "BtnMoveToBedClick");
            // objHide holds a single object.
            die.objHide = new[] { Child(die.gameObject, "HardLossNotice") };
            var afterResurrect = Inactive(Child(canvas, "PanelAfterResurrect", typeof(PanelAfterResurrect))).GetComponent<PanelAfterResurrect>();
            // toggleNotShow carries no call; the panel keeps it as a field.
            afterResurrect.toggleNotShow = Tgl(afterResurrect.gameObject, "toggleNotShow", null, null);
            Btn(afterResurrect.gameObject, "btnClose", afterResurrect, "Hide");
            var save = Inactive(Child(canvas, "PanelSavePosition", typeof(PanelSavePosition))).GetComponent<PanelSavePosition>();
            Btn(save.gameObject, "btnSave", save, "SaveClick");
            Btn(save.gameObject, "btnClose", save, "CloseClick");

            var loot = Inactive(Child(canvas, "PanelLoot", typeof(PanelLoot))).GetComponent<PanelLoot>();
            // The loot content gets a grid, which is also stored as grid.
            loot.Content = (RectTransform)Child(loot.gameObject, "Content", typeof(GridLayoutGroup)).transform;
            loot.grid = loot.Content.GetComponent<GridLayoutGroup>();
            // The icon's toggle calls OnValueChange on the icon itself; the icon then becomes the
            // inactive template.
            var icon = Child(loot.gameObject, "Template", typeof(Image), typeof(Toggle), typeof(LootItemIconTemplate));
            icon.GetComponent<Toggle>().onValueChanged.AddPersistentListener(icon.GetComponent<LootItemIconTemplate>(), "OnValueChange");
            loot.template = Inactive(icon);
            // A closed chest shows its lock, an open one first its gold, then the items to take.
            loot.PanelOpen = Child(loot.gameObject, "PanelOpen");
            loot.BtnOpenCheset = Btn(loot.PanelOpen, "BtnOpenCheset", loot, "OpenChest");
            loot.PanelGold = Child(loot.gameObject, "PanelGold");
            loot.textGoldCount = Txt(loot.PanelGold, "textGoldCount");
            Btn(loot.PanelGold, "btnGold", loot, "TakeMoneyChest");
            loot.PanelTake = Child(loot.gameObject, "PanelTake");
            loot.FreeSlotsCount = Txt(loot.PanelTake, "FreeSlotsCount");
            loot.TakeAllButton = Btn(loot.PanelTake, "TakeAllButton", loot, "TakeAll");
            loot.TakeAllSelect = Btn(loot.PanelTake, "TakeAllSelect", loot, "TakeSelected");
            Btn(loot.gameObject, "btnClose", loot, "ClosePanel");

            var chest = Inactive(Child(canvas, "PanelPlayerChest", typeof(PanelPlayerChest))).GetComponent<PanelPlayerChest>();
            chest.left = Child(chest.gameObject, "Left", typeof(PanelPlayerChestLeft)).GetComponent<PanelPlayerChestLeft>();
            // The chest's left and right sides are scroll boxes with button slot templates (toggle
            // false) and five columns.
            Box(chest.left, SlotTpl<PanelPlayerChestLeftSlotTemplate>(chest.left.gameObject, "Template", "BtnClick", false));
            chest.right = Child(chest.gameObject, "Right", typeof(PanelPlayerChestRight)).GetComponent<PanelPlayerChestRight>();
            Box(chest.right, SlotTpl<PanelPlayerChestRightSlotTemplate>(chest.right.gameObject, "Template", "BtnClick", false));
            Btn(chest.gameObject, "btnClose", chest, "Hide");

            var rate = Inactive(Child(canvas, "PanelRateUs", typeof(PanelRateUs))).GetComponent<PanelRateUs>();
            // The description keys run from #RateStar1 to #RateStar5, while the star buttons pass
            // 0 to 4, so Star0 goes with #RateStar1.
            rate.starsDescription = Enumerable.Range(1, 5).Select(i => "#RateStar" + i).ToArray();
            // Each star is a button with its lit image, which the panel switches.
            rate.stars = Enumerable.Range(0, 5).Select(i => Child(Btn(rate.gameObject, "Star" + i, rate, "StarButtonClick", i).gameObject, "Lit")).ToArray();
            rate.RateButton = Btn(rate.gameObject, "RateButton", rate, "RateButtonClick");
            // The thanks panel starts hidden; its button calls ThanksButtonClick.
            rate.ThanksPanel = Inactive(Child(rate.gameObject, "ThanksPanel"));
            Btn(rate.ThanksPanel, "btnThanks", rate, "ThanksButtonClick");

            var share = Inactive(Child(canvas, "PanelShare", typeof(PanelShare))).GetComponent<PanelShare>();
            share.GameName = "Survival Game";
            // The share panel gets a fixed game name and the URL from GameURL.urlReview(false).
            share.GameUrl = GameURL.urlReview(false);
            Btn(share.gameObject, "btnShare", share, "Buttonshare");
            Btn(share.gameObject, "btnClose", share, "CloseWindow");
            // The screenshot-share button sits on the HUD and is also stored in the tutorial
            // controller; the second HUD button opens the share panel.
            tc.btnShareScreen = Btn(Named("HUD"), "btnShareScreen", share, "StartShareScreenShot").gameObject;
            Btn(Named("HUD"), "btnShare", share, "Show");

            // The reward panel's object stays active while its inner panel starts hidden; the
            // not-loaded panel is built the same way.
            var reward = Child(canvas, "PanelReward", typeof(PanelReward)).GetComponent<PanelReward>();
            reward.panel = Inactive(Child(reward.gameObject, "panel"));
            reward.textCount = Txt(reward.panel, "textCount");
            Btn(reward.panel, "btnYes", reward, "BtnYesClick");
            Btn(reward.panel, "btnNo", reward, "BtnNoClick");
            var notLoad = Child(canvas, "PanelRewardNotLoad", typeof(PanelRewardNotLoad)).GetComponent<PanelRewardNotLoad>();
            notLoad.back = Inactive(Child(notLoad.gameObject, "back"));
            Label(notLoad.back, "#VideoNotLoading", "text");
            Btn(notLoad.back, "btnClose", notLoad, "Hide");

            var push = Child(canvas, "PushController", typeof(PushController)).GetComponent<PushController>();
            // On its first run the lambda creates push.Content and stores it, and later runs reuse
            // it. DayNumber, Checkmark and CurrentDay use push.Content directly, so this line must
            // come before them. Each array gets seven entries, indexes 0 to 6.
            push.RewardCount = Enumerable.Range(0, 7).Select(i => Txt(push.Content ?? (push.Content = Child(push.gameObject, "Content")), "RewardCount" + i)).ToArray();
            push.DayNumber = Enumerable.Range(0, 7).Select(i => Txt(push.Content, "DayNumber" + i)).ToArray();
            push.Checkmark = Enumerable.Range(0, 7).Select(i => Child(push.Content, "Checkmark" + i)).ToArray();
            push.CurrentDay = Enumerable.Range(0, 7).Select(i => Child(push.Content, "CurrentDay" + i)).ToArray();
            // The collect button is placed inside the content object.
            push.CollectButton = Btn(push.Content, "CollectButton", push, "TakeReward");

            // BuildAdmin runs last because it finds PanelSettings by name.
            BuildAdmin(canvas);
        }

        static PanelAdmin AdminPanel;

        /// <summary>The debug panel: each control on its back calls its handler; the settings tab has the button that opens it.</summary>
        static void BuildAdmin(GameObject canvas)
        {
            var admin = Child(canvas, "PanelAdmin", typeof(PanelAdmin)).GetComponent<PanelAdmin>();
            AdminPanel = admin;
            // All debug controls go under Back, which starts inactive and is also stored on the
            // panel.
            var back = admin.Back = Inactive(Child(admin.gameObject, "Back"));
            // A local helper that makes a dropdown under Back, adds the given option texts and
            // ties it to one PanelAdmin method.
            Dropdown Drop(string name, string method, System.Collections.Generic.IEnumerable<string> options)
            {
                var d = Child<Dropdown>(back, name);
                d.options.AddRange(options.Select(o => new Dropdown.OptionData(o)));
                d.onValueChanged.AddPersistentListener(admin, method);
                return d;
            }
            Slider Sld(string name, string method)
            {
                var slider = Child<Slider>(back, name);
                slider.onValueChanged.AddPersistentListener(admin, method);
                return slider;
            }
            // The item dropdown starts with no options.
            admin.itemDropDown = Drop("itemDropDown", "ItemDropDownOnValueChanged", new string[0]);
            admin.itemInputField = Child<InputField>(back, "itemInputField");
            Btn(back, "btnAddItem", admin, "BtnAddItem");
            Btn(back, "btnDropAll", admin, "BtnDropAll");
            Btn(back, "btnRemoveAll", admin, "BtnRemoveAll");
            admin.ToggleInfinitySkill = Tgl(back, "ToggleInfinitySkill", admin, "ToggleInfinitySkillOnValueChanged");
            admin.ToggleSkillFireboll = Tgl(back, "ToggleSkillFireboll", admin, "ToggleSkillFirebollOnValueChanged");
            admin.ToggleSkillHeal = Tgl(back, "ToggleSkillHeal", admin, "ToggleSkillHealOnValueChanged");
            admin.ToggleSkillSpeed = Tgl(back, "ToggleSkillSpeed", admin, "ToggleSkillSpeedOnValueChanged");
            Btn(back, "btnResetSkillCD", admin, "ResetSkillCD");
            admin.ToggleInfinityStat = Tgl(back, "ToggleInfinityStat", admin, "ToggleInfinityStatOnValueChanged");
            admin.sliderHP = Sld("sliderHP", "SliderHPOnValueChanged");
            admin.sliderFood = Sld("sliderFood", "SliderFoodOnValueChanged");
            admin.sliderEnergy = Sld("sliderEnergy", "SliderEnergyOnValueChanged");
            admin.goldInputField = Child<InputField>(back, "goldInputField");
            Btn(back, "btnSetGold", admin, "BtnSetGold");
            admin.bagSizeInputField = Child<InputField>(back, "bagSizeInputField");
            Btn(back, "btnBagSize", admin, "BtnBagSize");
            // ToggleUseIK carries no call; the panel keeps it as a field.
            admin.ToggleUseIK = Tgl(back, "ToggleUseIK", null, null);
            admin.timeInputField = Child<InputField>(back, "timeInputField");
            Btn(back, "btnSetTime", admin, "BtnSetTime");
            admin.ToggleUseCustomWeather = Tgl(back, "ToggleUseCustomWeather", admin, "ToggleUseCustomWeatherOnValueChanged");
            admin.ToggleRainNow = Tgl(back, "ToggleRainNow", admin, "ToggleRainNowOnValueChanged");
            // One weather option for each entry of TOD_Weather.weathers. The cloud options skip
            // the first enum name, so dropdown index i shows the enum's name at i + 1.
            admin.weatherDropDown = Drop("weatherDropDown", "WeatherDropDownOnValueChanged", TOD_Weather.weathers.Select(w => w.Weather.ToString()));
            admin.cloudDropDown = Drop("cloudDropDown", "CloudDropDownOnValueChanged", System.Enum.GetNames(typeof(TOD_CloudType)).Skip(1));
            admin.ToggleUseConsole = Tgl(back, "ToggleUseConsole", admin, "ToggleConsoleOnValueChanged");
            // The console and FPS objects are inactive children of the canvas, outside Back.
            admin.consoleObj = Inactive(Child(canvas, "Console", typeof(Image)));
            admin.ToggleUseFPS = Tgl(back, "ToggleUseFPS", admin, "ToggleFPSOnValueChanged");
            admin.fpsObj = Inactive(Child(canvas, "FPS", typeof(Image)));
            Btn(back, "btnTestPush", admin, "TestPush");
            Btn(back, "btnTestAppMetric", admin, "TestAppMetric");
            Btn(back, "btnClose", admin, "Hide");
            // The button that opens the debug panel is placed inside PanelSettings, found by name.
            Btn(Named("PanelSettings"), "btnAdmin", admin, "Show");
        }

        static void BuildOffers(GameObject canvas)
        {
            var go = Child(canvas, "SceneOffer", typeof(SceneOffer));
            var scene = go.GetComponent<SceneOffer>();
            // The checker starts inactive; SceneOffer holds it as Checker.
            var checker = Inactive(Child(go, "OfferChecker", typeof(OfferChecker))).GetComponent<OfferChecker>();
            scene.Checker = checker;
            // The offer button is made on the HUD with no call; On then adds Show with an empty
            // string. BeforeWiring also finds this button by name for the tutorial.
            checker.OfferButtonObject = Btn(Named("HUD"), "btnOpenOffer", null, null).gameObject;
            var panel = Inactive(Child(go, "PanelOfferBuy", typeof(PanelOfferBuy))).GetComponent<PanelOfferBuy>();
            scene.PanelOffer = panel;
            checker.OfferPanel = panel;
            On(checker.OfferButtonObject.GetComponent<Button>(), panel, "Show", "");
            // The indicator is a child of the offer button.
            checker.OfferIndicatorObject = Child(checker.OfferButtonObject, "Indicator");
            Btn(panel.gameObject, "btnClose", panel, "Hide");
            panel.BtnNext = Btn(panel.gameObject, "BtnNext", panel, "BtnNextClick");
            panel.BtnPrev = Btn(panel.gameObject, "BtnPrev", panel, "BtnPrevClick");
            // One layout per interface variant (Common, Resourse_SP_001, Resourse_SP_002, Ad_Base, and
            // the unused fifth), each with its texts, its price with the buy button, and its watch button.
            int variants = 5;
            // Five variant objects; each per-variant array below is filled in the same order, so
            // index i of every array belongs to variant i.
            panel.InterfaceVariants = Enumerable.Range(0, variants).Select(i => Child(panel.gameObject, "InterfaceVariant" + i)).ToArray();
            panel.TextsTime = panel.InterfaceVariants.Select(v => Txt(v, "TextTime")).ToArray();
            panel.TextsOffer = panel.InterfaceVariants.Select(v => Txt(v, "TextOffer")).ToArray();
            panel.CinemaScreens = panel.InterfaceVariants.Select(v => Child<Image>(v, "CinemaScreen")).ToArray();
            panel.NotRewardedContainer = panel.InterfaceVariants.Select(v => Child(v, "NotRewardedContainer")).ToArray();
            // The cost text, the currency image and a buy button sit inside each variant's
            // NotRewardedContainer.
            panel.TextsCost = panel.NotRewardedContainer.Select(v => Txt(v, "TextCost")).ToArray();
            panel.CurrencyImages = panel.NotRewardedContainer.Select(v => Child<Image>(v, "CurrencyImage")).ToArray();
            foreach (var v in panel.NotRewardedContainer) Btn(v, "btnBuy", panel, "BtnBuy");
            // The watch buttons also call BtnBuy; each holds its own Timer text.
            panel.WatchButton = panel.InterfaceVariants.Select(v => Btn(v, "WatchButton", panel, "BtnBuy")).ToArray();
            panel.NewRewardedWatchTimer = panel.WatchButton.Select(b => Txt(b.gameObject, "Timer")).ToArray();
            // Three blank 4x4 sprites for the cinema screens and two for the currencies.
            panel.CinemaSprites = Enumerable.Range(0, 3).Select(i => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero)).ToArray();
            panel.CurrencySprites = Enumerable.Range(0, 2).Select(i => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero)).ToArray();
            // The reward tiles and the old price belong to the common layout; a tap on a tile shows the reward's details.
            var common = panel.InterfaceVariants[0];
            panel.OldCostContainer = Child(common, "OldCostContainer");
            panel.OldCostText = Txt(panel.OldCostContainer, "OldCostText");
            panel.ItemsRetroRays = Child(common, "ItemsRetroRays");
            // Six reward tiles in the common layout, each with a btnInfo button that carries no
            // call.
            panel.OfferGoodBoxes = Enumerable.Range(0, 6).Select(i =>
            {
                var box = Child(common, "OfferGoodBox" + i, typeof(OfferGoodBox));
                Btn(box, "btnInfo", null, null);
                return box.GetComponent<OfferGoodBox>();
            }).ToArray();
            var scroll = Child(panel.gameObject, "OffersScroll", typeof(OfferScroll)).GetComponent<OfferScroll>();
            // The box template has an Image, a UniRx pointer-click trigger and an OfferBox, and it
            // stays inactive.
            scroll.boxTemplate = Inactive(Child(scroll.gameObject, "BoxTemplate", typeof(Image), typeof(ObservablePointerClickTrigger), typeof(OfferBox))).GetComponent<OfferBox>();
            panel.OffersScroll = scroll;

            // One reward panel, starting inactive, is shared by SceneOffer and the offer panel.
            var reward = Inactive(Child(go, "RewardPanel", typeof(RewardPanel))).GetComponent<RewardPanel>();
            scene.RewardPanel = reward;
            panel.RewardPanel = reward;
            // Six grids, six reward boxes and six ray images, made by the Array helper with names
            // ending 0 to 5.
            reward.grids = Array<GridLayoutGroup>(reward.gameObject, "Grid", 6);
            reward.OfferRewardBoxes = Array<OfferRewardBox>(reward.gameObject, "OfferRewardBox", 6);
            reward.RaysImage = Array<Image>(reward.gameObject, "Rays", 6);
            Btn(reward.gameObject, "btnClaim", reward, "ClaimReward");
            // The reward item info starts inactive; its close button calls Hide.
            scene.RewardItemInfo = Inactive(Child(go, "RewardItemInfo", typeof(RewardItemInfo))).GetComponent<RewardItemInfo>();
            Btn(scene.RewardItemInfo.gameObject, "btnClose", scene.RewardItemInfo, "Hide");
        }
    }
}
