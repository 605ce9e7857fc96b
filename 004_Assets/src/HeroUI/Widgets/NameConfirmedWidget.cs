/*
 * Confirmation dialog that shows a chosen name with caller-supplied texts and calls the stored
 * confirm or cancel action when its buttons are handled.
 */
using System;

namespace HeroUI.Widgets
{
    public class NameConfirmedWidget : HeroUIWidget
    {
	    public UILabel TitleLabel;
		public UILabel DescriptionLabel;
		public UILabel NameLabel;
		public UILabel ConfirmButtonLabel;
		
		public Action OnConfirm;
		public Action OnCancel;
		
        public void Show(string title, string description, string name, string confirmText, Action OnConfirm, Action OnCancel)
        {
            TitleLabel.text = title;
            DescriptionLabel.text = description;
            NameLabel.text = name;
            ConfirmButtonLabel.text = confirmText;

            this.OnConfirm = OnConfirm;
            this.OnCancel = OnCancel;
        }
		
		public void HandleOnConfirm()
		{
			// The dialog is disposed before the action runs, for both confirm and cancel.
			Dispose();
			
			if(OnConfirm != null) OnConfirm();
		}
		
		public void HandleOnCancel()
		{
			Dispose();
			
			if(OnCancel != null) OnCancel();
		}
    }
}
