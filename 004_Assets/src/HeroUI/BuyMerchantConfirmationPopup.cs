/*
 * Shows a confirmation widget for buying a merchant item and reports which button the user chose.
 * The constructor gets the widget from the factory and shows it with the item and both click
 * handlers. It also subscribes to the merchant's reload event. Cancel, confirm and reload all
 * close the popup first and then call the caller's callback. Close removes the reload listener,
 * disposes the widget and drops the reference to it.
 */
using Hero.Controllers;
using HeroLinq;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;

namespace HeroUI
{
	public class BuyMerchantConfirmationPopup : IPopup
	{
		private Widgets.BuyMerchantConfirmationWidget _popup;
		private System.Action _onConfirmCallback;
		private System.Action _onCancelCallback;
		private ICostPresenter _cost;
		private IMerchantActions _merchantActions;
		private string _title;
		private string _message;
		private string _confirmButtonText;

		public BuyMerchantConfirmationPopup(IUnityResourceInstantiator factory, IMerchantElementPresenter merchantItem, IMerchantActions merchantActions, IViewPresenter viewPresenter,
		System.Action onConfirmCallback, System.Action onCancelCallback)
		{
			_popup = factory.GetInstance<Widgets.BuyMerchantConfirmationWidget>();
			_onCancelCallback = onCancelCallback;
			_onConfirmCallback = onConfirmCallback;
			_merchantActions = merchantActions;

			_popup.Show(factory, merchantItem, viewPresenter,
				HandleOnCancelClicked, HandleOnConfirmClicked);
			// A merchant reload is handled like a cancel: the popup closes and the cancel callback
			// runs. Close removes this listener again.
			_merchantActions.ListenReload(HandleOnCancelClicked);
		}

		protected void setupContent(IUnityResourceInstantiator factory)
		{

		}

		private void HandleOnCancelClicked()
		{
			// Close runs before the callback, so the widget is gone and the reload listener is
			// removed before the caller's code runs.
			Close();
			// bubble up
			if (_onCancelCallback != null)
				_onCancelCallback();
		}

		private void HandleOnConfirmClicked()
		{
			Close();
			// bubble up
			if (_onConfirmCallback != null)
				_onConfirmCallback();
		}

		public void Close()
		{
			_merchantActions.UnlistenReload(HandleOnCancelClicked);
			_popup.Dispose();
			// Clearing the reference makes IsShown false once the popup has closed.
			_popup = null;
		}

		public bool IsShown
		{
			get { return _popup != null && _popup.gameObject.activeInHierarchy; }
		}

		public bool CanCloseWithBackButton
		{
			get { return true; }
		}
	}
}
