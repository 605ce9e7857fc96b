using System.Collections.Generic;

namespace OX
{
    /// <summary>
    /// A generic visited object graph keeping track of deep copied objects and the source objects.
    /// This avoids infinite recursion or deep copying the same object multiple times.
    /// </summary>
    internal class VisitedGraph : Dictionary<object, object>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VisitedGraph"/> class.
        /// </summary>
        /// <param name="capacity">The capacity.</param>
        public VisitedGraph(int capacity) : base(capacity)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VisitedGraph"/> class.
        /// </summary>
        public VisitedGraph()
        {
        }

        /// <summary>
        /// Determines whether the specified key contains key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        ///   <c>true</c> if the specified key contains key; otherwise, <c>false</c>.
        /// </returns>
        public new bool ContainsKey(object key)
        {
            // "null" can be returned for object graph check for Nullable
            if (key == null)
            {
                // Dictionary throws on a null key, so null is reported as present and mapped to
                // null by the indexer below.
                return true;
            }

            // new hides rather than overrides, so calls through a Dictionary<object, object>
            // reference skip the null check.
            return base.ContainsKey(key);
        }

        /// <summary>
        /// Gets the <see cref="System.Object"/> with the specified key.
        /// </summary>
        public new object this[object key]
        {
            // Only a getter is declared, and it hides the base indexer, so entries are added with
            // Add or through a base-typed reference.
            get
            {
                // "null" can be returned for object graph check for Nullable
                if (key == null)
                {
                    return null;
                }

                // A non-null key that is missing still throws KeyNotFoundException.
                return base[key];
            }
        }
    }
}
