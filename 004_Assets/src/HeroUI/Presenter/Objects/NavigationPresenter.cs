using System;
using System.Collections.Generic;

namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// A navigation bar button's presenter: the button's refresh (its improvement indicator) is called whenever
	/// something it shows may have changed. The world map's button has nothing to show.
	/// </summary>
	public class NavigationPresenter : INavigationPresenter
	{
		private readonly List<Action> _refreshes = new List<Action>();

		/// <summary>
		/// The same action may be added more than once, and is then run once per registration.
		/// </summary>
		public void RegisterRefresh(Action refresh)
		{
			_refreshes.Add(refresh);
		}

		public void UnregisterRefresh(Action refresh)
		{
			_refreshes.Remove(refresh);
		}

		protected void Refresh()
		{
			// Iterating a copy lets a refresh add or remove refreshes while it runs.
			foreach (var refresh in new List<Action>(_refreshes))
			{
				refresh();
			}
		}
	}
}
