/*
 * Base class for portrait wrappers. Show builds a RegimentPortraitWidget under Container through
 * the UI factory, disposes of any earlier one, and registers this wrapper as the widget's click
 * observer. Clicks are passed on as OnPortraitClicked with the widget's regiment. Stack-size
 * changes are animated only when a UnitViewStackSizeAnimator is on the same object.
 */
using System;
using BattleExtension;
using HeroUI.Presenter.Objects;
using UnityEngine;
using HeroUI;
using HeroUI.Widgets;
using HeroUI.Tooltips;
using BattleView.StackSize;

namespace BattleView
{
	public class ARegimentPortraitWidgetWrapper : MonoBehaviour, HeroUI.IWidgetClickObserver<HeroUI.Widgets.RegimentPortraitWidget>
	{
		public Transform Container;
		public System.Action<IRegimentPresenter> OnPortraitClicked;
		public IRegimentPresenter Regiment { get; private set; }
		public string Category { get; private set; }

		private UnitViewStackSizeAnimator stackSizeAnimator;
		protected HeroUI.Widgets.RegimentPortraitWidget portrait;

		public virtual void Show(HeroUI.IUnityResourceInstantiator uiFactory, HeroUI.Presenter.Objects.IRegimentPresenter regiment, HeroUI.Widgets.RegimentDisplayOptions displayOptions, string category = null)
		{
			this.Category = category;

			// Calling Show again replaces the old inner widget, so there is only one at a time.
			if (portrait != null)
			{
				portrait.Dispose();
			}

			this.Regiment = regiment;

			portrait = uiFactory.GetInstance<HeroUI.Widgets.RegimentPortraitWidget>(Container, Vector3.zero);
			portrait.transform.localScale = Vector3.one;
			portrait.Show(regiment, displayOptions);
			
			portrait.RegisterClickObserver(this);
			
			// The animator is optional; without it, AnimateStackSize does nothing.
			stackSizeAnimator = GetComponent<UnitViewStackSizeAnimator>();

			if (stackSizeAnimator != null)
			{
				stackSizeAnimator.Init(regiment.CurrentStackSize, 10, portrait.amountLabel, portrait.amountLabel.transform);
			}
		}

		public void AnimateStackSize(int newStackSize)
		{
			if (stackSizeAnimator != null)
			{
				stackSizeAnimator.UpdateStackSize(newStackSize, 10);
			}
		}

		public virtual void HandleOnClicked(HeroUI.Widgets.RegimentPortraitWidget widget)
		{
			if (OnPortraitClicked != null)
			{
				OnPortraitClicked(widget.Regiment);
			}
		}
	}
}
