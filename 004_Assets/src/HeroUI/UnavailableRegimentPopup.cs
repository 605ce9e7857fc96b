/*
 * Popup that details a regiment the grid cannot open directly. It chooses a layout from the
 * regiment's state and fills the title, description, illustration, lock state and abilities. Show
 * stores the collaborators and then calls ShowRegiment. Unlocking runs an asynchronous command,
 * and waitingOnCommand blocks both the close button and the back button until it returns. On
 * success the popup closes and opens the unlock popup, whose callback passes a freshly fetched
 * regiment to the executor. Close runs the closed callback and then Dispose.
 */
using System;
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using UnityEngine;
using HeroUI.Tooltips;
using HeroUI.Screens.Barracks;
using HeroUI.Presenter;
using HeroUI.Widgets;
using HeroLinq;

namespace HeroUI {
	
    public class UnavailableRegimentPopup : HeroUIWidget, IPopup
    {
		public UILabel PopupTitle;
        public UILabel ComingSoonLabel;
        public UILabel LockedLabel;
        public UILabel DescriptionLabel;

        public NetworkOperationUIButton UnlockButton;

        public UISprite RegimentIllustration;
		
        public PromoteButtonWidget RegimentProgress;
		public RegimentAbilitiesScreenView Abilities;

        public Transform ProgressBarTooltipPivot;
		public GameObject ShardBar;

        public GameObject UnlockableState;
        public GameObject LockedState;
        public GameObject ComingSoonState;

        IUnityResourceInstantiator _factory;
        IRegimentPresenter _regiment;
        HeroUI.Presenter.IViewPresenter _viewPresenter;
        IUIExecutor _uiExecutor;
        ScreenServices _screenServices;
        IPopupFactory _popupFactory;
        RegimentAbilitiesScreen _regimentAbilities;
        Action _onClosed;
        /// <summary>
        /// True between starting the unlock command and receiving its result.
        /// </summary>
        bool waitingOnCommand;
        
        public void Show(IUnityResourceInstantiator factory, IPopupFactory popupFactory, IViewPresenter viewPresenter, ScreenServices screenServices, IRegimentPresenter regiment, IUIExecutor uiExecutor, Action OnClosed)
        {
            _factory = factory;
            _regiment = regiment;
            _onClosed = OnClosed;
            _viewPresenter = viewPresenter;
            _screenServices = screenServices;
            _popupFactory = popupFactory;
            _uiExecutor = uiExecutor;

			ShowRegiment(_regiment);
		}

		public void ShowRegiment(IRegimentPresenter regiment)
        {
            // Active, Recovering and Locked regiments share one layout. Any state outside the five
            // checked here leaves the popup's fields as they were.
            if ((regiment.State == RegimentState.Active)
                || (regiment.State == RegimentState.Recovering)
                || (regiment.State == RegimentState.Locked))
            {
                ShowForOwnedOrLocked(regiment);
            }
            else if (regiment.State == RegimentState.KnownRegimentPlaceholder)
            {
                ShowForKnownPlaceholder(regiment);
            }
            else if (regiment.State == RegimentState.UnknownRegimentPlaceholder)
            {
                ShowForUnknownPlaceholder(regiment);
            }
        }

