using System;
using UnityEngine;

namespace Factories
{
    /// <summary>
    /// A prefab made by an IPrefabFactory; Dispose gives it back to the factory that made it.
    /// </summary>
    public class FactoryPrefab : MonoBehaviour
    {
        public Action<FactoryPrefab> OnDisposeRequest { get; set; }

        public virtual void Dispose()
        {
            // Without a registered handler, Dispose does nothing and the object stays in the
            // scene.
            if (OnDisposeRequest != null)
            {
                OnDisposeRequest(this);
            }
        }
    }
}
