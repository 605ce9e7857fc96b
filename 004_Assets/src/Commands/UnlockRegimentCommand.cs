/*
 * Unlocks a locked regiment by buying its shop item, and reports success through a callback once
 * the matching transaction succeeds. ExecuteAsync stores the callback and runs Execute, which
 * starts the purchase with this command as the transaction observer. If Execute returns false,
 * false is sent at once.
 */
using System;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;
using HeroUI.Presenter;
using Hero.Tracking;
using HeroLinq;

namespace Commands
{

	public class UnlockRegimentCommand : ICommand, ITransactionObserver
	{
		IRegimentPresenter _regiment;
		IViewPresenter _viewPresenter;
		IActionPresenter _actionPresenter;
		Action<bool> _callback;
		string _shopItemId;

		public UnlockRegimentCommand (IRegimentPresenter regiment, IViewPresenter viewPresenter, IActionPresenter actionPresenter)
		{
			_regiment = regiment;
			_viewPresenter = viewPresenter;
			_actionPresenter = actionPresenter;
		}

		public bool Execute()
		{
			TrackPromoteData trackPromoteData = _viewPresenter.Tracking.createPromoteCall();
			trackPromoteData.Regiment = _regiment.Id;

			// Only locked regiments are bought; any other state returns false without a purchase,
			// though the tracking call object has already been created.
			if(_regiment.State == RegimentState.Locked)
			{
				if(_regiment.ShopItem == null)
				{
					DebugLog.Warning("Tried to unlock regiment, but ShopItem was null. Regiment is: {0}",_regiment.Id);
					return false;
				}
				// Only the first cost entry is tracked, cast to int; with no cost the shards-used
				// field is not set here.
				var cost = _regiment.ShopItem.Cost.FirstOrDefault();
				if(cost != null)
					trackPromoteData.ShardsUsed = (int)cost.Amount;

				// The id is kept so the transaction handler can ignore purchases of other shop
				// items.
				_shopItemId = _regiment.ShopItem.Id;
				_actionPresenter.BuyShopItem(_regiment.ShopItem, this);
				trackPromoteData.send();

				return true;
			}
			else
			{
				return false;
			}
		}
		#region ICommand implementation

		public void ExecuteAsync(Action<bool> callback)
		{
			_callback = callback;
			if (!Execute())
				callback.Invoke(false);
		}
		#endregion

		#region ITransactionObserver implementation

		public void HandleOnTransactionSucceeded (IShopItemPresenter shopItem, RewardToken token)
		{
			if(shopItem.Id.Equals(_shopItemId))
				_callback.Invoke(true);
		}
		#endregion



	}
}
