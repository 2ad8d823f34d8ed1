using System.Collections.Generic;
using System.Linq;
using Host;
using Survival.Building;
using Survival.Interface.Game.Tutorial;
using UnityEngine;
using Xunit;

// The player's controllers: walking by the joystick, the camera, the swing that follows the hands,
// the bow, and the sound, view distance, wall post and tutorial marker helpers.
public class PlayerTests
{
    static UserControlPerson Player()
    {
        Game.Start();
        new GameObject("PlayerSound", typeof(PlayerSound));
        return new GameObject("Player", typeof(UserControlPerson)) { tag = "Player" }.GetComponent<UserControlPerson>();
    }

    [Fact]
    public void TheJoystickWalksThePlayerAtItsWalkingSpeedTheWayTheCameraLooks()
    {
        var player = Player();
        Camera.main.transform.rotation = Quaternion.Euler(0, 90, 0);
        player.joystick.input = new Vector2(0, 1);

        EngineHost.Run(1f);
        Assert.Equal(Vector3.zero, player.position);

        MyPlayer.instance.inMenu = false;
        EngineHost.Run(1f);
        Assert.True(player.isMovig);
        Assert.Equal(MyPlayer.instance.stats.GetStatValue(StatEnum.SPEED_WALK), player.position.x, 2);
        Assert.Equal(0, player.position.z, 2);
        Assert.True(Vector3.Angle(Vector3.right, player.transform.forward) < 0.1f);

        player.joystick.OnPointerUp(null);
        player.isRunning = true;
        EngineHost.Frame();
        Assert.False(player.isMovig);
        Assert.Equal("FreeIdle", player.animatorThird.currentState);
    }

    [Fact]
    public void WhatTheHandsHoldDecidesTheSwingAndTheStance()
    {
        var player = Player();
        new GameObject("Equipment", typeof(EquipmentManager));
        MyPlayer.instance.inMenu = false;

        var axe = MyPlayer.instance.AddItem(1001000, 1).Last();
        MyPlayer.instance.EquipItem(axe, true);
        player.AttackButtonClick();
        Assert.Equal("AxeAttack", player.animatorThird.currentState);
        Assert.Equal("AxeAttack", player.animatorFirst.currentState);

        // The bow takes both hands: the axe is unequipped first, then the bow equipped.
        MyPlayer.instance.EquipItem(MyPlayer.instance.AddItem(1001100, 1).Last(), true);
        Assert.False(axe.isEquipped);
        player.AttackButtonClick();
        Assert.Equal("BowAttack", player.animatorThird.currentState);
        EngineHost.Frame();
        Assert.Equal("BowAttack", player.animatorThird.currentState);
        player.SetAttackAnimFalse();
        EngineHost.Frame();
        Assert.Equal("TwoHandIdle", player.animatorThird.currentState);

        MyPlayer.instance.UnEquipAll();
        player.AttackButtonClick();
        Assert.Equal("HandAttack", player.animatorThird.currentState);
    }

    [Fact]
    public void TheBowShootsTheQuiversArrowsOneAtATime()
    {
        var player = Player();
        new GameObject("Shoot", typeof(ShootController));
        EngineHost.RegisterPrefab("StoneArrow", new GameObject("StoneArrow", typeof(Bullet)));
        MyPlayer.instance.EquipItem(MyPlayer.instance.AddItem(1001100, 1).Last(), true);
        Assert.False(ShootController.instance.CanAttack());

        var arrows = MyPlayer.instance.AddItem(1001101, 2).Last();
        MyPlayer.instance.EquipItem(arrows, true);
        Assert.True(ShootController.instance.CanAttack());

        player.AttackDistanceButtonClick();
        var bullet = Object.FindObjectsOfType<Bullet>().Single();
        Assert.True(bullet.isMove);
        Assert.Equal(1001101, bullet.itemId);
        Assert.Equal(1, arrows.itemCount);
        EngineHost.Run(1f);
        Assert.Equal(bullet.speed, bullet.transform.position.z, 1);

        player.AttackDistanceButtonClick();
        Assert.Equal(2, Object.FindObjectsOfType<Bullet>().Length);
        Assert.Null(MyPlayer.instance.items.GetItemInSlot("Quiver"));
        Assert.Empty(MyPlayer.instance.items.GetItemsTemplateId(1001101));
        Assert.False(ShootController.instance.CanAttack());
    }

