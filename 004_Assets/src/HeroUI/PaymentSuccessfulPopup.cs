/*
 * Shows a purchase-success popup with the reward's icon and amount. A localized default title and
 * message are used when none are given. Both texts are treated as format strings and receive the
 * reward amount and the localized reward type name. Each button handler disposes the widget before
 * invoking its callback, and Close nulls the reference so it can be called again without disposing
 * twice.
 */
using HeroUI.Widgets;
using System;
using HeroUI.Presenter.Objects;


namespace HeroUI
{
	public class PaymentSuccessfulPopup : IPopup
    {

		private PaymentSuccessfulPopupWidget _popup;

		private Action _onConfirmCallback, _onCancelCallback;

		private IResourcePresenter _reward ;

        private string _title = null;
        private string _message = null;

		public PaymentSuccessfulPopup(IUnityResourceInstantiator factory
		                              ,IResourcePresenter reward
		                              ,Action onConfirmCallback
		                              ,Action onCancelCallback
		                              ,IPopupFactory popupFactory
		                              , string title = null
		                              , string message = null)
		{
			_popup = factory.GetInstance<PaymentSuccessfulPopupWidget>();
			_onCancelCallback = onCancelCallback;
			_onConfirmCallback = onConfirmCallback;
			_reward = reward;

			// The reward display is filled before InitPopup shows the popup.
			_popup.SetReward(reward);

            if(title != null)
            {
                _title = title;
            }
            else
            {
                _title = LocalizationManager.GetLocalizedString("Shop_Transaction_Successful_Title");
            }

            if(message != null)
            {
                _message = message;
            }
            else
            {
                _message = LocalizationManager.GetLocalizedString("Shop_Transaction_Successful_Message");
            }

            InitPopup();
		}

		private void InitPopup()
		{
			// Despite its name, this holds the localized reward type name and is used only as a
			// format argument, not as a button label.
			string confirmText = LocalizationManager.GetLocalizedString(_reward.TypeName);
			// This key is for the confirm button: the value is passed in the confirm-label slot
			// below, paired with HandleOnConfirmClicked, while the cancel label is null.
			string cancelText = LocalizationManager.GetLocalizedString( "Shop_Transaction_Successful_ConfirmButton");
            
            string title = _title;
            string message = _message;



            // The amount becomes format argument 0 and the localized type name argument 1, so a
            // default or custom text may reference either.
            title = StringUtils.SafeFormat(title, _reward.Amount, confirmText);
            message = StringUtils.SafeFormat(message, _reward.Amount, confirmText);
            
            _popup.Show( title, message, null
                       , HandleOnCancelClicked
                       , cancelText, HandleOnConfirmClicked);
		}

		private void HandleOnCancelClicked()
		{
			Close();
			if( _onCancelCallback != null)
			{
				_onCancelCallback();
			}
		}
		
		private void HandleOnConfirmClicked()
		{
			Close();
			if( _onConfirmCallback != null )
			{
				_onConfirmCallback();
			}
		}


		public void Close()
		{
			// A handler that already closed the popup leaves _popup null, so a second Close does
			// nothing.
			if( _popup != null )
            {
                _popup.Dispose();
                _popup = null;
            }
		}

        public bool IsShown
        {
            get
            {
                // Requires both a held widget and an active game object, so a hidden but
                // undisposed widget is not counted as shown.
                return _popup != null && _popup.gameObject.activeInHierarchy;
            }
        }

        public bool CanCloseWithBackButton
        {
            get
            {
                return false;
            }
        }
	}
}
