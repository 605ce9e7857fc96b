// Stands in for Unity's engine: Instantiate's copy. A GameObject is copied with its children and components;
// the components' serialized fields (public or [SerializeField]) are copied, and references to objects inside
// the copied tree point at their copies, as in Unity. Other objects (materials, ScriptableObjects) are copied
// field by field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Copies objects as Unity's Instantiate does, with two exceptions. A nested container, such as
    /// a jagged array or a list of lists, counts as serialized here and is copied, while Unity
    /// serializes no nested container. A null field of a serializable class stays null here, while
    /// Unity's copy gets a new instance for it.
    /// </summary>
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (sourceGo == null)
            {
                var copy = original is Material ? new Material((Material)original) : (Object)New(original.GetType());
                CopyFields(original, copy, original.GetType(), new Dictionary<Object, Object>(), original.GetType().Assembly == typeof(Object).Assembly);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            var root = CopyTree(sourceGo, map);
            root.asset = true;
            root.name = sourceGo.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, pair.Key.GetType().Assembly == typeof(Object).Assembly);
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            if (parent != null)
                root.transform.SetParent(parent, worldPositionStays);
            root.asset = false;
            Lifecycle.Refresh(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.asset = true;
            go.activeFlag = source.activeFlag;
            go.tag = source.tag;
            go.layer = source.layer;
            go.transform.CopyPlaceFrom(source.transform);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                var copy = Component.Create(c.GetType());
                copy.Attach(go);
                go.components.Add(copy);
                var b = c as Behaviour;
                if (b != null)
                    ((Behaviour)copy).enabledFlag = b.enabledFlag;
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
                childCopy.asset = false;
            }
            return go;
        }

        static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map, bool all)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (all ? !f.IsInitOnly : IsSerialized(f))
                        f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
        }

        // A new instance, through the parameterless constructor if the class has one.
        static object New(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized || f.IsLiteral)
                return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                return false;
            return Serializable(f.FieldType);
        }

        static bool Serializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
                return true;
            if (type.IsArray)
                return type.GetArrayRank() == 1 && Serializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(type.GetGenericArguments()[0]);
            return type.IsSerializable && !type.IsAbstract && !type.IsInterface && !typeof(Delegate).IsAssignableFrom(type) && !type.IsGenericType;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
                return value;
            var obj = value as Object;
            if (obj != null)
            {
                Object copy;
                return map.TryGetValue(obj, out copy) ? copy : obj;
            }
            if (depth > 10)
                return value;
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                    copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            var type = value.GetType();
            // A class-type value from the engine's own assembly is returned as it is, so the
            // original and the copy share one instance, where Unity's serializer would give the
            // copy its own.
            if (!type.IsSerializable || type.IsGenericType || type.Assembly == typeof(Object).Assembly || type.Assembly == typeof(object).Assembly)
                return value;
            var clone = New(type);
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f))
                        f.SetValue(clone, CopyValue(f.GetValue(value), map, depth + 1));
            return clone;
        }
    }
}
