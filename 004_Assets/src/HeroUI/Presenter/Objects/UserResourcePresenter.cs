/*
 * Holds one resource's cached amount and passes its changes and grants on to observers. It
 * registers itself with the presenter source only while at least one observer listens.
 * ResourceChanged stores the new amount before notifying anyone.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// One of the player's resources (gold, diamonds, ...): its amount, kept up to date while widgets listen to it,
	/// and the changes and grants passed on to them.
	/// </summary>
	public class UserResourcePresenter : IUserResourcePresenter
	{
		private readonly IPresenterSource _source;
		private readonly List<IUserResourceChangeObserver> _observers = new List<IUserResourceChangeObserver>();
		private int _amount;

		public UserResourcePresenter(string type, int amount, IPresenterSource source)
		{
			Type = type;
			_amount = amount;
			_source = source;
		}

		public string Type { get; private set; }

		public float Amount { get { return _amount; } }

		public string IconName { get { return NamingConventions.Assets.SupplyIcon(Type); } }

		public string TypeName { get { return NamingConventions.Localization.SupplyTitle(Type); } }

		public string Description
		{
			get { return LocalizationManager.GetLocalizedString(NamingConventions.Localization.ResourceRewardTooltipDescription(Type)); }
		}

		public void ListenChange(IUserResourceChangeObserver observer)
		{
			// Registration with the source happens on the first observer only; adding the same
			// observer twice makes it notified twice.
			if (_observers.Count == 0)
			{
				_source.RegisterResourceChange(this);
			}
			_observers.Add(observer);
		}

		public void UnlistenChange(IUserResourceChangeObserver observer)
		{
			// Remove is false for an observer that was never added, so such a call cannot
			// unregister; the source is released when the last observer leaves.
			if (_observers.Remove(observer) && _observers.Count == 0)
			{
				_source.UnregisterResourceChange(this);
			}
		}

		public void ResourceChanged(int amount)
		{
			_amount = amount;
			// Iterates a copy so an observer may unlisten during its callback.
			foreach (var observer in new List<IUserResourceChangeObserver>(_observers))
			{
				observer.ResourceChanged(amount);
			}
		}

		public void ResourceGranted(Vector3? origin)
		{
			foreach (var observer in new List<IUserResourceChangeObserver>(_observers))
			{
				observer.ResourceGranted(origin);
			}
		}
	}
}
