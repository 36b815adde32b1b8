// Stand-in for the Unity engine: UnityEngine.SceneManagement.SceneManager, scenes built by the host.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Outside a frame the scene loads at once; inside one, at the start of the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (EngineHost.inFrame)
            {
                EngineHost.pendingLoads.Add((sceneBuildIndex, new AsyncOperation()));
            }
            else
            {
                EngineHost.Load(sceneBuildIndex);
            }
        }

        /// <summary>
        /// Loads at the start of the next frame; isDone is true from then on.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation op = new AsyncOperation();
            EngineHost.pendingLoads.Add((sceneBuildIndex, op));
            return op;
        }
    }
}
