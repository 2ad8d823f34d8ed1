// The start program: the prefabs that the game pulls by name (Resources, through PullObjects):
// world objects, animals, building parts and equipment models, as objects carrying the game's own
// components. Models and art are left out: a prefab is its components and a collider.
using System;
using Survival.Building;
using UnityEngine;
using UnityEngine.AI;

namespace Host
{
    public static class Prefabs
    {
        public static void Register()
        {
            Solid(Prefab("Rock", typeof(BoxCollider)), new Vector3(2, 2, 2));
            var size = new[] { new Vector3(1, 8, 1), new Vector3(3, 2, 3), new Vector3(1.5f, 1, 1.5f) };
            var tags = new[] { "NormTrees", "BigStone", "Bush" };
            for (int i = 0; i < tags.Length; i++)
                Solid(Prefab(tags[i], typeof(BoxCollider), typeof(MeshRenderer), typeof(ResourceObject)), size[i]).tag = tags[i];
            Solid(Prefab("LootChest", typeof(BoxCollider), typeof(Animator), typeof(LootChest)), new Vector3(1.2f, 1, 0.8f)).tag = "LootChest";
            Animal("Deer", 1);
            Animal("Wolf", 101);
            Solid(Prefab("DropBox", typeof(BoxCollider), typeof(DropboxController)), new Vector3(0.8f, 0.6f, 0.8f)).tag = "DropboxController";
            Prefab("StoneArrow", typeof(SphereCollider), typeof(Bullet)).GetComponent<SphereCollider>().isTrigger = true;

            foreach (var name in new[] { "StoneAxe", "StoneKirk", "WoodSword", "WoodBow", "Quiver", "ClothHelmet", "SantaHat" })
                Prefab(name);

            // Which part class each takes follows BuildScript's name table: a campfire is placed like
            // a foundation (type 0), a big interior part by BuildBlockType6, a small one by Type8.
            Building("WoodFoundation", new Vector3(4, 1, 4), null, typeof(BuildBlockType0));
            Building("WoodWall", new Vector3(0.2f, 3, 4), wall =>
            {
                var beams = wall.GetComponent<BuildBlockType1>();
                beams.LeftBeam = Beam(wall, -2);
                beams.RightBeam = Beam(wall, 2);
            }, typeof(BuildBlockType1));
            Building("WoodDoor", new Vector3(0.2f, 2.5f, 1.2f), null, typeof(BuildBlockType2));
            Building("WoodFloor", new Vector3(4, 0.2f, 4), null, typeof(BuildBlockType3));
            Building("WoodRoof", new Vector3(4, 0.3f, 4), null, typeof(BuildBlockType4));
            Building("Firecamp", new Vector3(1, 0.5f, 1), camp =>
            {
                var fire = camp.GetComponent<FireObject>();
                fire.fires = new[] { Scene.Child(camp, "Flames", typeof(ParticleSystem)) };
                fire.point = Scene.Child<Light>(camp, "Light");
                fire.ac = new AnimationCurve(new Keyframe(0, 0.8f), new Keyframe(0.5f, 1), new Keyframe(1, 0.8f));
            }, typeof(BuildBlockType0), typeof(FireObject));
            Building("BigInteriorBed", new Vector3(2, 0.6f, 1), null, typeof(BuildBlockType6), typeof(SavePoint));
            Building("SmallInteriorChest", new Vector3(1, 0.8f, 0.6f), null, typeof(BuildBlockType8), typeof(Animator), typeof(PlayerChest));
        }

        /// <summary>
        /// The torch in the hand: a handle, its flickering light (Torch) and the flame, which Torch
        /// finds as its parent's third child. Made once the scene's frame counter and weather are
        /// there, as the prefab's fields point at them.
        /// </summary>
        public static void Torch(AverageFPS fps, TOD_Weather weather)
        {
            var go = new GameObject("Torch");
            go.SetActive(false);
            Scene.Child(go, "Handle", typeof(MeshRenderer));
            var torch = Scene.Child(go, "Light", typeof(Light), typeof(Torch)).GetComponent<Torch>();
            torch.ac = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.3f, 0.7f), new Keyframe(0.6f, 1.1f), new Keyframe(1, 1));
            torch.AFPS = fps;
            torch.weather = weather;
            Scene.Child(go, "Flame", typeof(ParticleSystem)).SetActive(false);
            Register(go);
        }

        /// <summary>A box collider of this size standing on the object's place (pivots are at the bottom).</summary>
        static GameObject Solid(GameObject go, Vector3 size)
        {
            var box = go.GetComponent<BoxCollider>();
            box.size = size;
            box.center = new Vector3(0, size.y / 2, 0);
            return go;
        }

        /// <summary>A wall's end post, drawn by its renderer.</summary>
        static WallBeam Beam(GameObject wall, float z)
        {
            var beam = Scene.Child(wall, z < 0 ? "LeftBeam" : "RightBeam", typeof(MeshRenderer), typeof(WallBeam));
            beam.transform.localPosition = new Vector3(0, 0, z);
            return beam.GetComponent<WallBeam>();
        }

        static GameObject Prefab(string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            foreach (var c in components) go.AddComponent(c);
            return Register(go);
        }

        static void Animal(string name, int npcId)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.tag = "Animals";
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
            var sense = Scene.Child(go, "AutoTarget", typeof(SphereCollider), typeof(AnimalsAutoTarget));
            sense.GetComponent<SphereCollider>().isTrigger = true;
            sense.layer = 2;
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<AnimalObject>().typeId = npcId;
            go.AddComponent<AnimalAnimator>();
            go.AddComponent<NPCSound>();
            Scene.Own<MySound>(go.GetComponent<NPCSound>());
            var control = go.AddComponent<AnimalController>();
            control.autoTarget = sense.GetComponent<AnimalsAutoTarget>();
            control.snd = go.GetComponent<NPCSound>();
            Register(go);
        }

        /// <summary>
        /// A building part: its box is its size with the pivot at the bottom, tagged "House"; the
        /// first child "ColorMesh" is the overlay tinted while the part is placed or selected.
        /// </summary>
        static void Building(string name, Vector3 size, Action<GameObject> setup, params Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.tag = "House";
            Solid(go.AddComponent<BoxCollider>().gameObject, size);
            Scene.Child(go, "ColorMesh", typeof(MeshRenderer));
            foreach (var c in components) go.AddComponent(c);
            setup?.Invoke(go);
            Register(go);
        }

        /// <summary>A prefab is kept outside the scene; once kept it counts as active, so that its copies are.</summary>
        static GameObject Register(GameObject go)
        {
            EngineHost.RegisterPrefab(go.name, go);
            go.SetActive(true);
            return go;
        }
    }
}
