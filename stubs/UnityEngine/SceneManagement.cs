// Stand-in for Unity's SceneManager: loads act at the end of the frame; scene files are not written,
// so the host builds a scene's objects in its sceneLoaded handler.

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; private set; }
        internal Scene(string name) { this.name = name; }
    }

    public static class SceneManager
    {
        public static event System.Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode) { sceneLoaded?.Invoke(scene, mode); }
        internal static void ClearHandlers() { sceneLoaded = null; }

        public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }
        public static void LoadScene(string sceneName) { Engine.QueueLoad(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.QueueLoad(sceneName, mode); }
    }
}
