// The start program: the game scene, built in code because scene files are not written. Each top
// object carries the game's real components; the engine stand-in fills their references.
using UnityEngine;

namespace Host
{
    public static class Scene
    {
        public static GameObject[] All() => EngineHost.AllObjects();

        public static void Build()
        {
            EngineHost.DeferWiring = true;
            var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            EngineHost.WireAll();
        }
    }
}
