using System.Collections.Generic;
using HeroUI.Presenter.Observers;

namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// A province's unlocking as the screens follow it: its start passed on to the start listeners (listening to the
	/// presenter source while anyone listens), its end and discovery reported by the source to the finish listeners.
	/// </summary>
	public class ProvinceUnlockingStatusObserver : IProvinceUnlockingStatusPresenter
	{
		private readonly IPresenterSource _source;
		private readonly List<IProvinceUnlockStartObserver> _startListeners = new List<IProvinceUnlockStartObserver>();

		public ProvinceUnlockingStatusObserver(IPresenterSource source)
		{
			_source = source;
		}

		/// <summary>
		/// The first start listener hooks this object into the source, so the source is only
		/// listened to while someone cares.
		/// </summary>
		public void RegisterStartObserver(IProvinceUnlockStartObserver listener)
		{
			if (_startListeners.Count == 0)
			{
				_source.RegisterProvinceUnlockingStart(this);
			}
			// No duplicate check is made. A listener added twice is called twice and needs two
			// removals.
			_startListeners.Add(listener);
		}

		public void UnRegisterStartObserver(IProvinceUnlockStartObserver listener)
		{
			// Requiring a successful Remove means an unknown listener can never unhook this object
			// while others still listen.
			if (_startListeners.Remove(listener) && _startListeners.Count == 0)
			{
				_source.UnregisterProvinceUnlockingStart(this);
			}
		}

		/// <summary>
		/// Finish listeners are not kept here. They go straight to the source.
		/// </summary>
		public void RegisterFinishObserver(IProvinceUnlockingObserver listener)
		{
			_source.RegisterProvinceUnlocking(listener);
		}

		public void UnRegisterFinishObserver(IProvinceUnlockingObserver listener)
		{
			_source.UnregisterProvinceUnlocking(listener);
		}

		public void OnUnlockStart()
		{
			// This walks a copy, so a listener may unregister itself during the callback.
			foreach (var listener in new List<IProvinceUnlockStartObserver>(_startListeners))
			{
				listener.OnUnlockStart();
			}
		}
	}
}