        private void ShowForOwnedOrLocked(IRegimentPresenter regiment)
        {
            // The promotion progress widget is shown only for real regiments; both placeholder
            // layouts hide it.
            RegimentProgress.gameObject.SetActive(true);
            RegimentProgress.Init(_screenServices);
			RegimentProgress.LoadRegiment(regiment);
			
            PopupTitle.text = LocalizationManager.GetLocalizedString(regiment.Name);
            DescriptionLabel.text = LocalizationManager.GetLocalizedString(regiment.Narrative);
            
            // The illustration stays hidden until its texture finishes loading asynchronously.
            RegimentIllustration.gameObject.SetActive(false);
            ResourcesManager.Instance.LoadAsync<Texture>(regiment.RegimentAtlasPath, (Texture texture) =>
            {
                // The load can complete after the popup is destroyed; the this and field checks
                // use Unity's overloaded null comparison to detect that.
                if (texture != null && this != null && RegimentIllustration != null)
                {
                    RegimentIllustration.gameObject.SetActive(true);
                    // The texture replaces the main texture of the atlas material itself rather
                    // than one applied to this sprite alone.
                    RegimentIllustration.atlas.spriteMaterial.mainTexture = texture;
                    RegimentIllustration.atlas.MarkAsChanged();
                }
            });
            
            // An available and affordable promotion selects the unlockable state; anything else
            // selects locked.
            if (regiment.IsPromotionAvailableAndAffordable())
            {
                SetRegimentLockState(UnavailableRegimentState.Unlockable);
            }
            else
            {
                SetRegimentLockState(UnavailableRegimentState.Locked);
            }
            
            ShowAbilities(regiment.Abilities);
        }

        private void ShowForUnknownPlaceholder(IRegimentPresenter regiment)
        {
            RegimentProgress.gameObject.SetActive(false);

            PopupTitle.text = LocalizationManager.GetLocalizedString("RegimentGrid_InfoPopup_ComingSoon");
            DescriptionLabel.text = LocalizationManager.GetLocalizedString(regiment.Narrative);
            
            // Both placeholder layouts use the generic regiment atlas and sprite instead of a
            // regiment-specific one.
            RegimentIllustration.atlas = ResourcesManager.Instance.Load<UIAtlas>(NamingConventions.Paths.RegimentGenericAtlasPath());
            RegimentIllustration.spriteName = NamingConventions.Paths.RegimentGenericSprite();

            // None of SetRegimentLockState's comparisons match this value, so all three state
            // objects end up inactive.
            SetRegimentLockState(UnavailableRegimentState.PlaceholderAndNobodyKnowsYetWhatItsGoingToBe);
            
            ShowAbilities(Enumerable.Empty<IAbilityPresenter>());
        }

        private void ShowForKnownPlaceholder(IRegimentPresenter regiment)
        {
            RegimentProgress.gameObject.SetActive(false);

            PopupTitle.text = LocalizationManager.GetLocalizedString(regiment.Name);
            DescriptionLabel.text = LocalizationManager.GetLocalizedString(regiment.Narrative);
            
            RegimentIllustration.atlas = ResourcesManager.Instance.Load<UIAtlas>(NamingConventions.Paths.RegimentGenericAtlasPath());
            RegimentIllustration.spriteName = NamingConventions.Paths.RegimentGenericSprite();

            SetRegimentLockState(UnavailableRegimentState.PlaceholderAndWeHaveInfo);

            ShowAbilities(regiment.Abilities);
        }

        /// <summary>
        /// Each state object is active only for its own state, so at most one of the three is
        /// shown.
        /// </summary>
        void SetRegimentLockState(UnavailableRegimentState state)
        {
            LockedState.SetActive(state == UnavailableRegimentState.Locked);
            UnlockableState.SetActive(state == UnavailableRegimentState.Unlockable);
            ComingSoonState.SetActive(state == UnavailableRegimentState.PlaceholderAndWeHaveInfo);
        }

        private void ShowAbilities(IEnumerable<IAbilityPresenter> abilities)
        {
            // The abilities screen is created once and reused, so later calls keep the first click
            // handler.
            if(_regimentAbilities == null)
            {
                _regimentAbilities = new RegimentAbilitiesScreen(_viewPresenter, Abilities, _factory, LoadingConstants.ABILITY_WIDGET_WITH_NAME);
                _regimentAbilities.OnAbilityClicked = OnAbilityClicked;
            }

            // Pads the list to two entries with the same UnknownAbilityPresenter instance.
            // Example: one ability gives one unknown appended, and zero abilities give two.
            if(abilities.Count() < 2)
            {
                abilities = abilities.Concat(Enumerable.Repeat(new UnknownAbilityPresenter(), 2 - abilities.Count()).OfType<IAbilityPresenter>()).ToList();
            }

            _regimentAbilities.LoadAbilities(abilities);

            // Every entry, padding included, is shown visually unlocked.
            foreach(var ability in abilities)
            {
                _regimentAbilities.VisuallyUnlockAbility(ability);
            }
        }

