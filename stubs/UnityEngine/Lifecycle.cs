// Stands in for Unity's engine: how Unity calls a MonoBehaviour's messages (Awake, OnEnable, Start, Update,
// LateUpdate, OnDisable, OnDestroy and SendMessage), found by name on the class, private or public.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Lifecycle
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // The MonoBehaviours that have been woken (Awake called) and not destroyed, in that order.
        internal static readonly List<MonoBehaviour> awake = new List<MonoBehaviour>();

        internal static void Refresh(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants())
                foreach (var c in t.gameObject.components.ToArray())
                    Refresh(c as Behaviour);
        }

        internal static void Added(Component c)
        {
            Refresh(c as Behaviour);
        }

        internal static void Refresh(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || mb.destroyed)
                return;
            bool active = mb.gameObject.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                awake.Add(mb);
                Call(mb, "Awake");
                if (mb.destroyed)
                    return;
                active = mb.gameObject.activeInHierarchy;
            }
            bool on = active && mb.enabled && mb.awoken;
            if (on && !mb.onEnableCalled)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
            else if (!on && mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable");
                if (!mb.gameObject.activeInHierarchy)
                    mb.StopAllCoroutines();
            }
        }

        internal static void Removed(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null)
                return;
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable");
            }
            if (mb.awoken)
                Call(mb, "OnDestroy");
            mb.StopAllCoroutines();
            mb.CancelInvoke();
            awake.Remove(mb);
        }

        // Calls the parameterless message on the behaviour if its class has it; a Start that is a coroutine runs as one.
        internal static void Call(MonoBehaviour mb, string message)
        {
            var m = Find(mb.GetType(), message, 0);
            if (m == null)
                return;
            try
            {
                var result = m.Invoke(mb, null);
                var routine = result as IEnumerator;
                if (routine != null)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static bool Has(MonoBehaviour mb, string message)
        {
            return Find(mb.GetType(), message, 0) != null;
        }

        // SendMessage: calls the method on every MonoBehaviour of the object that has it; tells if any had. Inactive
        // objects get no messages.
        internal static bool Send(GameObject go, string message, object value)
        {
            bool received = false;
            if (!go.activeInHierarchy)
                return false;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed)
                    continue;
                var m = Find(mb.GetType(), message, 1) ?? Find(mb.GetType(), message, 0);
                if (m == null)
                    continue;
                received = true;
                try
                {
                    var result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null);
                    var routine = result as IEnumerator;
                    if (routine != null)
                        mb.StartCoroutine(routine);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
            return received;
        }

        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            Dictionary<string, MethodInfo> ofType;
            if (!methods.TryGetValue(type, out ofType))
                methods[type] = ofType = new Dictionary<string, MethodInfo>();
            string key = name + "/" + parameters;
            MethodInfo found;
            if (ofType.TryGetValue(key, out found))
                return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
                if (found != null)
                    break;
            }
            ofType[key] = found;
            return found;
        }
    }
}
