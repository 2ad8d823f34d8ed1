// The start program: the game scene, built in code because scene files are not written. Each top
// object carries the game's real components; the engine stand-in fills the references that are
// left, and the lines here set what a scene file sets beyond that: which object a field points at,
// the sizes of arrays, templates kept inactive, and the buttons' calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BelnoFen.Game.Utility.WorldCell;
using RootMotion;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scene
    {
        public static GameObject[] All() => EngineHost.AllObjects();

        static readonly List<GameObject> tops = new List<GameObject>();

        public static void Build()
        {
            tops.Clear();
            EngineHost.DeferWiring = true;
            Prefabs.Register();

            var camera = BuildCamera();
            var player = BuildPlayer();
            camera.transform.parent.GetComponent<CameraController>().target = player.transform;
            BuildWorld(player);
            BuildServices();
            var canvas = BuildCanvas(camera, player);

            BeforeWiring();
            EngineHost.WireAll();
            AfterWiring();
            foreach (var top in tops) top.SetActive(true);
        }

        #region helpers

        /// <summary>A top object of the scene, inactive until the whole scene is built.</summary>
        static GameObject Top(string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            foreach (var c in components) go.AddComponent(c);
            tops.Add(go);
            return go;
        }

        /// <summary>A child object, with components, active unless told.</summary>
        public static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(parent.transform, false);
            foreach (var c in components) go.AddComponent(c);
            go.SetActive(true);
            return go;
        }

        public static T Child<T>(GameObject parent, string name) where T : Component =>
            Child(parent, name, typeof(T)).GetComponent<T>();

        static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

        /// <summary>A button under parent that calls target's method, with a fixed argument when given.</summary>
        public static Button Btn(GameObject parent, string name, Component target, string method, object arg = null)
        {
            var b = Child(parent, name, typeof(Image), typeof(Button)).GetComponent<Button>();
            if (target != null) b.onClick.AddPersistentListener(target, method, arg);
            return b;
        }

        /// <summary>Points an existing button (a field filled by the engine) at a call.</summary>
        public static Button On(Button b, Component target, string method, object arg = null)
        {
            b.onClick.AddPersistentListener(target, method, arg);
            return b;
        }

        public static Toggle Tgl(GameObject parent, string name, Component target, string method)
        {
            var t = Child(parent, name, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
            if (target != null) t.onValueChanged.AddPersistentListener(target, method);
            return t;
        }

        public static Text Txt(GameObject parent, string name, string text = "")
        {
            var t = Child<Text>(parent, name);
            t.text = text;
            return t;
        }

        /// <summary>Each null field of type T on c gets its own child carrying a T (a scene gives each its own).</summary>
        public static void Own<T>(Component c, int arrayLength = 2) where T : Component
        {
            foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.FieldType == typeof(T) && f.GetValue(c) == null)
                    f.SetValue(c, Child(c.gameObject, f.Name, typeof(T)).GetComponent<T>());
                else if (f.FieldType == typeof(T[]) && (f.GetValue(c) as T[])?.Length is null or 0)
                    f.SetValue(c, Enumerable.Range(0, arrayLength).Select(i => Child(c.gameObject, f.Name + i, typeof(T)).GetComponent<T>()).ToArray());
            }
        }

        static T[] Array<T>(GameObject parent, string prefix, int n) where T : Component =>
            Enumerable.Range(0, n).Select(i => Child<T>(parent, prefix + i)).ToArray();

        #endregion

        #region camera, player, world, services

        static GameObject BuildCamera()
        {
            var pivot = Top("CameraPivot", typeof(CameraController));
            var camera = Child(pivot, "Main Camera", typeof(Camera), typeof(AverageFPS));
            camera.tag = "MainCamera";
            camera.transform.localPosition = new Vector3(0, 2, -4);
            return camera;
        }

        static GameObject BuildPlayer()
        {
            var player = Top("Player");
            player.tag = "Player";
            player.layer = 2; // Ignore Raycast: taps on the world pass the player's own body
            player.transform.position = GetSpawnPoint.GetPoint();
            player.AddComponent<Rigidbody>().isKinematic = true;
            player.AddComponent<CharacterController>();
            var first = Child(player, "firstPerson", typeof(Animator));
            var third = Child(player, "thirdPerson", typeof(Animator));
            var control = player.AddComponent<UserControlPerson>();
            control.firstPerson = first;
            control.thirdPerson = third;
            control.animatorFirst = first.GetComponent<Animator>();
            control.animatorThird = third.GetComponent<Animator>();
            control.fireBallPoint = Child(player, "FireBallPoint").transform;
            control.fireBallPoint.localPosition = new Vector3(0, 1.5f, 1.5f);
            var shoot = player.AddComponent<ShootController>();
            shoot.shootPoint = Child(player, "ShootPoint").transform;
            shoot.shootPoint.localPosition = new Vector3(0, 1.5f, 1f);
            player.AddComponent<StatsCounter>().HealthPerSec = 0.33f; // the scene's rate; the field has no default
            var equipment = player.AddComponent<EquipmentController>();
            equipment.TorchF = Child(first, "TorchF");
            equipment.TorchT = Child(third, "TorchT");
            player.AddComponent<EquipmentManager>().controller = equipment;
            var skills = player.AddComponent<PlayerSkillsEnable>();
            skills.charge = Array<ParticleSystem>(player, "Charge", 4);
            skills.particles = Array<ParticleSystem>(player, "Skill", 4);
            var move = player.AddComponent<PlayerMoveSound>();
            move.grounder = Child<Grounder>(player, "Grounder");
            Own<MySound>(move);
            var target = Child(player, "AutoTarget", typeof(SphereCollider), typeof(AutoTarget));
            target.GetComponent<SphereCollider>().isTrigger = true;
            target.GetComponent<SphereCollider>().radius = 8;
            target.layer = 2; // and his reach
            return player;
        }

        static void BuildWorld(GameObject player)
        {
            var sky = Top("Sky", typeof(TOD_Sky), typeof(TOD_Weather), typeof(WeatherUpdateer), typeof(UpdateGameTime));
            RenderSettings.fog = true; // the scene's lighting, as the game's fog setting starts
            var rain = Child(sky, "Rain", typeof(RainController));
            Child(rain, "Drops", typeof(ParticleSystem));
            var rc = rain.GetComponent<RainController>();
            rc.Player = player.transform;
            Own<MySound>(rc);
            rc.sndRain.GetComponent<AudioSource>().loop = true;
            sky.GetComponent<TOD_Weather>().rainController = rc;

            // The lit torch's model; its light wears the torch down.
            Prefabs.Torch(Named("Main Camera").GetComponent<AverageFPS>(), sky.GetComponent<TOD_Weather>());
            // The camera feels the water it goes under.
            var eye = Named("Main Camera");
            eye.AddComponent<SphereCollider>().radius = 0.2f;
            eye.GetComponent<SphereCollider>().isTrigger = true;
            eye.AddComponent<Rigidbody>().isKinematic = true;
            eye.layer = 2;

            var world = Top("World");
            // The ground: the island's terrain, flat at the spawn point's height.
            var ground = Child(world, "Terrain", typeof(BoxCollider));
            ground.tag = "Map";
            ground.GetComponent<BoxCollider>().size = new Vector3(20000, 10, 20000);
            ground.transform.position = GetSpawnPoint.GetPoint() - new Vector3(0, 5, 0);
            var loader = Child<WorldToCellLoad>(world, "WorldToCellLoad");
            loader.WorldObject = Child(world, "WorldObjects").transform;
            foreach (var t in new[] { typeof(SpawnResourceController), typeof(SpawnAnimalController), typeof(SpawnChestController) })
                ((SpawnController)Child(world, t.Name, t).GetComponent(t)).LoadPart = true;
            var buildings = Child<SpawnBuildingController>(world, "SpawnBuildingController");
            buildings.parent = Child(world, "Buildings").transform;
            Child<DropItems>(world, "DropItems");

            // The sea beyond the west shore, deeper than a man is tall.
            var sea = Child(world, "Sea", typeof(BoxCollider), typeof(UnderSeaWater));
            sea.GetComponent<BoxCollider>().isTrigger = true;
            sea.GetComponent<BoxCollider>().size = new Vector3(2000, 40, 4000);
            sea.transform.position = new Vector3(-6600, GetSpawnPoint.GetPoint().y - 17.5f, 3400);
            sea.layer = 2;

            // The altars: one for each skill, and one that opens part of the map.
            var altars = new[] { SkillsEnum.Fireboll, SkillsEnum.Heal, SkillsEnum.Speed, SkillsEnum.OpenMap };
            for (int i = 0; i < altars.Length; i++)
            {
                var altar = Child(world, "Altar" + altars[i], typeof(BoxCollider), typeof(AltarController));
                altar.tag = "AltarController";
                altar.GetComponent<BoxCollider>().size = new Vector3(2, 3, 2);
                altar.GetComponent<BoxCollider>().isTrigger = true; // the altar switches it off once used
                altar.GetComponent<AltarController>().skill = altars[i];
                altar.transform.position = GetSpawnPoint.GetPoint() + new Vector3(30 + 10 * i, 0, 0);
            }
            var fireball = Inactive(Child(world, "Fireboll", typeof(SphereCollider), typeof(Rigidbody), typeof(Fireboll)));
            fireball.GetComponent<SphereCollider>().isTrigger = true;
            FirebollObject = fireball;
        }

        static GameObject FirebollObject;

        static void BuildServices()
        {
            Top("DoOnMainThread", typeof(DoOnMainThread));
            var sounds = Top("Sounds", typeof(ClickSound), typeof(MenuSound), typeof(PlayerSound));
            Own<MySound>(sounds.GetComponent<ClickSound>());
            Own<MySound>(sounds.GetComponent<MenuSound>());
            Own<MySound>(sounds.GetComponent<PlayerSound>());
            var music = Top("Music", typeof(MusicController));
            var mc = music.GetComponent<MusicController>();
            var interval = new MusicEnterval { clips = new List<MyMusic>(), startTime = 0, interval = 60 };
            for (int i = 0; i < 2; i++) interval.clips.Add(Child(music, "Track" + i, typeof(MyMusic)).GetComponent<MyMusic>());
            mc.musics = new List<MusicEnterval> { interval };
            mc.sounds = new List<SoundEnterval>();
            Top("SaveManager", typeof(SaveManager), typeof(AutoSave));
            Top("NewPushController", typeof(NewPushController));
            var quarito = Top("QuariTo", typeof(QuariToExample));
            var banner = Inactive(Child(quarito, "QuariToCanvas", typeof(Canvas), typeof(PelteTra.Unity.Api.QuariToCanvas)));
            var panel = Child(banner, "Banner", typeof(PelteTra.Unity.Api.QuariToCanvasBanner));
            var bannerPanel = panel.GetComponent<PelteTra.Unity.Api.QuariToCanvasBanner>();
            var image = Child(panel, "Image", typeof(Image), typeof(Button));
            bannerPanel.image = image.GetComponent<Image>();
            On(image.GetComponent<Button>(), bannerPanel, "Click");
            bannerPanel.btnTransform = Btn(panel, "btnClose", bannerPanel, "Close").GetComponent<RectTransform>();
            var error = Inactive(Child(banner, "Exception", typeof(PelteTra.Unity.Api.QuariToCanvasException)));
            Btn(error, "btnClose", error.GetComponent<PelteTra.Unity.Api.QuariToCanvasException>(), "Close");
        }

        #endregion

        /// <summary>An object of the scene by name, active or not.</summary>
        public static GameObject Named(string name) => All().First(g => g.name == name);

        /// <summary>References between parts of the scene that are built apart.</summary>
        static void BeforeWiring()
        {
            var tc = All().Select(g => g.GetComponent<Survival.Interface.Game.Tutorial.TutorialController>()).First(c => c != null);
            All().Select(g => g.GetComponent<Survival.Interface.Game.Inventory.PanelInventoryFast>()).First(c => c != null).fastInventoryslot = FastHudSlots;
            tc.resources = All().Select(g => g.GetComponent<SpawnResourceController>()).First(c => c != null);
            tc.btnOpenOffer = Named("btnOpenOffer");
            All().Select(g => g.GetComponent<PanelMap>()).First(c => c != null).RealPlayer = Named("Player").transform;
            All().Select(g => g.GetComponent<SkillsController>()).First(c => c != null).FirebollObject = FirebollObject;
        }

        /// <summary>What the scene sets after the references are in: the objects that fields point at, placeholder clips.</summary>
        static void AfterWiring()
        {
            foreach (var ev in All().SelectMany(g => g.GetComponents<Component>())
                .SelectMany(c => c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                    .Where(f => typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(f.FieldType))
                    .Select(f => (UnityEngine.Events.UnityEventBase)f.GetValue(c))))
                ev?.CheckPersistent();
            foreach (var d in All().SelectMany(g => g.GetComponents<Dropdown>()))
            {
                d.captionText ??= Child<Text>(d.gameObject, "Label");
                d.captionImage ??= Child<Image>(d.gameObject, "Image");
            }
            foreach (var source in All().SelectMany(g => g.GetComponents<AudioSource>()))
                if (source.clip == null) source.clip = new AudioClip { name = source.name, length = 2f };
            EmptySlotControls();
            // The share panel has no picture of its own: the days survived go out as text.
            All().Select(g => g.GetComponent<PanelShare>()).First(c => c != null).shareTexture = null;
        }
    }
}
