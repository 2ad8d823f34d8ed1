// Stand-in for the Unity engine's scene loading (UnityEngine.SceneManagement, and the empty
// UnityEngine.Serialization namespace): a scene is built by the builder that the host registered
// under its name.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => EngineHost.LoadScene(sceneName);
    }
}

namespace UnityEngine.Serialization
{
    public sealed class FormerlySerializedAsAttribute : System.Attribute { }
}
