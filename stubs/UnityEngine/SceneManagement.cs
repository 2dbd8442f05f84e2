// Stand-in for the Unity engine's scene management. A load takes effect on the next frame that
// FrameDriver runs. Not the engine's code.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name
        {
            get { return data?.name; }
        }

        public GameObject[] GetRootGameObjects()
        {
            return data.roots.ToArray();
        }
    }

    public static class SceneManager
    {
        /// <summary>
        /// Raised once the new scene is the active one, its predecessor's objects destroyed; the
        /// one who plays the engine's part builds the scene's objects here.
        /// </summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName)
        {
            FrameDriver.pendingScene = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(FrameDriver.ActiveScene);
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            go.MoveTo(scene.data);
        }

        internal static void RaiseSceneLoaded(Scene scene)
        {
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }
    }
}
