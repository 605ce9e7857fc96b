/*
 * Shows one upgrade item inside a training card set as a portrait card, and keeps its look in step
 * with upgrade events and the player's gold. Show creates the portrait as a child and subscribes
 * to upgrade state, the gold resource and clicks. It then sets the state-dependent look, and
 * Dispose undoes those subscriptions. Upgrade events are filtered to this item, while the
 * animateDropIn flag moves the drop-in animation into the next Update.
 */
using System.Collections;
using System.Linq;
using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class TrainingCardSetItemWidget : UIWidget<TrainingCardSetItemWidget>, IWidgetClickObserver<TrainingCardPortraitWidget>, IUserResourceChangeObserver, IRegimentUpgradeObserver
    {
        public GameObject WaitingProgressContainer;
        public WaitingProgressWidget WaitingProgressWidget;

        private IUnityResourceInstantiator uiFactory;
        private TrainingCardPortraitWidget widget;
        private IViewPresenter viewPresenter;
        private Presenter.Objects.IRegimentUpgradeSetItemPresenter upgradeSetItem;
        private IRegimentPresenter _regiment;
        private IUserResourcePresenter _resource;

        /// <summary>
        /// Set by upgrade events or a Running state and cleared in Update, so the drop-in animation
        /// runs at most once per setting.
        /// </summary>
        private bool animateDropIn = false;

        public IRegimentUpgradeSetItemPresenter _UpgradeSetItem
        {
            get { return upgradeSetItem; }
        }

        public void Init(IUnityResourceInstantiator uiFactory, IViewPresenter viewPresenter)
        {
            this.uiFactory = uiFactory;
            this.viewPresenter = viewPresenter;
        }

        public void Show(IRegimentPresenter regiment, Presenter.Objects.IRegimentUpgradeSetItemPresenter upgradeSetItem, IWidgetClickObserver<TrainingCardSetItemWidget> clickObserver)
        {
            name = "TrainingCardItem_" + upgradeSetItem.Id;
            this.upgradeSetItem = upgradeSetItem;
            this._regiment = regiment;
            TrainingCardDisplayOptions options = CreateCardOptions(upgradeSetItem);

            // A new portrait instance is created as a child on each Show call.
            widget = uiFactory.GetInstance<TrainingCardPortraitWidget>(this.transform);
            widget.Show(upgradeSetItem.Upgrade, options, null);
            widget.RegisterClickObserver(this);

            viewPresenter.ListenUpgradeState(this);
            // Subscribes to the resource named "gold", whose change events arrive in
            // ResourceChanged.
            _resource = viewPresenter.GetPlayerResource("gold");
            _resource.ListenChange(this);
            RegisterClickObserver(clickObserver);
            HandleOnUpgradeSetItemStatusChanged(upgradeSetItem);
        }

        public override void Dispose()
        {
            widget.Dispose();
            viewPresenter.UnlistenUpgradeState(this);
            // Checked for null because _resource is only assigned in Show.
            if (this._resource != null)
                this._resource.UnlistenChange(this);
            this._resource = null;
            base.Dispose();
        }

        public void HandleOnClicked(TrainingCardPortraitWidget portrait)
        {
            HandleOnClicked();
        }

        /// <summary>
        /// Runs the base click handling first, then marks the portrait as seen.
        /// </summary>
        public override void HandleOnClicked()
        {
            base.HandleOnClicked();
            widget.MarkAsSeen();
        }

        private TrainingCardDisplayOptions CreateCardOptions(Presenter.Objects.IRegimentUpgradeSetItemPresenter upgrade)
        {
            var options = new TrainingCardDisplayOptions
            {
                ShowCounter = false,
                NewCard = TrainingCardDisplayOptions.NewCardEffect.NoEffect,
                IsSlot = true
            };

            return options;
        }

        private IEnumerator ShowWaitingAfterDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            WaitingProgressContainer.SetActive(true);
            WaitingProgressWidget.ShowWaiting(null);
        }

        /// <summary>
        /// The flag is handled here, one frame at a time. The waiting indicator is hidden while the
        /// card drops in over 0.2 seconds, and it reappears after a 0.6 second coroutine delay.
        /// </summary>
        private void Update()
        {
            if (animateDropIn)
            {
                animateDropIn = false;
                WaitingProgressWidget.HideWaiting();
                StartCoroutine(ShowWaitingAfterDelay(0.6f));
                widget.AnimateDropInSlot(0.2f);
            }
        }

        /// <summary>
        /// Uses the presenter's own IsAffordable value. If the item cannot be applied even ignoring
        /// costs, both the apply marker and the no-gold marker are hidden.
        /// </summary>
        private void UpdateImprovementVisibility()
        {
            if (upgradeSetItem.CanBeAppliedIgnoringCosts)
            {
                widget.ApplyToSelectedUnitImprovement.gameObject.SetActive(upgradeSetItem.IsAffordable);
                widget.NoGold.gameObject.SetActive(!upgradeSetItem.IsAffordable);
            }
            else
            {
                widget.ApplyToSelectedUnitImprovement.gameObject.SetActive(false);
                widget.NoGold.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Works out affordability from the new gold amount passed in and the first use cost of the
        /// upgrade, so the upgrade must have at least one use cost. Example: with 50 gold and a
        /// cost of 80, the no-gold marker is shown and the apply marker is hidden.
        /// </summary>
        private void UpdateImprovementVisibilityFromResourceChange(int amount)
        {
            if (upgradeSetItem.CanBeAppliedIgnoringCosts)
            {
                var upgrade = viewPresenter.GetUpgrade(upgradeSetItem.Upgrade.Id);
                var costAmount = upgrade.UseCosts.First().Amount;
                var isAffordable = amount >= costAmount;
                widget.ApplyToSelectedUnitImprovement.gameObject.SetActive(isAffordable);
                widget.NoGold.gameObject.SetActive(!isAffordable);
            }
            else
            {
                widget.ApplyToSelectedUnitImprovement.gameObject.SetActive(false);
                widget.NoGold.gameObject.SetActive(false);
            }
        }

        public void UpgradeStarted(IRegimentPresenter regiment, Presenter.Objects.IRegimentUpgradeSetItemPresenter upgrade)
        {
            if (upgradeSetItem.Upgrade.Id == upgradeSetItem.Upgrade.Id)
            {
                UpdateImprovementVisibility();
            }

            // The event is for this card only if the regiment, item, set and set item IDs all
            // match, and otherwise the method stops here.
            if (regiment.Id != _regiment.Id ||
                upgrade.Id != upgradeSetItem.Id ||
                upgrade.UpgradeSetId != upgradeSetItem.UpgradeSetId ||
                upgrade.UpgradeSetItemId != upgradeSetItem.UpgradeSetItemId)
            {
                return;
            }

            WaitingProgressWidget.HideWaiting();
            widget.Disable();
            animateDropIn = true;
        }

        /// <summary>
        /// After the same four-ID match, the item passed in by the event is used to refresh the
        /// state and play the particle effect if the portrait has one.
        /// </summary>
        public void UpgradeFinished(IRegimentPresenter regiment, Presenter.Objects.IRegimentUpgradeSetItemPresenter upgradeSetItem)
        {
            if (regiment.Id != _regiment.Id ||
                upgradeSetItem.Id != this.upgradeSetItem.Id ||
                upgradeSetItem.UpgradeSetId != this.upgradeSetItem.UpgradeSetId ||
                upgradeSetItem.UpgradeSetItemId != this.upgradeSetItem.UpgradeSetItemId)
            {
                return;
            }

            HandleOnUpgradeSetItemStatusChanged(upgradeSetItem);

            var particles = widget.GetComponent<TrainingCardPortraitParticleEffect>();
            if (particles != null)
                particles.ShowEffect();
        }

        /// <summary>
        /// Plays the same particle effect as UpgradeFinished, without the ID check or the state
        /// refresh.
        /// </summary>
        public void ShowUpgradeFinishedAnimation()
        {
            var particles = widget.GetComponent<TrainingCardPortraitParticleEffect>();
            if (particles != null)
                particles.ShowEffect();
        }

        public void UpgradeApplied(IRegimentPresenter regiment)
        {
        }

        public void RemainingTimeChanged()
        {
        }

        public void ResourceChanged(int amount)
        {
            UpdateImprovementVisibilityFromResourceChange(amount);
        }

        public void ResourceGranted(Vector3? origin)
        {
        }


        /// <summary>
        /// A Running item shows the waiting indicator and requests the drop-in animation. The
        /// portrait is enabled only for Running or Finished items and disabled otherwise, and the
        /// card's BoxCollider is switched off in every case.
        /// </summary>
        private void HandleOnUpgradeSetItemStatusChanged(Presenter.Objects.IRegimentUpgradeSetItemPresenter upgrade)
        {
            if (upgrade.State == UpgradeSetItemState.Running)
            {
                WaitingProgressWidget.ShowWaiting(null);
                animateDropIn = true;
            }
            else
            {
                WaitingProgressWidget.HideWaiting();
            }

            UpdateImprovementVisibility();
            GetComponent<BoxCollider>().enabled = false;

            if (upgrade.State != UpgradeSetItemState.Finished &&
                upgrade.State != UpgradeSetItemState.Running)
            {
                widget.Disable();
            }
            else
            {
                widget.Enable();
            }
        }
    }
}
