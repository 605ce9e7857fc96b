/*
 * Subscribes to the monitor's status event when built and relays each change to the registered
 * observers; Status reads the monitor's current value on each access.
 */
using System.Collections.Generic;
using Hero.Network;

namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// The network's state as the monitor measures it, passed on to the widgets that listen (e.g. a slow connection).
	/// </summary>
	public class NetworkStatusPresenter : INetworkStatusPresenter
	{
		private readonly NetworkStatusMonitor _monitor;
		private readonly List<INetworkStatusObserver> _observers = new List<INetworkStatusObserver>();

		public NetworkStatusPresenter(NetworkStatusMonitor monitor)
		{
			_monitor = monitor;
			_monitor.OnStatusChanged += OnStatusChanged;
		}

		public NetworkStatus Status { get { return _monitor.Status; } }

		public void RegisterObserver(INetworkStatusObserver observer)
		{
			// Duplicate registrations are ignored, so each observer hears a change once.
			if (!_observers.Contains(observer))
			{
				_observers.Add(observer);
			}
		}

		public void UnregisterObserver(INetworkStatusObserver observer)
		{
			_observers.Remove(observer);
		}

		public void UnregisterAll()
		{
			// Clears the observers only; the monitor subscription stays, so observers registered
			// later still receive changes.
			_observers.Clear();
		}

		private void OnStatusChanged(NetworkStatus status)
		{
			// Walks a copy, so an observer may unregister during its callback.
			foreach (var observer in new List<INetworkStatusObserver>(_observers))
			{
				observer.OnNetworkStatusChanged(status);
			}
		}
	}
}
