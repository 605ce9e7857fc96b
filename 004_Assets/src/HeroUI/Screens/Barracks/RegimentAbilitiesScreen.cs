/*
 * Shows a regiment's abilities in an existing view, one entry per list index. LoadAbilities copies
 * the abilities into a list, and its positions are then the indexes used to unlock, highlight and
 * report clicks. The methods that walk the list expect LoadAbilities to have run first.
 */
using System.Collections.Generic;
using HeroLinq;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Screens.Barracks
{
	public class RegimentAbilitiesScreen 
	{
		private RegimentAbilitiesScreenView _view;
		private List<IAbilityPresenter> _abilities;
		public System.Action<IAbilityPresenter, Vector3> OnAbilityClicked;

		public RegimentAbilitiesScreen (IViewPresenter presenter, RegimentAbilitiesScreenView view, IUnityResourceInstantiator uiFactory, string abilityWidgetPrefab = null)
		{
			_view = view;
			_view.Init (uiFactory, abilityWidgetPrefab);
		}

		public void LoadAbilities (IEnumerable<IAbilityPresenter> abilities)
		{
			// The copy fixes the order, so view index i stays tied to _abilities[i].
			this._abilities = abilities.ToList ();

			int i = 0;

			_view.HideEmptyAbilities (_abilities.Count + 1);

			foreach (IAbilityPresenter ability in _abilities)
			{
				_view.ShowAbility (i, ability.Icon, LocalizationManager.GetLocalizedString(ability.Name), ability.IsLocked);
				++i;
			}

			// The view's click handler is attached only after a load.
			_view.OnAbilityClicked = this.OnAbilityIndexClicked;
		}

		public void VisuallyUnlockAbility(IAbilityPresenter ability)
		{
			for (int i = 0; i < _abilities.Count; i++)
			{
				if (ability.Id == _abilities[i].Id)
				{
					_view.SetLocked (i, false);
				}
			}
		}

		/// <summary>
		/// Passing null clears every highlight. Otherwise only entries whose Id matches are
		/// highlighted. Before any load it does nothing.
		/// </summary>
		public void HighlightAbility(IAbilityPresenter ability)
		{
			if (_abilities != null)
			{
				for (int i = 0; i < _abilities.Count; i++)
				{
					if (ability != null && ability.Id == _abilities[i].Id)
					{
						_view.SetHighlight (i, true);
					}
					else
					{
						_view.SetHighlight (i, false);
					}
				}
			}
		}

		private void OnAbilityIndexClicked(int index, Vector3 position)
		{
			if (OnAbilityClicked != null)
			{
				// A click on an index past the list reports a null ability. For example, with 3
				// abilities, index 3 gives null.
				if (_abilities.Count > index)
				{
					OnAbilityClicked (_abilities [index], position);
				}
				else
				{
					OnAbilityClicked (null, position);
				}
			}
		}

	}
}
