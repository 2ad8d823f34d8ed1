// The start program: a level designer's scene, a small island laid out as in the editor, to run the
// editor tools on through their context-menu entries (`scene Island`, then `menu Type "Item"`). The
// world objects' own scripts are switched off, as they are while the editor is not playing.
using System.Collections.Generic;
using BelnoFen.Game.Utility.WorldCell;
using SurvivalClient.EditorHelper;
using UnityEngine;
using WelneTo.Helper;

namespace Host
{
    public static class Island
    {
        public static void Build()
        {
            tops.Clear();
            EngineHost.DeferWiring = true;
            // The ground, its splat map painting the west red, the middle green and the east blue,
            // and a rock on it 10 high.
            var map = Box("Map", null, new Vector3(0, -1, 0), new Vector3(300, 2, 300), "Map");
            var splat = new Texture2D(3, 1);
            splat.SetPixel(0, 0, Color.red);
            splat.SetPixel(1, 0, Color.green);
            splat.SetPixel(2, 0, Color.blue);
            map.AddComponent<MeshRenderer>().sharedMaterial.SetTexture("_Control", splat);
            Box("Rock", null, new Vector3(60, 5, 60), new Vector3(20, 10, 20), "StaticResource");

            var tools = Top("EditorTools", typeof(SetUniqueIdChest), typeof(SetUniqueIdAnimals), typeof(SetUniqueIdResources), typeof(WorldCellSave));

            // The objects of the world, each group as the layout bakes it.
            var statics = Top("Statics", typeof(WorldGroupeStaticObject));
            for (int i = 0; i < 3; i++) Place(statics, "Cliff", new Vector3(-100 + 10 * i, 0, 90));
            Group("Trees", 1, "NormTrees", typeof(ResourceObject), new Vector3(-90, 0, -40), new Vector3(-80, 0, -40), new Vector3(-70, 0, -40));
            Group("Stones", 2, "BigStone", typeof(ResourceObject), new Vector3(20, 0, -60), new Vector3(30, 0, -60));
            Group("Chests", 1, "LootChest", typeof(LootChest), new Vector3(0, 0, 0), new Vector3(40, 0, 10));
            Group("Wolves", 101, "Animals", typeof(AnimalObject), new Vector3(-20, 0, 50), new Vector3(-25, 0, 55));
            Group("Deer", 102, "Animals", typeof(AnimalObject), new Vector3(80, 0, -20));

            // Bushes to sort into their group, fence posts and huts to swap for new models, lamps
            // hanging in the air to set on the ground, and posts put twice at one spot.
            var props = Top("Props", typeof(SortToGrope));
            props.GetComponent<SortToGrope>().strPrefix = "Bush";
            props.GetComponent<SortToGrope>().Groupe = Top("Bushes").transform;
            foreach (var name in new[] { "Bush (1)", "Log", "Bush (2)" }) Place(props, name, new Vector3(-40, 0, 0));
            var fences = Top("Fences", typeof(SwapOnPrefab));
            fences.GetComponent<SwapOnPrefab>().Template = Prefab("NewFence");
            Place(fences, "Fence", new Vector3(10, 0, 20)).transform.rotation = Quaternion.Euler(0, 90, 0);
            Place(fences, "Fence", new Vector3(14, 0, 20));
            var huts = Top("Huts", typeof(SwapAndCorrectPrefab));
            huts.GetComponent<SwapAndCorrectPrefab>().oldTemplate = Prefab("OldHut");
            huts.GetComponent<SwapAndCorrectPrefab>().newTemplate = Prefab("NewHut");
            huts.GetComponent<SwapAndCorrectPrefab>().newTemplate.transform.position = new Vector3(0, 1, 0);
            Place(huts, "OldHut", new Vector3(-60, 0, 30));
            var lamps = Top("Lamps", typeof(SetOnTerrain));
            Place(lamps, "Lamp", new Vector3(-30, 40, -30));
            Place(lamps, "Lamp", new Vector3(60, 40, 60));
            var posts = Top("Posts", typeof(ChechPosition));
            foreach (var x in new[] { 0f, 0.5f, 5f }) Place(posts, "Post", new Vector3(x, 0, -100));

            // The island's shore, the corners of the area to fill and the models for each colour.
            var scatter = Top("Scatter", typeof(SwapPrefabOnIsland)).GetComponent<SwapPrefabOnIsland>();
            scatter.PointLD = Top("PointLD").transform;
            scatter.PointLD.position = new Vector3(-150, 0, -150);
            scatter.PointRU = Top("PointRU").transform;
            scatter.PointRU.position = new Vector3(150, 0, 150);
            scatter.PoligonParent = Top("Shore").transform;
            foreach (var corner in new[] { new Vector3(-140, 0, -140), new Vector3(140, 0, -140), new Vector3(140, 0, 140), new Vector3(-140, 0, 140) })
                Place(scatter.PoligonParent.gameObject, "Corner", corner);
            scatter.newTestParent = Top("Scattered").transform;
            scatter.cellCount = 6;
            scatter.itemInCell = 2;
            scatter.Templates = new List<PutTemplates>
            {
                Put("R", "PineTree"), Put("G", "GrassTuft"), Put("B", "Boulder"),
            };
            EngineHost.WireAll();
            foreach (var top in tops) top.SetActive(true);
        }

        static readonly List<GameObject> tops = new List<GameObject>();

        /// <summary>A top object of the scene, inactive until the whole scene is built.</summary>
        static GameObject Top(string name, params System.Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            foreach (var c in components) go.AddComponent(c);
            tops.Add(go);
            return go;
        }

        static GameObject Box(string name, GameObject parent, Vector3 position, Vector3 size, string tag)
        {
            var go = Top(name, typeof(BoxCollider));
            go.tag = tag;
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.transform.position = position;
            go.GetComponent<BoxCollider>().size = size;
            return go;
        }

        static GameObject Place(GameObject parent, string name, Vector3 position)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.transform.position = position;
            return go;
        }

        /// <summary>A group of the layout's unique objects of one kind, whose scripts are off in the editor.</summary>
        static void Group(string name, int type, string tag, System.Type kind, params Vector3[] positions)
        {
            var group = Top(name, typeof(WorldGroupeUniqueObject));
            if (kind == typeof(ResourceObject)) group.AddComponent<UniqueIdGroupResources>().Type = type;
            foreach (var p in positions)
            {
                var go = Place(group, tag, p);
                go.tag = tag;
                var unique = (UniqueObject)go.AddComponent(kind);
                unique.enabled = false;
                unique.typeId = type;
            }
        }

        static GameObject Prefab(string name) => EngineHost.RegisterPrefab(name, new GameObject(name));

        static PutTemplates Put(string channel, string prefab) =>
            new PutTemplates { Channel = channel, templates = new List<PutTemplate> { new PutTemplate { Object = Prefab(prefab), Count = 1 } } };
    }
}
