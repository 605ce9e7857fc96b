/*
 * Shows a popup for one training card, an upgrade in a regiment upgrade set, with its name,
 * rarity, owned count, description, first affected stat and a button to apply it. While open, it
 * listens for upgrade state through the view presenter. The start and finish callbacks recompute
 * whether the apply button or an explanatory message is shown. HandleOnUpgrade passes the stored
 * set and item to the upgrade callback and closes; Close stops listening and runs the close
 * callback.
 */
using System;
using BattleLogic.Units;
using HeroLinq;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;
using HeroUI.Screens.Barracks;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class TrainingCardPopupWidget : UIWidget<TrainingCardPopupWidget>, IPopup, IRegimentUpgradeObserver
    {
        public UILabel Title;
        public UILabel Quality;
        public UILabel Quantity;
        public UILabel Description;
        public ButtonWithCostWidget UpgradeButton;
        public UISprite TrainingCard;
        public UISprite TrainingCardRarity;
        public UILabel Exception;
        public GameObject ButtonWidget;
        public RegimentStatWidget RegimentStats;
        private IViewPresenter viewPresenter;
        private IUpgradePresenter _upgrade;
        private IRegimentUpgradeSetPresenter _upgradeSet;
        private IRegimentUpgradeSetItemPresenter _upgradeSetItem;
        private Action<IRegimentUpgradeSetPresenter, IRegimentUpgradeSetItemPresenter> _onUpgrade;
        private Action _onClose;
        private RegimentStatWidget _stat;

        public void Show(IUpgradePresenter upgradeGroup, IRegimentUpgradeSetPresenter upgradeSet, 
            IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgradeSetItem, IUnityResourceInstantiator uiFactory, IViewPresenter viewPresenter,
            Action<IRegimentUpgradeSetPresenter, IRegimentUpgradeSetItemPresenter> onUpgrade, Action onClose)
        {
            // Name, rarity, description and icon come from the set item's own upgrade. The owned
            // count shown and the availability check use upgradeGroup, which replaces it in
            // _upgrade a few lines below.
            var upgrade = upgradeSetItem.Upgrade;

            this.viewPresenter = viewPresenter;
            _upgrade = upgrade;
            _upgradeSet = upgradeSet;
            _upgradeSetItem = upgradeSetItem;
            
            _upgrade = upgradeGroup;
            _onUpgrade = onUpgrade;
            _onClose = onClose;

            Title.text = LocalizationManager.GetLocalizedString(upgrade.Name);
            Quality.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.Rarity(upgrade.Quality));
            // The rarity is an integer colour code that NGUI converts to a Color; the quality
            // label and the rarity frame use the same code.
            Quality.color = NGUIMath.IntToColor(NamingConventions.Assets.RarityColorCode(upgrade.Quality));
            Quantity.text = "x" + upgradeGroup.Amount.ToString();


            Description.text = LocalizationManager.GetLocalizedString(upgrade.Description);
            TrainingCard.spriteName = upgrade.IconName;

            TrainingCardRarity.color = NGUIMath.IntToColor(NamingConventions.Assets.RarityColorCode(upgrade.Quality));

            // The initial state assumes no upgrade is running.
            UpdateStartButtonVisibility(_upgrade, _upgradeSetItem, false);

            this.viewPresenter.ListenUpgradeState(this);
            ShowStatsIfNecessary(uiFactory, upgrade);

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Shows only the first affected stat, prefixed with "+" and with its compare triangle
        /// hidden; the stat row is hidden when the upgrade affects no stat.
        /// </summary>
        private void ShowStatsIfNecessary(IUnityResourceInstantiator uiFactory, IUpgradePresenter upgrade)
        {
            RegimentStats.SetWidgetWidth(350);
            var stat = upgrade.AffectedStats.FirstOrDefault();
            RegimentStats.gameObject.SetActive(stat != null);
            if (stat == null)
            {
                return;
            }
            RegimentStats.SetContent("+" + stat.StringValue, stat.ShortTitle, stat.Description, stat.IconName, stat.Comparision);
            RegimentStats.HideCompareTriangle();
        }

        /// <summary>
        /// The button shows only when the set item is Open, at least one card is owned and no
        /// upgrade is running. Otherwise the message is chosen in order: Locked gives the
        /// invalid-rank text, Finished or Running the already-applied text, no cards the
        /// not-available text, and anything else the generic text. For example, an Open item with
        /// zero cards shows the not-available text.
        /// </summary>
        private void UpdateStartButtonVisibility(IUpgradePresenter upgrade, IRegimentUpgradeSetItemPresenter upgradeSetItem, bool isUpgrading)
        {
            bool disabled = upgradeSetItem.State == UpgradeSetItemState.Open;
            bool available = upgrade != null && upgrade.Amount > 0;
            bool show = disabled && available && !isUpgrading;
            
            ButtonWidget.gameObject.SetActive(show);

            // Costs are assigned whether or not the button is shown.
            UpgradeButton.SetCostPresenter(upgrade.UseCosts);

            if(!show)
            {
                if(upgradeSetItem.State == UpgradeSetItemState.Locked)
                {
                    Exception.text = LocalizationManager.GetLocalizedString("TrainingCard_InvalidRank");
                }
                else if(upgradeSetItem.State == UpgradeSetItemState.Finished || upgradeSetItem.State == UpgradeSetItemState.Running)
                {
                    Exception.text = LocalizationManager.GetLocalizedString("TrainingCard_AlreadyApplied");
                }
                else if(!available)
                {
                    Exception.text = LocalizationManager.GetLocalizedString("TrainingCard_UpgradeNotAvailable");
                }
                else if(isUpgrading)
                {
                    // On this path the listener is registered again and the message keeps its
                    // previous text.
                    viewPresenter.ListenUpgradeState(this);
                }
                else
                {
                    Exception.text = LocalizationManager.GetLocalizedString("TrainingCard_GenericInvalid");
                }
            }

            Exception.gameObject.SetActive(!show);
        }

        public bool IsShown
        {
            get
            {
                // Reports whether the object is active in the hierarchy, so a popup under an
                // inactive parent counts as not shown.
                return gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// Hides the popup first, then stops listening, and runs the close callback last.
        /// </summary>
        public void Close()
        {
            gameObject.SetActive(false);
            if(_stat!=null)
            {
                _stat.Dispose();
                _stat = null;
            }
            viewPresenter.UnlistenUpgradeState(this);
            if (_onClose != null)
            {
                _onClose();
            }
        }

        public void OnClose()
        {
            Close();
        }

        public void HandleOnUpgrade()
        {
            // The callback receives the set and item stored at Show, and the popup closes
            // afterwards even when there is no callback.
            if (_onUpgrade != null)
            {
                _onUpgrade(_upgradeSet, _upgradeSetItem);
            }
            Close();
        }

        public void UpgradeStarted(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
        {
            // While an upgrade runs the button is hidden; UpgradeFinished recomputes with
            // isUpgrading set to false.
            UpdateStartButtonVisibility(_upgrade, _upgradeSetItem, true);
        }

        public void UpgradeApplied(IRegimentPresenter regiment)
        {
        }

        public void UpgradeFinished(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
        {
            UpdateStartButtonVisibility(_upgrade, _upgradeSetItem, false);
        }

        public void RemainingTimeChanged()
        {
        }

        public bool CanCloseWithBackButton
        {
            get { return true; }
        }
    }
}