        private void OnAbilityClicked(IAbilityPresenter ability, Vector3 position)
        {
            _screenServices.TooltipManager.CreateTooltipIfNecessary(ability, position);
        }

        public void HandleOnCloseTapped()
        {
            // Close taps are ignored while the unlock command is pending.
            if(!waitingOnCommand)
                Close();
        }

        public void HandleOnUnlockTapped()
        {
            // The button is hidden before the command starts; the shown code does not reactivate
            // it when the command fails.
            UnlockButton.gameObject.SetActive(false);
            waitingOnCommand = true;
            Commands.CommandsFactory.UnlockRegimentCommand(_regiment).ExecuteAsync((bool success) =>
            {
                waitingOnCommand = false;
                if(success)
                {
                    // Close disposes this popup before the unlock popup opens; the captured
                    // _regiment is still used afterwards.
                    Close();

                    _popupFactory.ShowUnlockUnitPopup(_regiment, () =>
                    {
                        // The regiment is fetched again by Id so the executor receives the
                        // presenter as it stands after unlocking.
                        var regimentToUnlock = _viewPresenter.GetRegiment(_regiment.Id);
                        _uiExecutor.UnlockUnit(regimentToUnlock);
                    });
                }
            });
        }

        public void HandleOnProgressBarClicked()
        {
            // An affordable shop item means no tooltip is shown.
            if (_regiment.ShopItem != null && _regiment.ShopItem.Affordable)
                return;

            RegimentShardTooltipInfo shardTooltipInfo;

            // Locked regiments get the shop tooltip when a shop item exists and the reward tooltip
            // otherwise; every other state gets the promotion tooltip.
            if (_regiment.State == RegimentState.Locked)
            {
                if (_regiment.ShopItem != null)
                {
                    shardTooltipInfo = RegimentShardTooltipInfo.UnlockingFromShop;
                }
                else
                {
                    shardTooltipInfo = RegimentShardTooltipInfo.UnlockingFromReward;
                }
            }
            else
            {
                shardTooltipInfo = RegimentShardTooltipInfo.Promotion;
            }

            _screenServices.TooltipManager.CreateTooltipIfNecessary(shardTooltipInfo, ProgressBarTooltipPivot.position);
        }
        
        public void Close()
        {
            if (_onClosed != null)
            {
                _onClosed();
            }

            Dispose();
        }

        public bool IsShown
        {
            get
            {
                // this != null relies on Unity's overload, which reports a destroyed object as
                // null.
                return this != null
                    && gameObject != null
                    && gameObject.activeInHierarchy;
            }
        }

        public bool CanCloseWithBackButton
        {
            get
            {
                return !waitingOnCommand;
            }
        }

        /// <summary>
        /// Builds a character resource key from species, unit type, head id and art package, then
        /// preloads it under "Characters/".
        /// </summary>
        void PreloadUnit(IRegimentPresenter regiment)
        {
            var statefulRegiment = GameFlowManager._RegimentsController.GetPlayersRegiment(regiment.Id);

            // Defaults to 1 and is replaced by the art package of the item in the Armor slot when
            // one is equipped.
            int artPackage = 1;
            
            var weapon = statefulRegiment.GetItemInSlot(ItemSlot.Armor);

            if(weapon != null)
                artPackage = weapon._BaseItem._ArtPackageID;

            string alreadyLoadedClassSpecies = StringUtils.CalculateSpeciesClassHash((int)statefulRegiment.species, (int)statefulRegiment.unitType, statefulRegiment.artHeadId, artPackage);
            ResourcesManager.Instance.Preload("Characters/" + alreadyLoadedClassSpecies);
        }
    }
}
