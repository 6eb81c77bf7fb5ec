// Stand-in for Unity's engine (UnityEngine.SceneManagement): SceneManager, Scene and AsyncOperation;
// scenes are the builders registered with Engine.RegisterScene and activate at the next Engine.Frame.
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal string scene;
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public GameObject[] GetRootGameObjects() => Engine.roots.Where(g => !g.ddol).ToArray();
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) =>
            Engine.pending = new AsyncOperation { scene = sceneName, progress = 0.9f };
        public static Scene GetActiveScene() => new Scene { name = Engine.scene };
    }
}
