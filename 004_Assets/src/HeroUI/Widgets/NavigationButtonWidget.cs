/*
 * A navigation button that keeps the selection exclusive across all enabled buttons. A static
 * registry gains each button when it is enabled and loses it when it is disabled.
 * ToggleThisButtonOn walks that registry, selecting this button and deselecting every other one.
 * Toggle switches the selected and unselected GameObject sets. A click raises OnOpenMenu before
 * the base click handling. Init and Dispose hold the presenter that subclasses use.
 */
using System;
using System.Collections.Generic;
using HeroUI.Presenter;
using UnityEngine;

namespace HeroUI.Widgets
{
	public class NavigationButtonWidget : UIWidget<NavigationButtonWidget>
	{
		public GameObject[] _UnselectedElements;
		public GameObject[] _SelectedElements;
		public UIButton Button;
		public UISprite Improvement;
		public Action OnOpenMenu;
		protected IViewPresenter _presenter;
		private bool _isSelectedStateActive;
		/// <summary>
		/// Shared by every instance; it holds only buttons that are currently enabled.
		/// </summary>
		private static List<NavigationButtonWidget> _allNavigationButtons = new List<NavigationButtonWidget>();

		private void OnEnable()
		{
			// The Contains check keeps a button from being listed twice if it is enabled again.
			if (!_allNavigationButtons.Contains(this))
			{
				_allNavigationButtons.Add(this);
			}
		}

		private void OnDisable()
		{
			if (_allNavigationButtons.Contains(this))
			{
				_allNavigationButtons.Remove(this);
			}
		}

		public virtual void Init(IViewPresenter presenter)
		{
			_presenter = presenter;
		}

		public override void Dispose()
		{
			OnOpenMenu = null;
			_presenter = null;
			base.Dispose();
		}

		public override void HandleOnClicked()
		{
			if (OnOpenMenu != null)
			{
				OnOpenMenu();
			}
			base.HandleOnClicked();
		}

		public void ToggleImprovementIndicator(bool doShow)
		{
			Improvement.gameObject.SetActive(doShow);
		}

		public void ToggleThisButtonOn()
		{
			if (_isSelectedStateActive)
			{
				// Toggle sets this flag, so reselecting an already selected button changes
				// nothing.
				return;
			}
			// The loop walks a copy, so a change to the registry while toggling does not break the
			// enumeration.
			foreach (NavigationButtonWidget navigationButton in new List<NavigationButtonWidget>(_allNavigationButtons))
			{
				if (navigationButton == this)
				{
					navigationButton.Toggle(true);
				}
				else
				{
					navigationButton.Toggle(false);
				}
			}
		}

		protected void Toggle(bool isSelected)
		{
			if (_SelectedElements != null)
			{
				GameObject[] array = _SelectedElements;
				foreach (GameObject val in array)
				{
					val.SetActive(isSelected);
				}
			}
			if (_UnselectedElements != null)
			{
				GameObject[] array = _UnselectedElements;
				foreach (GameObject val in array)
				{
					val.SetActive(!isSelected);
				}
			}
			// The early return in ToggleThisButtonOn depends on this flag.
			_isSelectedStateActive = isSelected;
		}
	}
}
