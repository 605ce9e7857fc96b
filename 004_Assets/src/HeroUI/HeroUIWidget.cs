/*
 * Base class for UI widgets. Dispose does nothing by itself except raise OnDisposeRequest, when it
 * is set, passing the widget to its owner.
 */
using System;

using UnityEngine;

namespace HeroUI
{
    public abstract class HeroUIWidget : MonoBehaviour, IUIWidget
    {
		public Action<MonoBehaviour> OnDisposeRequest { get; set; }

        protected HeroUIWidget()
        {
        }

        public virtual void Dispose()
        {
			if (OnDisposeRequest != null)
			{
				OnDisposeRequest(this);
			}
        }
    }
}
