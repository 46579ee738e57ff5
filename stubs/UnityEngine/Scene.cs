// Stand-in for the game engine's API (UnityEngine): UnityEngine.SceneManagement (SceneManager,
// LoadSceneMode) and AsyncOperation; scene loads happen at the end of the frame through the Host.
namespace UnityEngine
{
    public class AsyncOperation
    {
        public float progress { get; internal set; }

        public bool isDone { get; internal set; }

        internal void Finish()
        {
            progress = 1;
            isDone = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Host.PendingLoad = new Host.SceneLoad { Name = sceneName, Mode = mode };
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            Host.PendingLoad = new Host.SceneLoad { Name = sceneName, Mode = mode, Operation = op };
            return op;
        }
    }
}
