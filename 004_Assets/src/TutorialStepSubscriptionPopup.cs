/*
 * Tutorial step that, when the subscription with the fixed id below exists, finishes at once and
 * queues the subscription popup 0.2 seconds later; otherwise Start returns false.
 */
using HeroUI.Presenter.Objects;
using UnityEngine;
using Alsanor.Services.InAppPurchase;

public class TutorialStepSubscriptionPopup: Tutorial.Steps.ATutorialStep
{
	public TutorialStepSubscriptionPopup( string id, bool isSavePoint )
		: base( id, isSavePoint )
	{
	}
	
	public override bool Start ()
	{
		var subscription = GameFlowManager._SubscriptionController.GetSubscriptionFromId("currency.diamonds.subscription.30days");
		if (subscription.Key != null && subscription.Value != null)
		{
			// Finish runs before the popup is queued, so the step is already done when the popup
			// appears.
			Finish();
			GameFlowManager._TimerController.ScheduleEvent( 0.2f, () => {
				SubscriptionPopupOperation popup = new SubscriptionPopupOperation(GameFlowManager._ViewPresenter.GetSubscription());
				ScreenServices.Instance.PopupQueue.AddPopup(popup);
			});
			return true;	
		}
		else
		{
			return false;
		}
	}
}
