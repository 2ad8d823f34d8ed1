/*
 * Coordinates save, load, new game and death handling for the scene, calling MyPlayer,
 * UserControlPerson, the spawn controllers and the UI panels in a fixed order. Saving copies the
 * player's transform onto MyPlayer before writing, then captures a scaled screenshot in a
 * coroutine. Loading and starting a new game first unequip everything and re-show despawned
 * objects. They then restore or reset player data, reload each controller, and refresh the world
 * cells last.
 */
using System;
using System.Collections;
using UnityEngine;
using BelnoFen.Game.Utility.WorldCell;
using Survival.Interface.Game.AfterResurrect;
using Survival.Interface.Game.Die;
using Survival.Interface.Game.Inventory;
using Survival.Interface.Game.PlayerChest;
using Survival.Interface.Game.Quests;
using Survival.Interface.Game.Shop;
using Survival.Interface.Game.Tutorial;

public class SaveManager : MonoBehaviour {

    public WorldToCellLoad cellLoader;
    public SpawnResourceController spawnResourceController;
    public SpawnAnimalController spawnAnimalController;
    public SpawnChestController spawnChestController;
    public SpawnBuildingController spawnBuildingController;
    public PanelLoot panelLoot;
    public PanelSavePosition panelSave;
    public PanelPlayerChest panelPlayerChest;
    public PanelShopGold panelShopGold;
    public PanelRateUs panelRateUs;
    public PanelInventoryFast panelInventoryFast;
    public SkillsController skillsController;
    public PanelAfterResurrect panelAfterResurrect;
    public PanelDie panelDie;
    public DropItems dropItem;
    public AutoSave autoSave;
    public PanelShare panelShare;
    public TutorialController tutorialController;
    public PanelMap map;
    public PanelQuests quests;
    /// <summary>
    /// Guards TakeScreanShot so only one capture runs at a time; a call made while one is pending
    /// ends without invoking its callback.
    /// </summary>
    private bool isSaveScreanShot;

    public void Start() {
        panelLoot.Init();
        panelSave.Init();
        panelPlayerChest.Init();
        panelShopGold.Init();
        panelRateUs.Init();

        spawnResourceController.Init();
        spawnAnimalController.Init();
        spawnChestController.Init();
        spawnBuildingController.Init();
        panelDie.Init();
        panelShare.Init();
        quests.Init();
    }

