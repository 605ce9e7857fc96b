// Stands in for Unity's engine (UnityEngine.Object): names, Unity's null semantics for destroyed objects,
// Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId = 1;
        readonly int instanceId = nextInstanceId++;
        internal bool destroyed;

        string objectName;

        // A component's name is its GameObject's.
        public string name
        {
            get
            {
                var c = this as Component;
                return c != null && (object)c.gameObject != null ? c.gameObject.name : objectName;
            }
            set
            {
                var c = this as Component;
                if (c != null && (object)c.gameObject != null)
                    c.gameObject.name = value;
                else
                    objectName = value;
            }
        }

        public override string ToString()
        {
            return destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override bool Equals(object other)
        {
            var o = other as Object;
            if (other != null && o == null)
                return false;
            return this == o;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = IsNull(a), bIsNull = IsNull(b);
            if (aIsNull || bIsNull)
                return aIsNull && bIsNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Clone(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, null, false, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloner.Clone(original, parent, false, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
                return;
            // Nothing here stops an asset from being scheduled for destruction, unlike Unity,
            // which refuses to destroy assets with Destroy and logs an error.
            PlayerLoop.ScheduleDestroy(obj, t);
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
                go = ((Component)target).gameObject;
            // A child or its component marks its whole root as kept here, unlike Unity, which only
            // keeps root GameObjects and logs a warning for any other.
            if (go != null)
                go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in SceneObjects.All())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                        found.Add(c);
            }
            return found.ToArray();
        }
    }
}
