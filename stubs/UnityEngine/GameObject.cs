// Stands in for Unity's engine (UnityEngine.GameObject): a named object in the scene holding components,
// with its own active flag; its place in the tree is its Transform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool keptOnLoad;
        internal bool asset;
        internal string sceneName = SceneManagement.SceneManager.Current;
        readonly Transform ownTransform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tag = "Untagged";
            ownTransform = new Transform();
            ownTransform.Attach(this);
            this.components.Add(ownTransform);
            SceneObjects.Add(this);
            foreach (var type in components)
                AddComponent(type);
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is stored as the tag here, unlike Unity, which throws a UnityException when
        /// the tag is not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; }

        /// <summary>
        /// Any number is stored as the layer here, unlike Unity, which only accepts layers 0 to 31
        /// and logs an error for others.
        /// </summary>
        public int layer { get; set; }

        public SceneManagement.Scene scene
        {
            get { return new SceneManagement.Scene { sceneName = keptOnLoad ? "DontDestroyOnLoad" : transform.root.gameObject.sceneName }; }
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeFlag || destroyed)
                    return false;
                var parent = ownTransform.parent;
                return parent == null ? !asset : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value || destroyed)
                return;
            activeFlag = value;
            Lifecycle.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
                return ownTransform;
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.m_Type0) == null)
                    AddComponent(required.m_Type0);
            var component = Component.Create(componentType);
            component.Attach(this);
            components.Add(component);
            Lifecycle.Added(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            return GetComponents(typeof(T)).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            if (includeInactive || ActiveChain)
                CollectInChildren(type, includeInactive, found);
            return found.ToArray();
        }

        // Active with all its parents (a loaded view's objects too, which are not in the scene).
        bool ActiveChain
        {
            get { return activeFlag && !destroyed && (ownTransform.parent == null || ownTransform.parent.gameObject.ActiveChain); }
        }

        void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            found.AddRange(GetComponents(type));
            foreach (var child in ownTransform.children.ToArray())
                if (includeInactive || child.gameObject.activeFlag)
                    child.gameObject.CollectInChildren(type, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component GetComponentInParent(Type type)
        {
            // Passing true makes this look through inactive GameObjects as well, unlike Unity,
            // where GetComponentInParent without an includeInactive argument skips components on
            // inactive GameObjects.
            return GetComponentsInParent(type, true).FirstOrDefault();
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            for (var t = ownTransform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.ActiveChain)
                    found.AddRange(t.gameObject.GetComponents(type));
            return found.ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Lifecycle.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in SceneObjects.Roots())
                    if (root.name == parts[0] && root.activeInHierarchy)
                    {
                        if (parts.Length == 1)
                            return root;
                        var t = root.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy)
                            return t.gameObject;
                    }
                return null;
            }
            return SceneObjects.All().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            foreach (var child in ownTransform.children.ToArray())
                child.gameObject.DestroyNow();
            if (activeFlag)
            {
                activeFlag = false;
                Lifecycle.Refresh(this);
            }
            foreach (var c in components.ToArray())
                c.DestroyNow();
            ownTransform.SetParent(null, false);
            SceneObjects.Remove(this);
            destroyed = true;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    // The stand-in's list of the live GameObjects, in the order they were made.
    static class SceneObjects
    {
        static readonly List<GameObject> all = new List<GameObject>();

        internal static void Add(GameObject go)
        {
            all.Add(go);
        }

        internal static void Remove(GameObject go)
        {
            all.Remove(go);
        }

        // The objects in the scene: not the loaded views (prefab assets) nor their parts.
        internal static IEnumerable<GameObject> All()
        {
            return all.Where(go => !go.transform.root.gameObject.asset).ToArray();
        }

        internal static IEnumerable<GameObject> Roots()
        {
            return All().Where(go => go.transform.parent == null);
        }
    }
}
