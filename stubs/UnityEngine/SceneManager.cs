// Stand-in for Unity's engine types: SceneManager. Scenes hold nothing here; the host fills a scene
// in sceneLoaded. A load destroys every object that is not under a DontDestroyOnLoad root.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; }

        internal Scene(string name) { this.name = name; }
    }

    public static class SceneManager
    {
        internal static readonly List<(string scene, AsyncOperation op)> pending = new List<(string, AsyncOperation)>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(PlayerLoop.activeScene);

        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in PlayerLoop.gameObjects.ToArray())
                if (!go.isAsset && go.transform.parent is null && go.scene != PlayerLoop.DontDestroyScene) PlayerLoop.DestroyNow(go);
            PlayerLoop.activeScene = sceneName;
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        // The load happens at the start of the next frame.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            pending.Add((sceneName, op));
            return op;
        }

        // Only one scene is ever loaded here, and Unity does not unload the last loaded scene.
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Debug.LogError("Unloading the last loaded scene " + sceneName + " is not supported. Please use SceneManager.LoadScene() to switch to another scene.");
            return null;
        }

        internal static void RunPendingLoads()
        {
            foreach (var (scene, op) in pending.ToArray())
            {
                pending.RemoveAt(0);
                LoadScene(scene);
                op.isDone = true;
            }
        }
    }
}
