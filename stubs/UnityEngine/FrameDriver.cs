// Stand-in for the Unity engine's player loop. FrameDriver is the stand-in's own API, not the
// engine's: whoever plays the engine's part (the console host, the tests) calls it to run frames
// and to set the touches of the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public readonly string name;
        public readonly List<GameObject> roots = new List<GameObject>();

        public SceneData(string name)
        {
            this.name = name;
        }
    }

    public static class FrameDriver
    {
        public const float FrameTime = 1f / 30f;

        internal static double time;
        internal static int frameCount;
        internal static string pendingScene;
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        private static SceneData _activeScene;
        private static SceneData _dontDestroyScene;

        internal static SceneData ActiveScene
        {
            get { return _activeScene ?? (_activeScene = new SceneData(string.Empty)); }
        }

        internal static SceneData DontDestroyScene
        {
            get { return _dontDestroyScene ?? (_dontDestroyScene = new SceneData("DontDestroyOnLoad")); }
        }

        internal static IEnumerable<GameObject> LoadedObjects()
        {
            return ActiveScene.roots.Concat(DontDestroyScene.roots).ToList().SelectMany(Tree);
        }

        private static IEnumerable<GameObject> Tree(GameObject gameObject)
        {
            return new[] { gameObject }.Concat(gameObject.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));
        }

        /// <summary>
        /// No scene load is pending and every active behaviour has had Start.
        /// </summary>
        public static bool Settled
        {
            get { return pendingScene == null && behaviours.All(b => b.started || !b.isActiveAndEnabled); }
        }

        /// <summary>
        /// The touches that Input reports from the next frame on, until they are set again.
        /// </summary>
        public static void SetTouches(params Touch[] touches)
        {
            Input.current = touches;
        }

        /// <summary>
        /// One frame: time steps on; a pending scene load takes effect; Start, Update and the
        /// coroutines whose wait is over run; destroys that are due happen.
        /// </summary>
        public static void Step()
        {
            frameCount++;
            time += FrameTime;
            if (pendingScene != null)
            {
                LoadPendingScene();
            }
            foreach (var behaviour in behaviours.ToList().Where(b => b.isActiveAndEnabled && !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var behaviour in behaviours.ToList().Where(b => b.isActiveAndEnabled && b.started))
            {
                behaviour.Send("Update");
            }
            foreach (var coroutine in coroutines.ToList())
            {
                if (!coroutine.done && coroutine.yieldedFrame < frameCount && coroutine.resumeAt <= time + 1e-6)
                {
                    MonoBehaviour.Advance(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var destroy in pendingDestroys.Where(d => d.Value <= time + 1e-6).ToList())
            {
                pendingDestroys.Remove(destroy);
                if (destroy.Key is GameObject gameObject)
                {
                    gameObject.DestroyNow();
                }
                else if (destroy.Key is Component component && !component.destroyed)
                {
                    component.gameObject.DestroyComponent(component);
                }
            }
        }

        /// <summary>
        /// Runs frames for that many seconds of game time.
        /// </summary>
        public static void Run(float seconds)
        {
            for (var i = 0; i < Math.Ceiling(seconds / FrameTime - 1e-3); i++)
            {
                Step();
            }
        }

        private static void LoadPendingScene()
        {
            var sceneName = pendingScene;
            pendingScene = null;
            foreach (var root in ActiveScene.roots.ToList())
            {
                root.DestroyNow();
            }
            _activeScene = new SceneData(sceneName);
            SceneManagement.SceneManager.RaiseSceneLoaded(new SceneManagement.Scene(_activeScene));
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return FrameDriver.FrameTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return FrameDriver.FrameTime; }
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;

        public Touch(float x, float y, TouchPhase phase)
        {
            position = new Vector2(x, y);
            this.phase = phase;
        }
    }

    public static class Input
    {
        internal static Touch[] current = new Touch[0];

        public static int touchCount
        {
            get { return current.Length; }
        }

        public static Touch[] touches
        {
            get { return current; }
        }
    }

    /// <summary>
    /// A portrait phone.
    /// </summary>
    public static class Screen
    {
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }

        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.WriteLine("Vibration");
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Playing a sound prints a line that names it.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play()
        {
            Console.WriteLine("Sound: " + clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("Sound: " + clip);
        }
    }

    /// <summary>
    /// Assets by path: what the start registered, else a blank placeholder of the asked type named
    /// by its path. A registered game object becomes an asset, outside every scene, like a prefab.
    /// </summary>
    public static class Resources
    {
        private static Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            if (asset is GameObject gameObject)
            {
                gameObject.MoveTo(null);
            }
            _assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!_assets.TryGetValue(path, out var asset))
            {
                asset = (Object)Activator.CreateInstance(systemTypeInstance);
                asset.name = path;
                _assets[path] = asset;
            }
            return asset is GameObject gameObject && systemTypeInstance != typeof(GameObject) ? gameObject.GetComponent(systemTypeInstance) : asset;
        }
    }

    /// <summary>
    /// Kept in memory for as long as the process runs, as the phone's store would keep it.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> _ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return _ints.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            _ints[key] = value;
        }

        public static void DeleteKey(string key)
        {
            _ints.Remove(key);
        }
    }
}