    public void SaveGame() {
        // Position, rotation and camera mode are copied onto MyPlayer ahead of Save, so Save runs
        // with the current transform in place.
        MyPlayer.instance.savePosition = UserControlPerson.instance.position;
        MyPlayer.instance.saveRotation = UserControlPerson.instance.rotation;
        MyPlayer.instance.isFirst = UserControlPerson.instance.isFirst;

        MyPlayer.instance.Save();
        map.Save();

        // The capture finishes at the end of the frame, after SaveGame has already returned.
        StartCoroutine(TakeScreanShot(SaveScreanShot));

        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public void LoadGame() {
        // Equipment is taken off and despawned objects are shown again before loading, so state
        // from the current session does not carry into the loaded one.
        MyPlayer.instance.UnEquipAll();
        spawnResourceController.ShowDespawed();
        spawnAnimalController.ShowDespawed();
        spawnChestController.ShowDespawed();

        MyPlayer.instance.Load();

        // The transform is set after MyPlayer.Load, so it uses the loaded savePosition and
        // saveRotation.
        UserControlPerson.instance.position = MyPlayer.instance.savePosition;
        UserControlPerson.instance.rotation = MyPlayer.instance.saveRotation;

        UserControlPerson.instance.SetCamera(MyPlayer.instance.isFirst);
        skillsController.Load();
        panelInventoryFast.Load();
        spawnResourceController.Load();
        spawnAnimalController.Load();
        spawnChestController.Load();
        quests.Load();
        autoSave.Load();
        map.Load();

        var altars = FindObjectsOfType<AltarController>();
        foreach (var altar in altars) {
            altar.Load();
        }

        // Cells are refreshed last, once the player has been moved to the loaded position.
        cellLoader.UpdateCells();
    }

    public void BtnResurrectClick() {
        // The player is resurrected only if showRewardedVideo returns true; otherwise the player
        // stays dead and VideoNotLoad is raised.
        if (MyAppodeal.showRewardedVideo("Resurrect")) {
            MyPlayer.instance.Resurrect();
            skillsController.Load();
            panelDie.Hide();
        }
        else
            WorldEvents.VideoNotLoad();
    }

    public void BtnMoveToBedClick() {
        // On HARD, unequipped items are first dropped and then deleted from the inventory, and the
        // fast inventory is reloaded to match, all before resurrecting.
        if (MyPlayer.instance.difficult.difficult == Difficult.HARD) {
            MyPlayer.instance.DropNotEqip();
            MyPlayer.instance.DeleteNotEqip();
            panelInventoryFast.Load();
            panelAfterResurrect.Show();
        }

        MyPlayer.instance.Resurrect();
        skillsController.Load();

        // The die position is taken before the move, so the map's grave marks where the player fell.
        MyPlayer.instance.diePosition = UserControlPerson.instance.position;
        SetPlayerOnBedPosition();

        cellLoader.UpdateCells();
        panelDie.Hide();
    }

    public void SetPlayerOnBedPosition() {
        // A bed position of exactly Vector3.zero is treated as no bed, and the player is sent to
        // the spawn point instead.
        if (MyPlayer.instance.bedPosition == Vector3.zero) {
            UserControlPerson.instance.position = GetSpawnPoint.GetPoint();
            UserControlPerson.instance.rotation = Quaternion.Euler(GetSpawnPoint.GetRotation());
        }
        else {
            UserControlPerson.instance.position = MyPlayer.instance.bedPosition;
            UserControlPerson.instance.rotation = Quaternion.Euler(Vector3.zero);
        }
    }

    public void SetThirdPerson() {
        UserControlPerson.instance.SetCamera(false);
    }

    public void SetPlayerCamera() {
        UserControlPerson.instance.SetCamera(MyPlayer.instance.isFirst);
    }

    public void NewGame() {
        MyPlayer.instance.Clear();
        MyPlayer.instance.UnEquipAll();
        spawnResourceController.ShowDespawed();
        spawnAnimalController.ShowDespawed();
        spawnChestController.ShowDespawed();

        MyPlayer.instance.NewGame();

        UserControlPerson.instance.position = GetSpawnPoint.GetPoint();
       UserControlPerson.instance.rotation = Quaternion.Euler(GetSpawnPoint.GetRotation());

        skillsController.Load();
        panelInventoryFast.Load();
        spawnResourceController.Load();
        spawnAnimalController.Load();
        spawnChestController.Load();
        quests.Load();
        autoSave.Load();

        // The map fog is deleted before map.Load, so the new game does not pick up the old fog.
        SaveLoad.DeleteMapFog();
        map.Load();

        var altars = FindObjectsOfType<AltarController>();
        foreach (var altar in altars) {
            altar.Load();
        }
        
        tutorialController.ResetStep();

        // The sky cycle gets a new parameter object and the weather is re-initialised, so time of
        // day does not carry over from the previous game.
        TOD_Sky.Instance.Cycle = new TOD_CycleParameters();
        var weather = FindObjectOfType<TOD_Weather>();
        weather.Init();

        // The fresh state is saved at once, so a later LoadGame returns to this starting point.
        SaveGame();
        cellLoader.UpdateCells();
    }

    #region ScreenShot

    private void SaveScreanShot(Texture2D tex) {
        var path = SaveLoad.GetCurrentPath() + "_Screen.png";
        SaveLoad.SaveTexture2D(tex, path);
        // The texture is destroyed once it has been written to disk.
        Destroy(tex);
    }

    public IEnumerator TakeScreanShot(System.Action<Texture2D> callback, int resize = 2) {

        if (isSaveScreanShot)
            yield break;

        isSaveScreanShot = true;

        // ReadPixels must run after rendering has finished, so the capture waits for the end of
        // the frame.
        yield return new WaitForEndOfFrame();
        Texture2D fullTex = new Texture2D(Screen.width, Screen.height);
        fullTex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        fullTex.Apply();

        // With resize 1 the full-size texture is handed over as it is, and the flag is cleared
        // first so a new capture can start.
        if (resize == 1) {
            isSaveScreanShot = false;
            callback(fullTex);
            yield break;
        }

        // Each side is divided by resize squared: with the default of 2, a 1920 by 1080 screen
        // gives 480 by 270.
        int adjustedHeight = fullTex.height / (resize * resize);
        int adjustedWidth = fullTex.width / (resize * resize);

        Texture2D tex = new Texture2D(adjustedWidth, adjustedHeight, TextureFormat.RGB24, false);
        // GetPixels(resize) reads mip level resize of the capture; for the default of 2, that
        // level is a quarter of each side, which matches the size computed above.
        tex.SetPixels(fullTex.GetPixels(resize));
        tex.Apply();

        // Only the scaled copy is passed on, so the full-size capture is destroyed here.
        Destroy(fullTex);

        isSaveScreanShot = false;
        callback(tex);
    }
    #endregion
}
