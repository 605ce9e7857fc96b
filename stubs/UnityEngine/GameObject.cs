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

        public string tag { get; set; }

        public int layer { get; set; }

        public bool isStatic { get; set; }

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

        [Obsolete("use activeSelf / SetActive")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value || destroyed)
                return;
            activeFlag = value;
            Lifecycle.Refresh(this);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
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
                foreach (var t in new[] { required.m_Type0, required.m_Type1, required.m_Type2 })
                    if (t != null && GetComponent(t) == null)
                        AddComponent(t);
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

        public Component GetComponent(string type)
        {
            foreach (var c in components)
                if ((c.GetType().Name == type || c.GetType().FullName == type) && !c.destroyed)
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            return GetComponents(typeof(T)).Cast<T>().ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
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

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            CollectInChildren(type, includeInactive, found);
            return found.ToArray();
        }

        void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy && !asset)
                return;
            if (!includeInactive && !activeFlag)
                return;
            found.AddRange(GetComponents(type));
            foreach (var child in ownTransform.children.ToArray())
                child.gameObject.CollectInChildren(type, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component GetComponentInParent(Type type)
        {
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
                if (includeInactive || t.gameObject.activeInHierarchy)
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

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Lifecycle.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (var t = ownTransform; t != null; t = t.parent)
                received |= Lifecycle.Send(t.gameObject, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (var t in ownTransform.SelfAndDescendants())
                if (t.gameObject.activeInHierarchy)
                    received |= Lifecycle.Send(t.gameObject, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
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

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return SceneObjects.All().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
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
