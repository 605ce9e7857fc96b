/*
 * Open-state view of the island. It shows a selected level's label, entry price, duration and
 * medal info, switches between the open and closed panels, and ties the mount button to network
 * status. The stored network presenter lets Show subscribe the mount button again after Hide
 * unsubscribes it, so SetStatusPresenter must run first for Show to do that. SetClose also starts
 * the timer from the island presenter's state timer.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Screens.BrigandIsland.Widgets;
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI.Screens.BrigandIsland
{
    public class BrigandIslandOpenScreenView : BrigandIslandSubScreenView
    {
        public const string LEVEL_LOCALE = "BrigandIsland_Open_Level";
        public BrigandIslandLevelsWidget LevelsWidget;
        public GameObject OpenPanel;
        public GameObject ClosePanel;
        public UILabel LevelId;
        public BrigandIslandInfoWidget InfoWidget;
        public NetworkOperationUIButton MountButton;
        public UILabel MountPrice;
        public UILabel Duration;
        public UITweener[] OnSelectTweens;

        public UIButton InfoButton;
        public GameObject InfoPanel;

        public GameObject GoldPanel;
        public GameObject PreviewPanel;
        public GameObject LockedPanel;

        public BrigandIslandPreviewWidget PreviewWidget;

        public UIButton BeBackButton;

		public TimerWidget Timer;

        private INetworkStatusPresenter networkStatus;

        /// <summary>
        /// Subscribes the mount button right away and also stores the presenter for later
        /// re-subscription.
        /// </summary>
        public void SetStatusPresenter(INetworkStatusPresenter networkStatus)
        {
            this.networkStatus = networkStatus;
            if (MountButton != null)
            {
                MountButton.ListenOnNetworkStatus(networkStatus);
            }
        }

        public override void Hide()
        {
            base.Hide();
            if (MountButton != null)
            {
                MountButton.UnlistenNetworkStatus();
            }
        }

        public override void Show()
        {
            base.Show();
            if (MountButton != null && networkStatus != null)
            {
                MountButton.ListenOnNetworkStatus(networkStatus);
            }
        }

        public void UpdateLevelView(IPVSELevelPresenter level)
        {

            if (LevelId != null)
            {
                string localized = LocalizationManager.GetLocalizedString(LEVEL_LOCALE);
                // An empty lookup falls back to a fixed placeholder. Otherwise the level number
                // fills the localized format: for a format of 'Level {0}' and number 3, the label
                // reads 'Level 3'.
                LevelId.text = string.IsNullOrEmpty(localized) ? "Level _" : string.Format(localized, level.LevelNumber);
            }

            if (MountPrice != null)
            {
                MountPrice.text = level.EntryFee.Amount.ToString();
            }

            if (Duration != null)
            {
                // The duration label is the localized caption, a space, and then the level's
                // duration value.
                Duration.text = string.Format("{0} {1}", LocalizationManager.GetLocalizedString("BrigandIsland_Assault_Duration"), level.BattleDuraiton);
            }


            InfoWidget.UpdateWidget(level);

            // Every non-null select tween restarts from its beginning, so each level selection
            // replays the animation.
            if (OnSelectTweens != null)
            {
                for (int i = 0; i < OnSelectTweens.Length; i++)
                {
                    if (OnSelectTweens[i] != null)
                    {
                        OnSelectTweens[i].ResetToBeginning();
                        OnSelectTweens[i].PlayForward();
                    }
                }
            }
            DebugLog.Info("Selected level {0}", level.Id);
        }

        public void SetOpen()
        {
            NGUITools.SetActive(OpenPanel, true);
            NGUITools.SetActive(ClosePanel, false);
        }

        public void SetClose(IPVSEPresenter pvse)
        {
            NGUITools.SetActive(OpenPanel, false);
            NGUITools.SetActive(ClosePanel, true);
            // Passes a delegate rather than a value, so the timer can read the presenter's state
            // timer each time it calls the delegate.
            Timer.StartTimer(() => pvse.StateTimer);
        }
    }
}
