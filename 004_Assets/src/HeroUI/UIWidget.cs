/*
 * Gives widgets a list of click observers. Each observer is registered at most once.
 * HandleOnClicked passes the widget itself to every registered observer. The list is emptied on
 * both Dispose and OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Version of UIWidget that have a ClickObserver infrastructure
/// </summary>
namespace HeroUI
{
	[Obsolete("Please use `HeroUIWidget` instead and implement your own observer registration. The use of a generic class parameter here doesn't make sense.")]
	public abstract class UIWidget<T> : HeroUIWidget
		where T : UIWidget<T>
	{
		List<IWidgetClickObserver<T>> _observers = new List<IWidgetClickObserver<T>>();

		protected UIWidget() : base()
		{
		}

		public override void Dispose()
		{
			base.Dispose();

            ClearObservers();
		}

		protected virtual void OnDestroy()
		{
            ClearObservers();
		}

		public void ClearObservers()
		{
			_observers.Clear();
		}

		public void RegisterClickObserver(IWidgetClickObserver<T> observer)
		{
			if (!_observers.Contains(observer))
			{
				_observers.Add(observer);
			}
		}

		public void UnRegisterClickObserver(IWidgetClickObserver<T> observer)
		{
			if (_observers.Contains(observer))
			{
				_observers.Remove(observer);
			}
		}

		public virtual void HandleOnClicked()
		{
			NotifyObservers();
		}

		private void NotifyObservers()
		{
			// Let's just work with a list as it's small enough to not require an iterable list implementation
			for (int i = 0; i < _observers.Count; i++)
			{
				if (_observers[i] != null)
				{
					// The cast holds because T is constrained to UIWidget<T>, so each subclass
					// names itself as T.
					_observers[i].HandleOnClicked((T)this);
				}
				else
				{
					// Removing a null entry shifts the later entries down, so i steps back to
					// avoid skipping the next one.
					_observers.RemoveAt(i);
					i--;
				}
			}
		}
	}
}