    [Fact]
    public void TheCameraSwitchShowsOneRigAndMovesTheTutorialOnOncePerRun()
    {
        var player = Player();
        int steps = 0;
        Events.instance.AddListener<EventTutorialNextStep>(e => steps++);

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

        MyPlayer.instance.tutorial.tutorialQuest = true;
        player.ResetSteps();
        player.SetCamera(false);
        Assert.Equal(2, steps);
    }

    [Fact]
    public void SoundVolumeReachesEverySoundAndAPauseSparesTheOneLeftOut()
    {
        Game.Start();
        var rain = new GameObject("snd", typeof(MySound)).GetComponent<MySound>();
        var step = new GameObject("snd", typeof(MySound)).GetComponent<MySound>();
        rain.localVolume = 0.5f;
        MySound.volume = 0.8f;
        Assert.Equal(0.4f, rain.audio.volume, 3);
        Assert.Equal(0.8f, step.audio.volume, 3);

        step.clips = new[] { new AudioClip { name = "a" }, new AudioClip { name = "b" } };
        step.playRandom();
        Assert.Contains(step.audio.clip, step.clips);
        rain.audio.clip = new AudioClip { name = "rain" };
        rain.play(0);
        MySound.pauseAll(rain);
        Assert.True(rain.isPlaying);
        Assert.False(step.isPlaying);
        MySound.resumeAll();
        Assert.True(step.isPlaying);
        rain.stop();
        Assert.False(rain.isPlaying);
    }

    [Fact]
    public void TheViewDistanceSetsFarPlaneAndFogAndRainShortensTheFog()
    {
        Game.Start();
        var fps = new GameObject("AverageFPS", typeof(AverageFPS)).GetComponent<AverageFPS>();
        fps.SetCameraDistance(800);
        Assert.Equal(800, MyGameManager.cameraDistance);
        Assert.Equal(800, Camera.main.farClipPlane);
        Assert.Equal(800, RenderSettings.fogEndDistance);

        fps.RangeFog = 0.5f;
        fps.UpdateFog();
        Assert.Equal(400, RenderSettings.fogEndDistance);
    }

    [Fact]
    public void AutoDistanceShortensTheViewWhileFramesAreSlow()
    {
        Game.Start();
        MyGameManager.autoDistance = true;
        var fps = new GameObject("AverageFPS", typeof(AverageFPS)).GetComponent<AverageFPS>();
        int start = MyGameManager.cameraDistance;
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
            EngineHost.FrameTime = 1f / 30f;
        }
    }

    [Fact]
    public void WallsMeetingAtOneSpotDrawOnePost()
    {
        Game.Start();
        WallBeam Beam(float x)
        {
            var go = new GameObject("Beam", typeof(WallBeam), typeof(MeshRenderer));
            go.transform.position = new Vector3(x, 0, 0);
            go.GetComponent<WallBeam>().UpdateBeam();
            return go.GetComponent<WallBeam>();
        }
        var a = Beam(0);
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
        var player = Player();
        var marker = new GameObject("TargetUI", typeof(TargetUI)).GetComponent<TargetUI>();
        int found = 0;
        Events.instance.AddListener<EventTargetFind>(e => found++);

        marker.SetTargetPosition(new Vector3(0, 0, 100));
        EngineHost.Frame();
        Assert.Equal(0, found);
        Assert.Equal(new Vector3(Screen.width / 2f, Screen.height / 2f, 0), marker.transform.position);

        player.position = new Vector3(0, 0, 100 - MyPlayer.instance.stats.GetStatValue(StatEnum.ATTACK_RANGE));
        EngineHost.Run(1f);
        Assert.Equal(1, found);
        Assert.False(marker.gameObject.activeSelf);
    }
}
