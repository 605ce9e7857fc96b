/*
 * Relays replaced missions from the presenter source to its own listeners.
 */
using System.Collections.Generic;
using HeroUI.Presenter.Observers;

namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// Passes a replaced mission on to its listeners; listens to the presenter source while anyone listens to it.
	/// </summary>
	public class MissionReplacedStatusPresenter : IMissionReplacedStatusPresenter
	{
		private readonly IPresenterSource _source;
		private readonly List<IMissionReplacedObserver> _listeners = new List<IMissionReplacedObserver>();

		public MissionReplacedStatusPresenter(IPresenterSource source)
		{
			_source = source;
		}

		public void RegisterObserver(IMissionReplacedObserver listener)
		{
			// Only the first listener registers this presenter with the source. Duplicates are not
			// checked, so a listener added twice is notified twice and must be removed twice.
			if (_listeners.Count == 0)
			{
				_source.RegisterReplacedMissionObserver(this);
			}
			_listeners.Add(listener);
		}

		public void UnRegisterObserver(IMissionReplacedObserver listener)
		{
			// Remove returns false for an unknown listener, so that case never unsubscribes from
			// the source.
			if (_listeners.Remove(listener) && _listeners.Count == 0)
			{
				_source.UnregisterReplacedMissionObserver(this);
			}
		}

		public void HandleOnMissionReplaced(IMissionPresenter newMission)
		{
			// Walks a copy, so a listener may unregister itself during its callback.
			foreach (var listener in new List<IMissionReplacedObserver>(_listeners))
			{
				listener.HandleOnMissionReplaced(newMission);
			}
		}
	}
}
