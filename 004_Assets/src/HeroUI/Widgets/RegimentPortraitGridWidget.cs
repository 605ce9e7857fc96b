/*
 * Keeps one portrait widget per regiment id inside a scrolling grid and forwards portrait clicks
 * to registered observers. Show creates widgets only for ids not yet in the table and refreshes
 * every listed regiment. It repositions the grid only when something was added. Clear with a list
 * removes widgets whose ids are gone, and selection and refresh walk the stored widgets comparing
 * regiment ids.
 */
using System;
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets
{
	public class RegimentPortraitGridWidget : MonoBehaviour, IWidgetClickObserver<RegimentPortraitWidget>
	{
		public UIGrid grid;
		
		public UIScrollView scrollView;

		private Action<RegimentPortraitWidget> _onClick;
		/// <summary>
		/// Keyed by regiment id; Clear(List) relies on Keys[i] and Values[i] referring to the same
		/// entry.
		/// </summary>
		private NoAllocationTable<string, RegimentPortraitWidget> _portraits = new NoAllocationTable<string, RegimentPortraitWidget>(true, true);

		public NoAllocationTable<string, RegimentPortraitWidget> Portraits
		{
			get { return _portraits; }
		}

		protected void OnDestroy()
		{
		}

		public void Show(IUnityResourceInstantiator uiFactory, List<IRegimentPresenter> regiments, RegimentDisplayOptions displayOptions)
		{
			var addedAnyWidgets = false;
			for (var i = 0; i < regiments.Count; i++)
			{
				IRegimentPresenter regiment = regiments[i];
				RegimentPortraitWidget regimentPortraitWidget = null;
				// Widgets already stored for an id are reused and only re-shown with the new
				// presenter and options.
				if (!_portraits.TryGetValue(regiment.Id, out regimentPortraitWidget))
				{
					regimentPortraitWidget = uiFactory.GetInstance<RegimentPortraitWidget>(grid.transform);
					_portraits.Add(regiment.Id, regimentPortraitWidget);
					addedAnyWidgets = true;
				}

				regimentPortraitWidget.Show(regiment, displayOptions, false);

				regimentPortraitWidget.name = "Regiment_" + regiment.Id;
				regimentPortraitWidget.RegisterClickObserver(this);
			}

			// When every widget was reused, the grid layout and the scroll position are left as
			// they were.
			if (addedAnyWidgets)
			{
				grid.sorting = UIGrid.Sorting.Custom;
				grid.Reposition();
				scrollView.ResetPosition();
			}
		}

		public void TeleportScrollViewTo(IRegimentPresenter regiment, bool teleport = true)
		{
			RegimentPortraitWidget regimentPortraitWidget = null;
			if (_portraits.TryGetValue(regiment.Id, out regimentPortraitWidget))
			{
				var regimentTransform = regimentPortraitWidget.transform;
				scrollView.ScrollTo(regimentTransform, teleport);
			}
		}

		public void Clear(List<IRegimentPresenter> regiments)
		{
			// Runs only when the counts differ; with equal counts nothing is removed.
			if (_portraits.Count != regiments.Count)
			{
				// Walks backwards so removing entry i does not shift indices still to be visited.
				for (var i = _portraits.Keys.Count - 1; i >= 0; i--)
				{
					// A linear search per stored key, so the cost grows with both counts
					// multiplied.
					var regiment = regiments.Find(r => r.Id == _portraits.Keys[i]);
					if (regiment == null)
					{
						Destroy(_portraits.Values[i].gameObject);
						_portraits.Remove(_portraits.Keys[i]);
					}
				}
			}
		}

		private void Clear()
		{
			for (int i = 0; i < _portraits.Values.Count; i++)
			{
				if (_portraits.Values[i] != null)
				{
					Destroy(_portraits.Values[i].gameObject);
				}
			}

			_portraits.Clear();
		}

		public void EnableAll()
		{
			foreach (var portrait in _portraits.Values)
			{
				portrait.Enable();
			}
		}

		public void SelectWidgetOf(IRegimentPresenter regiment)
		{
			foreach (var key in _portraits.Values)
			{
				// Selects each widget whose id matches and deselects all the others in the same
				// pass.
				if (key.Regiment.Id == regiment.Id)
				{
					key.Select();
				}
				else
				{
					key.Deselect();
				}
			}
		}

		public void UpdateWidgetOf(IRegimentPresenter regiment)
		{
			foreach (var key in _portraits.Values)
			{
				if (key.Regiment.Id == regiment.Id)
				{
					key.Refresh();
				}
			}
		}

		public void UnselectWidgets()
		{
			foreach (var portrait in _portraits.Values)
			{
				portrait.Deselect();
			}
		}

		public void RegisterClickObserver(Action<RegimentPortraitWidget> action)
		{
			// Handlers combine into one multicast delegate; adding the same handler twice makes it
			// run twice per click.
			_onClick += action;
		}
		
		public void UnregisterClickObserver(Action<RegimentPortraitWidget> action)
		{
			_onClick -= action;
		}

		private void NotifyObservers(RegimentPortraitWidget widgetClicked)
		{
			if (_onClick != null)
			{
				// Calls every registered handler in the order added, passing the clicked portrait.
				_onClick(widgetClicked);
			}
		}

		public void HandleOnClicked(RegimentPortraitWidget widget)
		{
			NotifyObservers(widget);
		}
	}
}
