/*
 * Draws one item slot: icon, rarity tint, improvement and lightning markers, a count, level-up
 * hints and a new-item shine. ShowItem, ShowItemSlot, ShowGroup and ShowEmpty all end with
 * ChangeDisplay, and the ItemDisplayOptions they store steer later new-item, improvement and
 * fusion behaviour. With ReactToFusion set, the slot observes its item presenter and refreshes the
 * waiting bar and level-up icons as fusing starts or finishes or forging validity changes.
 * ShowItem, ShowItemSlot, HideItem, Dispose and OnDestroy unsubscribe first.
 */
using HeroUI.Presenter.Objects;
using System.Collections;
using UnityEngine;
using HeroUI.Presenter.Observers;

namespace HeroUI.Widgets
{
    public class ItemSlotWidget :
        UIWidget<ItemSlotWidget>,
    IWaitingTimeObserver,
    IItemStartFusingObserver,
    IItemFusingObserver,
    IItemForgingValidityObserver
    {

        public Collider Collider;

        public UISprite Icon;
        public UISprite Rarity;
        public UISprite Empty;
        public UISprite Improvement;
        public Animator Animator;

        public UITweener TweenSelected;

        public UI2DSpriteAnimation NewIndicator;
        public UI2DSpriteAnimation LightningFX;

        public WaitingProgressWidget WaitingProgressWidget;

        public UILabel CountLabel;
        public GameObject CountFrame;
        public UISprite LevelUpIcon;
        public UISprite LevelUpCantAffordIcon;

        public GameObject SelectedOverlay;
        public GameObject UnselectedOverlay;
        

        private bool _isNew = false;
        IItemPresenter _item;
        IItemPresenter _groupedItem;
        private ItemDisplayOptions _displayOptions;

        public IItemPresenter Item { get { return _item; } }
        public IItemPresenter Group { get { return _groupedItem; } }

        /// <summary>
        /// Selection is read from SelectedOverlay's own active flag. Selecting plays TweenSelected
        /// forward; deselecting swaps the overlays, rewinds the tween and disables it.
        /// </summary>
        public bool Selected
        {
            get { return SelectedOverlay.gameObject.activeSelf; }
            set
            {
                SelectedOverlay.gameObject.SetActive(value);
                UnselectedOverlay.gameObject.SetActive(!value);
                if (value)
                {
                    TweenSelected.PlayForward();
                }
                else
                {
                    TweenSelected.ResetToForwardBeginning();
                    TweenSelected.enabled = false;
                }
            }
        }

        /// <summary>
        /// The counter text is set before ShowItem, which leaves CountLabel's text alone, so the
        /// group amount stays. Whether it shows still depends on options.ShowCounter.
        /// </summary>
        public void ShowGroup(IItemPresenter groupedItem, ItemDisplayOptions options)
        {
            _groupedItem = groupedItem;
            CountLabel.text = "x" + groupedItem.Amount();
            ShowItem(groupedItem, options);
        }

        /// <summary>
        /// Unsubscribes from the previous item before replacing _item, so the old presenter no
        /// longer notifies this slot.
        /// </summary>
        public void ShowItem(IItemPresenter item, ItemDisplayOptions options)
        {
            UnListenUpgrading();

            _item = item;
            _displayOptions = options;
            name = "ItemSlotWidget_" + item.BaseId + "_Level_" + item.Level;

            ShowItemIconAndRarity(item);
            if ((Improvement != null))
            {
                ShowImprovement(_item);
            }

            

            // An item counts as new until a SeenItem_ key exists for its Id, and StopShowingAsNew
            // writes that key. The NoEffect option suppresses the shine even for unseen items.
            if (!PlayerPrefs.HasKey("SeenItem_" + _item.Id) && _displayOptions.NewItem != ItemDisplayOptions.NewItemEffect.NoEffect)
            {
                ShowAsNew();
            }
            else
            {
                ShowAsOld();
            }

            if(options.ReactToFusion)
            {
                ListenUpgrading(item);
            }
            if(options.ShowCounter)
            {
                CountFrame.SetActive(true);
            }
            else
            {
                CountFrame.SetActive(false);
            }


            UpdateLevelUpVisibility();
            Collider.enabled = !options.DisableCollider;

            ChangeDisplay(false);
        }

        /// <summary>
        /// Like ShowItem, but the improvement marker depends on whether the regiment can improve
        /// the item's slot. The name, new-item shine and counter frame are left unchanged.
        /// </summary>
        public void ShowItemSlot(IItemPresenter item, IRegimentPresenter regiment, ItemDisplayOptions options)
        {
            UnListenUpgrading();

            _item = item;
            _displayOptions = options;


            ShowItemIconAndRarity(item);

            if (Improvement != null)
            {
                ShowImprovement(item.Slots.Slot, regiment);
            }
            else
            {
                ShowImprovement(false);
            }


            if (options.ReactToFusion)
            {
                ListenUpgrading(item);
            }

            UpdateLevelUpVisibility();
            Collider.enabled = !options.DisableCollider;

            ChangeDisplay(false);
        }

        public void UpdateCount(int amount)
        {
            CountLabel.text = "x" + amount;
        }

        /// <summary>
        /// The slot is clickable and may show an improvement marker only when a regiment is given
        /// and it is not Locked.
        /// </summary>
        public void ShowEmpty(Slot slot, IRegimentPresenter regiment, ItemDisplayOptions options)
        {
            _displayOptions = options;

            Empty.spriteName = NamingConventions.Assets.EmptyItemSlotIcon(slot.ToString());
            LevelUpIcon.gameObject.SetActive(false);

            name = "ItemSlotWidget_" + slot.ToString();

            if (regiment != null && regiment.State != RegimentState.Locked)
            {
                ShowImprovement(slot, regiment);
                Collider.enabled = true;
            }
            else
            {
                ShowImprovement(false);
                Collider.enabled = false;
            }

            ChangeDisplay(true);
        }

        private void ShowItemIconAndRarity(IItemPresenter item)
        {
            if (Icon != null)
            {
                Icon.spriteName = item.Icon;
                Icon.enabled = true;
            }

            if (Rarity != null)
            {
                Rarity.color = NGUIMath.IntToColor(NamingConventions.Assets.RarityColorCode(item.Rarity));
                Rarity.enabled = true;
            }

            if (LightningFX != null)
            {
                LightningFX.gameObject.SetActive(item.HasLightning);
            }
        }

        /// <summary>
        /// A hint shows only for a fusion-tracked item below max level that is not forging:
        /// LevelUpIcon if forging is affordable, LevelUpCantAffordIcon if not. Otherwise both are
        /// hidden.
        /// </summary>
        private void UpdateLevelUpVisibility()
        {
            if (_item != null && !_item.ForgingValidity.MaxLevelReached 
                && _displayOptions.ReactToFusion 
                && (_item.CurrentForging == null))
            {
                LevelUpIcon.gameObject.SetActive(_item.IsForgingAffordable);
                LevelUpCantAffordIcon.gameObject.SetActive(!_item.IsForgingAffordable);
            }
            else
            {
                LevelUpIcon.gameObject.SetActive(false);
                LevelUpCantAffordIcon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// StartCoroutine cannot run on an inactive object, so the jitter is skipped unless the
        /// slot is active in the hierarchy.
        /// </summary>
        public void Animate()
        {
            if (!gameObject.activeInHierarchy || !gameObject.activeSelf)
            {
                return;
            }
            StartCoroutine(ShowAnimation());
        }

        /// <summary>
        /// Holds the Jitter flag for one frame, then clears it.
        /// </summary>
        IEnumerator ShowAnimation()
        {
            Animator.SetBool("Jitter", true);
            yield return new WaitForEndOfFrame();
            Animator.SetBool("Jitter", false);
        }


        private void ShowImprovement(IItemPresenter item)
        {
            ShowImprovement(item.IsImprovement);
        }

        private void ShowImprovement(Slot slot, IRegimentPresenter regiment)
        {
            ShowImprovement(regiment.IsItemImprovementAvailable(slot));
        }

        /// <summary>
        /// KeepImprovementHidden overrides every request to show the marker.
        /// </summary>
        private void ShowImprovement(bool doShow)
        {
            if (_displayOptions.KeepImprovementHidden)
            {
                doShow = false;
            }
            if (Improvement != null)
            {
                Improvement.gameObject.SetActive(doShow);
            }
        }

        /// <summary>
        /// Icon and Rarity give way to the Empty sprite or the reverse. ShowEmpty passes true, and
        /// the item paths pass false.
        /// </summary>
        private void ChangeDisplay(bool isEmpty)
        {
            Icon.gameObject.SetActive(!isEmpty);
            Rarity.gameObject.SetActive(!isEmpty);
            Empty.gameObject.SetActive(isEmpty);
        }


        public void HideItem()
        {
            UnListenUpgrading();
            if (Icon != null)
            {
                Icon.enabled = false;
            }
            if (Rarity != null)
            {
                Rarity.enabled = false;
            }
        }

        public override void HandleOnClicked()
        {
            StopShowingAsNew();
            base.HandleOnClicked();
        }

        /// <summary>
        /// ShineLoop repeats the indicator and ShineOnceAndDontSaveAsSeen plays it once. Any other
        /// value only sets _isNew.
        /// </summary>
        private void ShowAsNew()
        {
            _isNew = true;
            if (_displayOptions.NewItem == ItemDisplayOptions.NewItemEffect.ShineLoop)
            {
                NewIndicator.loop = true;
                NewIndicator.gameObject.SetActive(true);
            }
            else if (_displayOptions.NewItem == ItemDisplayOptions.NewItemEffect.ShineOnceAndDontSaveAsSeen)
            {
                NewIndicator.loop = false;
                NewIndicator.gameObject.SetActive(true);
            }
        }

        private void StopShowingAsNew()
        {
            if (_item == null)
            {
                return;
            }

            // ShineOnceAndDontSaveAsSeen skips writing the key, so that item shows as new again on
            // the next ShowItem. Only the key's presence matters, not its value.
            if (_displayOptions.NewItem != ItemDisplayOptions.NewItemEffect.ShineOnceAndDontSaveAsSeen)
            {
                PlayerPrefs.SetString("SeenItem_" + _item.Id, string.Empty);
            }

            ShowAsOld();
        }

        private void ShowAsOld()
        {
            _isNew = false;
            NewIndicator.gameObject.SetActive(false);
        }

        /// <summary>
        /// Unsubscribes first, then subscribes only if item has the current _item's Id, adopting
        /// the given presenter instance. Fusing progress is subscribed later, in
        /// OnItemFusingStarted.
        /// </summary>
        public void ListenUpgrading(IItemPresenter item)
        {
            UnListenUpgrading();

            if (_item.Id == item.Id)
            {
                _item = item;
                _item.ListenFusingStarted(this);
                _item.ListenForgingValidity(this);
            }
        }

        /// <summary>
        /// Also hides the waiting bar, so a slot that stops listening drops its progress display.
        /// </summary>
        public void UnListenUpgrading()
        {
            if (WaitingProgressWidget != null)
                WaitingProgressWidget.HideWaiting();
            if (_item != null)
            {
                _item.UnlistenFusing(this);
                _item.UnlistenFusingStarted(this);
                _item.UnlistenForgingValidity(this);
            }
        }

        public void FusingFinished()
        {
            Animate();
            this.WaitingProgressWidget.HideWaiting();
            UpdateLevelUpVisibility();
        }

        /// <summary>
        /// Only an item that is upgrading gets the fusing subscription and a progress bar fed with
        /// CurrentForging. The hint is refreshed either way and stays hidden while CurrentForging
        /// is set.
        /// </summary>
        public void OnItemFusingStarted()
        {
            if (_item.IsUpgrading)
            {
                _item.ListenFusing(this);
                this.WaitingProgressWidget.ShowWaiting(_item.CurrentForging);
            }
            UpdateLevelUpVisibility();
        }

        public void RemainingTimeChanged()
        {
        }


        public void OnItemForgingValidityChanged(IItemPresenter item)
        {
            UpdateLevelUpVisibility();
        }

        /// <summary>
        /// Both teardown paths unsubscribe from the item's fusing and forging events before the
        /// base teardown.
        /// </summary>
        public override void Dispose()
        {
            UnListenUpgrading();
            base.Dispose();
        }

        protected override void OnDestroy()
        {
            UnListenUpgrading();
            base.OnDestroy();
        }
    }
}
