// Stand-in for the Unity engine: objects, components, behaviours and their messages, coroutines,
// cloning and destruction, as the game's scripts rely on them. Not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;

        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = Clone(source, map);
            foreach (var pair in map.Where(pair => pair.Key is Component).ToList())
            {
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            clone.name = source.name + "(Clone)";
            if (parent != null)
            {
                clone.transform.SetParent(parent);
            }
            else
            {
                clone.MoveTo(FrameDriver.ActiveScene);
            }
            return map[original];
        }

        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, false) { tag = source.tag };
            clone.SetActiveFlag(source.activeSelf);
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var component in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in source.transform.children)
            {
                Clone(child.gameObject, map).transform.Attach(clone.transform);
            }
            return clone;
        }

        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                // Only public instance fields are copied here, whereas Unity also copies private
                // fields marked SerializeField and gives the clone its own copies of serializable
                // classes and lists; here such objects are shared by original and clone, and
                // Objects inside a List keep pointing at the original's members.
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(copy, Remap(field.GetValue(source), map));
                }
            }
            if (source is Behaviour behaviour)
            {
                ((Behaviour)copy).enabledFlag = behaviour.enabledFlag;
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object original && map.TryGetValue(original, out var clone))
            {
                return clone;
            }
            if (value is Object[] array)
            {
                var copy = (Object[])array.Clone();
                for (var i = 0; i < copy.Length; i++)
                {
                    copy[i] = (Object)Remap(copy[i], map);
                }
                return copy;
            }
            return value;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            FrameDriver.pendingDestroys.Add(new KeyValuePair<Object, double>(obj, FrameDriver.time + t));
        }

        /// <summary>
        /// Moves a root object (or the root object of a component) into the scene that outlives
        /// scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var gameObject = target as GameObject ?? ((Component)target).gameObject;
            if (gameObject.transform.parent == null)
            {
                gameObject.MoveTo(FrameDriver.DontDestroyScene);
            }
        }

        public override string ToString()
        {
            // Unity returns the name followed by the type in brackets, as in "Cube
            // (UnityEngine.GameObject)"; this stub returns the name alone.
            return name;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(gameObject, found, includeInactive);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject gameObject, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy)
            {
                return;
            }
            found.AddRange(gameObject.components.OfType<T>());
            foreach (var child in gameObject.transform.children)
            {
                Collect(child.gameObject, found, includeInactive);
            }
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                if (this is MonoBehaviour behaviour && gameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        behaviour.Wake();
                    }
                    else
                    {
                        behaviour.Sleep();
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && gameObject.activeInHierarchy; }
        }
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal double resumeAt;
        internal int yieldedFrame;
        internal bool done;
    }

    /// <summary>
    /// Messages are found by name on the most derived type that declares them, whatever their
    /// access. Reset is an editor message and is never sent.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        private static Dictionary<string, MethodInfo> _messages = new Dictionary<string, MethodInfo>();

        internal bool awoken;
        internal bool started;
        internal bool onEnableSent;

        internal void Send(string message)
        {
            var key = GetType().FullName + "." + message;
            if (!_messages.TryGetValue(key, out var method))
            {
                for (var type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                _messages[key] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception exception)
            {
                Debug.Log(exception);
            }
        }

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                FrameDriver.behaviours.Add(this);
                Send("Awake");
            }
            if (enabledFlag && !onEnableSent && gameObject.activeInHierarchy)
            {
                onEnableSent = true;
                Send("OnEnable");
            }
        }

        internal void Sleep()
        {
            if (onEnableSent)
            {
                onEnableSent = false;
                Send("OnDisable");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this };
            coroutine.stack.Push(routine);
            FrameDriver.coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            coroutine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in FrameDriver.coroutines.Where(c => c.owner == this))
            {
                coroutine.done = true;
            }
        }

        internal static void Advance(Coroutine coroutine)
        {
            while (!coroutine.done)
            {
                bool moved;
                try
                {
                    moved = coroutine.stack.Peek().MoveNext();
                }
                catch (Exception exception)
                {
                    Debug.Log(exception);
                    coroutine.done = true;
                    return;
                }
                if (coroutine.done)
                {
                    return;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    coroutine.done = coroutine.stack.Count == 0;
                    continue;
                }
                var current = coroutine.stack.Peek().Current;
                if (current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.yieldedFrame = FrameDriver.frameCount;
                // Any other yielded value, a Coroutine from StartCoroutine included, only records
                // a resume time with no delay, whereas Unity makes a routine that yields a
                // Coroutine wait until that coroutine has finished.
                coroutine.resumeAt = FrameDriver.time + ((current as WaitForSeconds)?.seconds ?? 0f);
                return;
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;

        public RequireComponent(params Type[] types)
        {
            this.types = types;
        }
    }
}
