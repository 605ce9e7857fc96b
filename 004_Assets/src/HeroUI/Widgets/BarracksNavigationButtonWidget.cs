/*
 * Adds a recovery progress sprite to the barracks navigation button by listening to the
 * presenter's regiment collection for recovery events. The sprite turns on when recovery starts
 * and turns off at full recovery once no regiment is still recovering. UpdateRecovery replaces the
 * collection with a freshly fetched one, rechecks the sprite, and then re-subscribes. OnDestroy
 * unsubscribes.
 */
using UnityEngine;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;

namespace HeroUI.Widgets
{
	public class BarracksNavigationButtonWidget : NavigationButtonWidget,
		IWaitingTimeObserver, IRegimentRecoveringObserver
	{
		public UISprite RecoveryProgressSprite;

		private IRegimentCollection _regimentCollection;

		public override void Init(IViewPresenter presenter)
		{
			base.Init(presenter);

			_regimentCollection = presenter.GetRegimentCollection();
			_regimentCollection.ListenRecovery(this);
		}
		
		/// <summary>
		/// Unsubscribes from the old collection before fetching a new one, so only one collection
		/// notifies this widget.
		/// </summary>
		public void UpdateRecovery()
		{
			_regimentCollection.UnlistenRecovery(this);
			_regimentCollection = _presenter.GetRegimentCollection();
			
			FullRecovery();
			
			_regimentCollection.ListenRecovery(this);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			if (_regimentCollection != null)
			{
				_regimentCollection.UnlistenRecovery(this);
			}
		}
		
		public void StartRecovery()
		{
			if (RecoveryProgressSprite != null)
			{
				RecoveryProgressSprite.gameObject.SetActive(true);
			}
		}
		
		public void PartialRecovery()
		{
		}
		
		public void FullRecovery()
		{
			// One regiment's full recovery may leave others recovering, so the sprite hides only
			// when none are.
			if (_regimentCollection != null && !_regimentCollection.IsAnyRegimentRecovering)
			{
				if (RecoveryProgressSprite != null)
				{
					RecoveryProgressSprite.gameObject.SetActive(false);
				}
			}
		}

		public void RemainingTimeChanged()
		{
		}
	}
}
