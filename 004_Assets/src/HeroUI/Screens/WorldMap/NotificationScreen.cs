/*
 * Shows a notification popup with a message under fixed title and button texts. Entry instantiates
 * the popup prefab under the UI root and subscribes to its close button, which opens the world
 * map. OnExit hides any tooltip and destroys the popup. A close request is always allowed.
 */
using System;

using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using UnityEngine;


namespace HeroUI.Screens.WorldMap
{
    public class NotificationScreen: IUIStateHandler<string>
    {
        private IUnityResourceInstantiator uiFactory;
        private ITooltipManager tooltipManager;
        private IUIExecutor executor;
        
        public NotificationScreen (IUnityResourceInstantiator uiFactory, ITooltipManager tooltipManager, IUIExecutor executor)
        {
            this.uiFactory = uiFactory;
            this.tooltipManager = tooltipManager;
            this.executor = executor;
        }

        private NotificationPopup notificationView;

        public void OnEntry ()
        {
        }

        public void OnEntryWithArguments (string message)
        {
            var notificationPrefab = ResourcesManager.Instance.Load (LoadingConstants.NOTIFICATION_POPUP) as GameObject;
            var component = notificationPrefab.GetComponent<NotificationPopup>();
            notificationView = UiUtils.DuplicateIntoUIRoot<NotificationPopup>(component);
            
            notificationView.OnCloseButtonClicked += HandleOnCloseButtonClicked;

            // Only the message varies; the title and button text are passed as fixed strings.
            notificationView.Show("Notification", message, "Confirm");
        }

        public void OnExit (bool IsReentry)
        {
            tooltipManager.HideCurrentTooltip();
            // Uses the popup created on entry without a null check, so entry must have run first.
            UnityEngine.Object.Destroy(notificationView.gameObject);
            notificationView = null;
        }

        public bool CloseRequest ()
        {
            return true;
        }

        private void HandleOnCloseButtonClicked ()
        {
            executor.OpenWorldMap ();
        }

        public void Dispose ()
        {
        }
    }
}
