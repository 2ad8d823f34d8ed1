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
            Prefab("Rock", typeof(BoxCollider));
            foreach (var tag in new[] { "NormTrees", "BigStone", "Bush" })
                Prefab(tag, typeof(BoxCollider), typeof(MeshRenderer), typeof(ResourceObject)).tag = tag;
            Prefab("LootChest", typeof(BoxCollider), typeof(Animator), typeof(LootChest)).tag = "LootChest";
            Animal("Deer", 1);
            Animal("Wolf", 101);
            Prefab("DropBox", typeof(BoxCollider), typeof(DropboxController)).tag = "DropboxController";
            Prefab("StoneArrow", typeof(SphereCollider), typeof(Bullet)).GetComponent<SphereCollider>().isTrigger = true;

            foreach (var name in new[] { "Torch", "StoneAxe", "StoneKirk", "WoodSword", "WoodBow", "Quiver", "ClothHelmet", "SantaHat" })
                Prefab(name);

            Building("WoodFoundation", typeof(BuildBlockType0));
            Building("WoodWall", typeof(BuildBlockType1));
            Building("WoodDoor", typeof(BuildBlockType2));
            Building("WoodFloor", typeof(BuildBlockType3));
            Building("WoodRoof", typeof(BuildBlockType4));
            Building("Firecamp", typeof(BuildBlockType6), typeof(FireObject));
            Building("BigInteriorBed", typeof(BuildBlockType8), typeof(SavePoint));
            Building("SmallInteriorChest", typeof(BuildBlockType8), typeof(Animator), typeof(PlayerChest));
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
            go.AddComponent<CapsuleCollider>();
            var sense = Scene.Child(go, "AutoTarget", typeof(SphereCollider), typeof(AnimalsAutoTarget));
            sense.GetComponent<SphereCollider>().isTrigger = true;
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<AnimalObject>().typeId = npcId;
            go.AddComponent<AnimalAnimator>();
            go.AddComponent<NPCSound>();
            Scene.Own<MySound>(go.GetComponent<NPCSound>());
            go.AddComponent<AnimalController>().autoTarget = sense.GetComponent<AnimalsAutoTarget>();
            Register(go);
        }

        static void Building(string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.tag = "House";
            go.AddComponent<BoxCollider>().size = new Vector3(3, 0.5f, 3);
            Scene.Child(go, "ColorMesh", typeof(MeshRenderer));
            foreach (var c in components) go.AddComponent(c);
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
