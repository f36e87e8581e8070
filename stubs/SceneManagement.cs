// Stands in for the Unity engine's scene management: loads take effect at the end of the frame.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal LoadedScene loaded;

        public string name => loaded?.name;
        public int buildIndex => loaded?.buildIndex ?? -1;

        public GameObject[] GetRootGameObjects()
        {
            return loaded.roots.ToArray();
        }
    }

    public static class SceneManager
    {
        public static int sceneCount => Engine.loadedScenes.Count;

        public static Scene GetSceneAt(int index)
        {
            return new Scene { loaded = Engine.loadedScenes[index] };
        }

        public static Scene GetActiveScene()
        {
            return new Scene { loaded = Engine.loadedScenes.FirstOrDefault() };
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.RequestLoad(sceneBuildIndex, mode);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.RequestLoad(Engine.buildScenes.FindIndex(scene => scene.name == sceneName), mode);
        }

        /// <summary>Progress rises by a tenth a frame; the scene loads at the end of the frame that completes it.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var operation = new AsyncOperation();
            Engine.RequestLoad(sceneBuildIndex, mode, operation);
            return operation;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}
