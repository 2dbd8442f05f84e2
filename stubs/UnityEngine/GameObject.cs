// Stand-in for the Unity engine: game objects, their activation, and parent and child transforms.
// Every transform is a RectTransform, as UI objects' are. Not the engine's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData sceneData;
        private bool _activeSelf = true;

        /// <summary>
        /// Any string is taken here. Unity throws when a tag that is not defined in the project is
        /// set.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name = "New Game Object") : this(name, true)
        {
        }

        internal GameObject(string name, bool inActiveScene)
        {
            this.name = name;
            components.Add(new RectTransform { gameObject = this });
            if (inActiveScene)
            {
                MoveTo(FrameDriver.ActiveScene);
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                var parent = transform.parent;
                return _activeSelf && !destroyed && (parent != null ? parent.gameObject.activeInHierarchy : sceneData != null);
            }
        }

        public SceneManagement.Scene scene
        {
            get
            {
                var root = transform;
                while (root.parent != null)
                {
                    root = root.parent;
                }
                return new SceneManagement.Scene(root.gameObject.sceneData);
            }
        }

        public void SetActive(bool value)
        {
            var wasActive = activeInHierarchy;
            _activeSelf = value;
            Refresh(wasActive);
        }

        internal void SetActiveFlag(bool value)
        {
            _activeSelf = value;
        }

        internal void Refresh(bool wasActive)
        {
            if (!wasActive && activeInHierarchy)
            {
                Activate(this);
            }
            else if (wasActive && !activeInHierarchy)
            {
                Deactivate(this);
            }
        }

        internal void MoveTo(SceneData target)
        {
            var wasActive = activeInHierarchy;
            sceneData?.roots.Remove(this);
            sceneData = target;
            target?.roots.Add(this);
            Refresh(wasActive);
        }

        /// <summary>
        /// Awake then OnEnable for each behaviour that has not had them, parents before children.
        /// </summary>
        internal static void Activate(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (gameObject.activeInHierarchy)
                {
                    behaviour.Wake();
                }
            }
            foreach (var child in gameObject.transform.children.ToList())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Deactivate(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Sleep();
                behaviour.StopAllCoroutines();
            }
            foreach (var child in gameObject.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds the components that [RequireComponent] asks for first; on an active object the new
        /// behaviour gets Awake and OnEnable at once.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            foreach (var required in componentType.GetCustomAttributes<RequireComponent>(true).SelectMany(r => r.types))
            {
                if (GetComponent(required) == null)
                {
                    AddComponent(required);
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                behaviour.Wake();
            }
            return component;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub. Unity throws instead.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FrameDriver.LoadedObjects().FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        /// <summary>
        /// OnDisable, then OnDestroy for behaviours that were awoken, children first; the object
        /// leaves its parent or scene.
        /// </summary>
        internal void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            foreach (var child in transform.children.ToList())
            {
                child.gameObject.DestroyNow();
            }
            foreach (var component in components.ToList())
            {
                DestroyComponent(component);
            }
            destroyed = true;
            transform.Attach(null);
            sceneData?.roots.Remove(this);
            sceneData = null;
        }

        internal void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                behaviour.Sleep();
                behaviour.StopAllCoroutines();
                if (behaviour.awoken)
                {
                    behaviour.Send("OnDestroy");
                }
                FrameDriver.behaviours.Remove(behaviour);
            }
            component.destroyed = true;
            if (!(component is Transform))
            {
                components.Remove(component);
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// worldPositionStays is ignored and the local values are kept. Unity, when it is true,
        /// changes the local position, rotation and scale so that the world pose stays the same.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            var wasActive = gameObject.activeInHierarchy;
            gameObject.sceneData?.roots.Remove(gameObject);
            gameObject.sceneData = null;
            Attach(parent);
            if (parent == null)
            {
                gameObject.sceneData = FrameDriver.ActiveScene;
                FrameDriver.ActiveScene.roots.Add(gameObject);
            }
            gameObject.Refresh(wasActive);
        }

        internal void Attach(Transform parent)
        {
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
        }

        /// <summary>
        /// A root object is left where it is here. Unity moves it to the top of its scene's roots.
        /// </summary>
        public void SetAsFirstSibling()
        {
            var siblings = _parent != null ? _parent.children : null;
            if (siblings != null)
            {
                siblings.Remove(this);
                siblings.Insert(0, this);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        /// <summary>
        /// Here this is simply localPosition's x and y, as if the anchors and pivot sat at the
        /// parent's centre. Unity measures it from the anchors to the pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// The pivot is fixed at the centre here and the anchors play no part. Unity's rect follows
        /// the pivot and the anchors.
        /// </summary>
        public Rect rect
        {
            get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); }
        }
    }
}
