// Stand-in for Unity's SceneManager and Resources (UnityEngine): scenes are what a run registers with
// Engine.RegisterScene; Resources finds loaded objects and prefab templates. Not the real engine.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>Components of every object, inactive ones and prefab templates included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Engine.AllComponents<T>().ToArray(); }
    }
}
