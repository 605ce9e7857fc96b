using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using OX;

namespace BattleLogic
{
    /// <summary>
    /// Copies an object of type T.
    /// </summary>
    public class TypeCloner<T>
    {
        /// <summary>
        /// Maps each source object to its copy for one CloneType call, so shared references and
        /// cycles end up pointing at a single copy.
        /// </summary>
        private VisitedGraph visited;
        /// <summary>
        /// Field lists per type, rebuilt on each CloneType call.
        /// </summary>
        private Dictionary<Type, FieldInfo[]> fields;
        public TypeCloner()
        {
            visited = new VisitedGraph();
        }

        /// <summary>
        /// Copies the object recursively.
        /// </summary>
        /// <param name="obj">Root object.</param>
        /// <returns>Copy of the root object.</returns>
        public T CloneType(T obj)
        {
            // Every call starts with a new map, so copies from an earlier call are never reused.
            // The previous count is handed to the new map's constructor.
            if (visited != null)
            {
                visited = new VisitedGraph(visited.Count);
            }
            else
            {
                visited = new VisitedGraph();
            }
            fields = new Dictionary<Type, FieldInfo[]>();
            return (T)Copy(obj);
        }

        /// <summary>
        /// Copies an object. Returns a copy of the starting object if it already exists in the graph.
        /// </summary>
        /// <param name="instance">The object which should be copied.</param>
        private object Copy(object instance)
        {
            if (instance == null)
            {
                return null;
            }

            var instanceType = instance.GetType();

            // Type objects are shared, not copied.
            if (typeof(Type).IsAssignableFrom(instanceType))
            {
                return instance;
            }

            // These values are shared as they are. Structs that are not primitive fall through and
            // are copied field by field.
            if (instanceType.IsPointer || instanceType == typeof(Pointer) || instanceType.IsPrimitive ||
                instanceType == typeof(string) || instance is Immutable)
            {
                return instance;
            }
            else if (instanceType.IsArray)
            {
                return (object)CloneArray((Array)instance);
            }
            else if (instance is Delegate)
            {
                // A delegate can't be made uninitialized: the same methods, on the copies of their targets.
                return Delegate.Combine(((Delegate)instance).GetInvocationList()
                    .Select(d => Delegate.CreateDelegate(instanceType, Copy(d.Target), d.Method)).ToArray());
            }

            // DeduceInstance runs even for an object that was already copied. In that case Clone
            // returns the earlier copy and the new instance is dropped.
            var copy = DeduceInstance(instance, instanceType);
            return Clone(instance, copy, instanceType);
        }

        /// <summary>
        /// Copies an object recursively. Returns a copy of the starting object if it already exists in the graph.
        /// </summary>
        /// <param name="instance">The object which should be copied</param>
        /// <param name="copy">The copy of the instance</param>
        /// <param name="type">The type of the objects you are handling</param>
        private object Clone(object instance, object copy, Type type)
        {
            if (visited.ContainsKey(instance))
            {
                return visited[instance];
            }

            // The copy is registered before its fields are walked, so a reference back to this
            // object finds the copy instead of recursing forever.
            visited.Add(instance, copy);

            // Base types are walked because GetFields with Instance does not return private fields
            // declared in a base class.
            while (type != null)
            {
                foreach (FieldInfo field in GetNonPublicFields(type))
                {
                    object value = field.GetValue(instance);
                    // A value that was already copied is linked to its existing copy, so shared
                    // references stay shared.
                    if (visited.ContainsKey(value))
                    {
                        field.SetValue(copy, visited[value]);
                    }
                    else
                    {
                        field.SetValue(copy, Copy(value));
                    }
                }
                type = type.BaseType;
            }

            return copy;
        }

        /// <summary>
        /// Simple cache for instance fields.
        /// </summary>
        /// <param name="type">Type</param>
        /// <returns>Public and non-public instance fields</returns>
        private FieldInfo[] GetNonPublicFields(Type type)
        {
            if (fields.ContainsKey(type))
            {
                return fields[type];
            }

            // Inherited non-private fields come back at every level of the walk in Clone. They are
            // set more than once, to the same copy for references.
            var typefields = type.GetFields(BindingFlags.NonPublic | BindingFlags.Public |
                                            BindingFlags.Instance);
            fields[type] = typefields;
            return typefields;
        }

        /// <summary>
        /// Creates a clone of an 1D or 2D array. Only these two are supported.
        /// </summary>
        /// <param name="instance">The array instance.</param>
        private object CloneArray(Array instance)
        {
            // Arrays use the same map as objects, so an array referenced twice is copied once.
            if (visited.ContainsKey(instance))
            {
                return visited[instance];
            }
            int arrayLength = instance.Length;
            Array copiedArray = null;
            switch (instance.Rank)
            {
                case 1:
                    copiedArray = (Array)Activator.CreateInstance(instance.GetType(), arrayLength);
                    // Registered before the elements are copied, so an element that refers back to
                    // this array gets the copy.
                    visited.Add(instance, copiedArray);
                    for (int i = 0; i < arrayLength; i++)
                    {
                        object arrayValue = Copy(instance.GetValue(i));
                        copiedArray.SetValue(arrayValue, i);
                    }
                    break;
                case 2:
                    // Indexing starts at 0, so the array is taken to be zero-based.
                    var one = instance.GetLength(0);
                    var two = instance.GetLength(1);
                    copiedArray = (Array)Activator.CreateInstance(instance.GetType(), one, two);
                    visited.Add(instance, copiedArray);
                    for (int i = 0; i < one; i++)
                    {
                        for (int j = 0; j < two; j++)
                        {
                            object arrayValue = Copy(instance.GetValue(i, j));
                            copiedArray.SetValue(arrayValue, i, j);
                        }
                    }
                    break;
                default:
                    // Jagged arrays are rank 1 and are accepted: each inner array is copied
                    // through Copy.
                    throw new ArgumentException(string.Format("Arrays of {0} dimensions are not supported",
                                                              instance.Rank));
            }
            return copiedArray;
        }


        private object DeduceInstance(object instance, Type instanceType)
        {
            // check if the object implements our copyable interface
            if(typeof(OX.OX.Copyable.Copyable).IsAssignableFrom(instanceType))
            {
                var copyable = instance as OX.OX.Copyable.Copyable;
                return copyable.CreateInstanceForCopy();
            }
            // check if there is an instance provider for the given type
            foreach (IInstanceProvider provider in InstanceProviderHandler.Providers)
            {
                // Exact type match only. A provider registered for a base type is not used for its
                // subclasses.
                if (provider.Provided == instanceType)
                {
                    return provider.CreateCopy(instance);
                }
            }

            // if all else fails provide an uninitialized object
            try
            {
                // No constructor or field initializer runs. Clone then overwrites every field.
                return FormatterServices.GetUninitializedObject(instanceType);
            }
            catch
            {
                // Any failure becomes this ArgumentException naming the type. The original
                // exception is not attached.
                throw new ArgumentException(
                    string.Format("Object of type {0} cannot be cloned because an uninitialized object could not be created.",
                    instanceType.FullName));
            }
        }
    }
}
