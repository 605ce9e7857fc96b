/*
 * Creates, shows and tracks the game's modal UI popups (shop, payment results, insta-finish and
 * sell confirmations, leaderboard profiles, identity conflicts, regiment pickers, rewards). Init
 * must run first, because every Show method builds its widget through the stored uiFactory,
 * presenter, actions and screen services. Most Show methods record the new widget in currentPopup
 * and pass it a close callback that sets currentPopup back to null. IsPopupActive and
 * CloseCurrentPopup read that field, together with the separately cached settings screen, to
 * answer back-button and modal-state queries. Popups that are not recorded there are invisible to
 * those two methods.
 */
using Hero.Controllers;
using System;
using System.Collections.Generic;
using Alsanor.Services.Identity;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter;
using HeroUI.Screens.BrigandIsland.Widgets;
using HeroUI.Screens.Barracks;
using HeroUI.Tooltips;
using HeroUI.Widgets;
using Hero.Network;
using HeroUI.Leaderboard;
using Hero.Network.Identity;
using UnityEngine;
using HeroUI.Shop.Screens;
using HeroUI.Settings.Screens;
using HeroUI.Credits;
using HeroUI.Screens.WorldMap;

namespace HeroUI
{
    /// <summary>
    /// Holds one popup slot (currentPopup) plus a few reused instances: the shop screen, the
    /// settings screen and the training-card widget. Every other popup is a new object on each
    /// call.
    /// </summary>
    public class PopupFactory : IPopupFactory
    {
        private ForgingItemInstantFinishPopup forgingPopup;
        
        private BuyResourcePopup buyResourcePopup;

        private RecoverAllUnitsInstaFinishPopup recoverAllPopup;
        private RecoverUnitInstaFinishPopup recoverUnitPopup;

        private SellCardPopup sellCardPopup;
        private SellItemPopup sellItemPopup;

        private ShopScreen shopPopup;
        /// <summary>
        /// Used only by the identity-conflict popups, which call LogOut when the player declines
        /// the identity.
        /// </summary>
        private HeroIdentityIntegration heroIdentity;

        /// <summary>
        /// Created on first use and then reused. It is tracked apart from currentPopup, so both
        /// IsPopupActive and CloseCurrentPopup check it on their own.
        /// </summary>
        private SettingsScreen _settingsScreen;

        /// <summary>
        /// Built once on first ShowTrainingCard under the UI root panel, then reshown with new data
        /// on later calls.
        /// </summary>
        private TrainingCardPopupWidget _upgradePopup;

        private ScreenServices _screenServices;

        /// <summary>
        /// Built lazily because it needs uiFactory and the screen services' tooltip pool, which
        /// only exist after Init. Reading it before Init would dereference a null _screenServices.
        /// </summary>
        private ITooltipManager _tooltipManager
        {
            get
            {
                if(__tooltipManager == null)
                {
                    __tooltipManager = new BaseTooltipManager(uiFactory, _screenServices.TooltipPool);
                }
                return __tooltipManager;
            }
        }
        private ITooltipManager __tooltipManager;
        /// <summary>
        /// Built lazily in the same way as _tooltipManager, but as a DownTooltipManager sharing the
        /// same tooltip pool.
        /// </summary>
        private ITooltipManager _downTooltipManager
        {
            get
            {
                if (__downTooltipManager == null)
                {
                    __downTooltipManager = new DownTooltipManager(uiFactory, _screenServices.TooltipPool);
                }
                return __downTooltipManager;
            }
        }
        private ITooltipManager __downTooltipManager;

        /// <summary>
        /// The popup most recently shown through this factory, or null once its close path has
        /// cleared it. Only one is tracked, so showing a second popup replaces the reference
        /// without closing the first.
        /// </summary>
        private IPopup currentPopup;
        private IViewPresenter presenter;
        private IUIExecutor executor;
        private IActionPresenter actions;
        /// <summary>
        /// Instantiator for the popup prefabs and widgets. Nearly every Show method passes it on,
        /// so it must be set by Init beforehand.
        /// </summary>
        private IUnityResourceInstantiator uiFactory;

        /// <summary>
        /// Optional hook set by outside code. Every consumable popup shown here invokes it on
        /// close, with the regiment and whether its XP changed, before that call's own onClose.
        /// </summary>
        public Action<IRegimentPresenter, bool> OnConsumablePopupClosed
        {
            get;
            set;
        }

        /// <summary>
        /// Stores the collaborators every other method depends on. It must be called before any
        /// Show method or lazy tooltip property is used.
        /// </summary>
        public void Init(IViewPresenter presenter, IUIExecutor executor, IActionPresenter actions, IUnityResourceInstantiator uiFactory, HeroIdentityIntegration heroIdentity, ScreenServices screenServices)
        {
            this.presenter = presenter;
            this.executor = executor;
            this.actions = actions;
            this.uiFactory = uiFactory;
            this.heroIdentity = heroIdentity;
            _screenServices = screenServices;
        }

        /// <summary>
        /// Two variants. With reloadWorldMapOnClose the popup gets a localized reload button and a
        /// close handler that runs onClose and then reloads the world map. Without it, onClose is
        /// handed to the popup unchanged.
        /// </summary>
        public void ShowPaymentFailedPopup(string localizedTitle, string localizedText, bool reloadWorldMapOnClose, Action onClose)
        {
            if (reloadWorldMapOnClose)
            {
                string localizeReloadButton = LocalizationManager.GetLocalizedString("Shop_InAppPurchaseValidationFailed_popup_reloadGameButtonText");

                currentPopup = new PaymentFailedPopup(
                    uiFactory, 
                    localizedText, 
                    localizedTitle, 
                    localizeReloadButton,
                    delegate
                    {
                        DebugLog.Info("On close!");
                    
                        if (onClose != null)
                        {
                            onClose();
                        }
                        
                        DebugLog.AddBreadcrumb("Payment failed: Reloading Worldmap");

                        // Runs after the caller's onClose, so the caller's cleanup finishes before
                        // the world map reloads.
                        GameFlowManager._Instance.ReloadWorldMap();
                    }
                );
            }
            else
            {
                currentPopup = new PaymentFailedPopup(
                    uiFactory, 
                    localizedText, 
                    localizedTitle, 
                    onClose
                );
            }
        }

        /// <summary>
        /// The deferred-payment widget is loaded from its prefab path and recorded as the current
        /// popup. No close callback is attached here to clear currentPopup.
        /// </summary>
        public void ShowPaymentDeferredPopup()
        {
            currentPopup = uiFactory.CreateInstanceFromPath<PaymentDeferredPopupWidget>(LoadingConstants.PAYMENT_DEFERRED_POPUP);
        }

        /// <summary>
        /// Returns null when the shop feature is locked, so callers must handle a null result. In
        /// that case onClose is invoked at once instead of after a shop is shown.
        /// </summary>
        public ShopScreen ShowShopScreen(Action onClose, string source)
        {
            if(!presenter.IsFeatureUnlocked(FeatureType.Shop))
            {
                onClose?.Invoke();
                return null;
            }
            // One ShopScreen is created on first use and reused afterwards. Each call replaces its
            // OnClose, so only the latest caller's callback stays attached.
            if (shopPopup == null)
            {
               shopPopup = new ShopScreen(_screenServices);
            }
            shopPopup.Show(source);
            shopPopup.OnClose = onClose;

            currentPopup = shopPopup;

            return shopPopup;
        }

        /// <summary>
        /// Lets other code register a popup it built itself, so IsPopupActive and CloseCurrentPopup
        /// see it.
        /// </summary>
        public void SetCurrentPopup(IPopup popup)
        {
            currentPopup = popup;
        }

        /// <summary>
        /// Picks one of two sets of localized texts according to whether the shop is unlocked. Only
        /// the unlocked variant's button does anything: it opens the shop with the given currency
        /// source and a no-op close callback.
        /// </summary>
        public NotEnoughDiamondsPopup ShowNotEnoughDiamondsPopup(ICostPresenter diamonds, string currencySource)
        {
            string title, description, button;
            Action buttonAction;

            if (presenter.IsFeatureUnlocked(FeatureType.Shop))
            {
                title = LocalizationManager.GetLocalizedString("Not_Enough_Diamonds_ShopAvailable_Popup_Title");
                description = LocalizationManager.GetLocalizedString("Not_Enough_Diamonds_ShopAvailable_Popup_Description");
                button = LocalizationManager.GetLocalizedString("Not_Enough_Diamonds_ShopAvailable_Popup_Button");
                buttonAction = () => ShowShopScreen(() => { }, currencySource);
            }
            else
            {
                title = LocalizationManager.GetLocalizedString("Not_Enough_Diamonds_Popup_Title");
                description = LocalizationManager.GetLocalizedString("Not_Enough_Diamonds_Popup_Description");
                button = LocalizationManager.GetLocalizedString("Not_Enough_Diamonds_Popup_Button");
                buttonAction = () => { };
            }
            currentPopup = new NotEnoughDiamondsPopup(uiFactory, diamonds, buttonAction, null, this,
                                                      title, description, button, currencySource);

            // The popup is stored first and then read back as the concrete type for the caller.
            return currentPopup as NotEnoughDiamondsPopup;
        }

        public PaymentSuccessfulPopup ShowPaymentSuccessfulPopup(IResourcePresenter paymentReward, Action onClosed)
        {
            currentPopup = new PaymentSuccessfulPopup(uiFactory, paymentReward, onClosed, null, this, null, null);

            return currentPopup as PaymentSuccessfulPopup;
        }

        /// <summary>
        /// Neither this popup nor the payment-waiting popup below is recorded in currentPopup, so
        /// IsPopupActive does not report them and CloseCurrentPopup does not close them.
        /// </summary>
        public NotEnoughRegimentsPopup ShowNotEnoughRegimentsPopup(ICostPresenter cost, int minToBring, Action onConfirm, Action onCancel)
        {
            return new NotEnoughRegimentsPopup(uiFactory, presenter, minToBring, onConfirm, onCancel, this, cost);
        }


        public IPopup ShowPaymentWaitingForResponsePopup()
        {
            return new PaymentConnectingToServerPopup(uiFactory);
        }


        /// <summary>
        /// Gets the widget from uiFactory and initialises it with the presenter's name validation.
        /// The caller gets the widget back, and currentPopup is not changed.
        /// </summary>
        public NameInputWidget ShowNameInputPopup(Action onConfirm, Action onCancel)
        {
            var nameInput = uiFactory.GetInstance<NameInputWidget>();
            nameInput.Init(uiFactory, actions, presenter.NameValidation, onConfirm, onCancel);
            return nameInput;
        }

        /// <summary>
        /// Gets its dependencies from the static ScreenServices.Instance rather than from the
        /// services passed to Init.
        /// </summary>
        public void ShowStartProvinceExplorationPopup(IProvincePresenter province, Action onConfirm, Action onCancel)
        {
            
            currentPopup = new StartProvinceExplorationPopup(ScreenServices.Instance, province, onConfirm, onCancel);
        }

        /// <summary>
        /// Receives the presenter's network status along with the province.
        /// </summary>
        public void ShowInstaFinishProvinceExplorationPopup(IProvincePresenter province, Action onConfirm, Action onCancel)
        {

            currentPopup = new ExploreProvinceInstaFinishPopup(uiFactory,this,province,presenter.NetworkStatus,onConfirm,onCancel);

        }





        /// <summary>
        /// Only fetches the widget. Setting it up and showing it are left to the caller, and
        /// currentPopup is not changed.
        /// </summary>
        public InstaFinishPopupWidget ShowInstaFinishPopup()
        {
            var instaFinishPopup = uiFactory.GetInstance<InstaFinishPopupWidget>();
            return instaFinishPopup;
        }

        /// <summary>
        /// Asks the presenter how much hard currency replaces the given cost. That amount is
        /// rounded into the caller's cost object before the popup is built, so the cost is changed
        /// even if the player cancels. For example, 12.4 is stored as 12 and 12.6 as 13.
        /// </summary>
        public void ShowSubstituteResourcePopup(ICostPresenter cost, Action onConfirm, Action onCancel)
        {
            var costHC = presenter.GetHCNecessaryForSubstitution(cost);
            cost.HCAmount = Mathf.RoundToInt(costHC.Amount);

            currentPopup = new BuyResourcePopup(uiFactory, presenter, cost, costHC, onConfirm, onCancel, this, null, null);
        }

        /// <summary>
        /// Registered through SetCurrentPopup after Show. The close callback runs onClose first and
        /// then clears currentPopup.
        /// </summary>
        public void ShowUnlockUnitPopup(IRegimentPresenter regiment, Action onClose)
        {
            var regimentUnlock = uiFactory.GetInstance<RegimentUnlockScreenWidget>();
            

            regimentUnlock.Show(regiment, delegate()
            {
                if(onClose != null)
                {
                    onClose();
                }
                currentPopup = null;
            }, actions,uiFactory);

            SetCurrentPopup(regimentUnlock);
        }
        
        /// <summary>
        /// Construction is queued through GameFlowManager.ScheduleOnMainThread instead of running
        /// inline, and the popup is never stored in currentPopup. The first callback clears the
        /// "UserDoesNotWantIdentity" preference flag. The second logs out of the identity and sets
        /// the flag to 1.
        /// </summary>
        public void ShowConflict_SwitchToNewUser(IdentityConflict conflict)
        {
            GameFlowManager.ScheduleOnMainThread(delegate {
                var popup = new SwitchToNewUserPopup(
                    uiFactory,
                    delegate() 
                    {
                        // PlayerPrefs.Save writes the flag to disk right away, not only when the
                        // application quits.
                        PlayerPrefs.SetInt("UserDoesNotWantIdentity", 0);
                        PlayerPrefs.Save();
                    },
                    delegate() {
                        // The logout comes before the flag is set to 1, which records that the
                        // player turned down the identity.
                        heroIdentity.LogOut();
                        PlayerPrefs.SetInt("UserDoesNotWantIdentity", 1);
                        PlayerPrefs.Save();
                    },
                    this, conflict ,null,null
                   );
            });
        }

        /// <summary>
        /// Same flow as the new-user conflict, but the popup also gets the game server from the
        /// screen services.
        /// </summary>
        public void ShowConflict_SwitchToExistingUser(IdentityConflict conflict)
        {
            GameFlowManager.ScheduleOnMainThread(delegate {
                var popup = new SwitchToExistingUserPopup(
                    uiFactory,
                    delegate() 
                    {
                        PlayerPrefs.SetInt("UserDoesNotWantIdentity", 0);
                        PlayerPrefs.Save();
                    },
                    delegate() {
                        heroIdentity.LogOut();
                        PlayerPrefs.SetInt("UserDoesNotWantIdentity", 1);
                        PlayerPrefs.Save();
                    },
                    this, conflict ,_screenServices.GameServer, null,null
                   );
            });
        }

        /// <summary>
        /// Builds the same SwitchToExistingUserPopup, with the same callbacks and arguments, as
        /// ShowConflict_SwitchToExistingUser.
        /// </summary>
        public void ShowConflict_LoginToExistingUser(IdentityConflict conflict)
        {
            GameFlowManager.ScheduleOnMainThread(delegate {
                var popup = new SwitchToExistingUserPopup(
                    uiFactory,
                    () => { 
                        PlayerPrefs.SetInt("UserDoesNotWantIdentity", 0);
                        PlayerPrefs.Save();
                    },
                    delegate() {
                        heroIdentity.LogOut();
                        PlayerPrefs.SetInt("UserDoesNotWantIdentity", 1);
                        PlayerPrefs.Save();
                    },
                    this, conflict, _screenServices.GameServer,null,null
                   );
            });
        }

        /// <summary>
        /// True when the cached settings screen is showing or the tracked popup reports IsShown.
        /// Popups that were shown but not recorded in currentPopup are not counted.
        /// </summary>
        public bool IsPopupActive()
        {
            bool popupActive = false;
            if (_settingsScreen != null)
            {
                popupActive |= _settingsScreen.IsShown();
            }
            if (currentPopup != null && currentPopup.IsShown)
            {
                popupActive = true;
            }
            return popupActive;
        }

        public void ShowPlayerProfile(PlayerRanking leaderboardData)
        {
            // All three overloads create a fresh profile view through MakePlayerProfilePopup. They
            // differ only in which leaderboard data fills it.
            MakePlayerProfilePopup().SetupPlayerProfileView(presenter.LeaderboardsCtrl, leaderboardData);
        }

        public void ShowPlayerProfile(MonthlyRanking leaderboardData)
        {
            MakePlayerProfilePopup().SetupPlayerProfileView(presenter.LeaderboardsCtrl, leaderboardData);
        }

        public void ShowPlayerProfile(string requestedUserId, string playerName, string points)
        {
            MakePlayerProfilePopup().SetupPlayerProfileView(presenter.LeaderboardsCtrl, requestedUserId, playerName, points);
        }

        /// <summary>
        /// Loads the profile prefab, hands it the lazily created tooltip manager, and makes it the
        /// current popup before the caller fills it.
        /// </summary>
        private PlayerProfileView MakePlayerProfilePopup()
        {
            var profileView = uiFactory.CreateInstanceFromPath<PlayerProfileView>(LoadingConstants.PLAYER_PROFILE_POPUP);
            profileView.Init(_tooltipManager);
            currentPopup = profileView;
            return profileView;
        }
        
        public void ShowBracketInfoPopup(IEnumerable<IRewardPreviewPresenter> rewards, int bracket, Action OnClosed)
        {
            // Does nothing while another tracked popup is showing. In that case OnClosed is never
            // invoked, so callers waiting on it get no callback.
            if(currentPopup != null && currentPopup.IsShown)
            {
                return;
            }
            
            var popup = uiFactory.CreateInstanceFromPath<BracketInformationView>(LoadingConstants.LEADERBOARD_BRACKET_SCREEN);
            
            currentPopup = popup;
            // The close handler is attached before Init and ShowRewardPreviews, so it is in place
            // before the view is populated.
            popup.OnCloseButtonClicked += delegate()
            {
                if(OnClosed != null)
                {
                    OnClosed();
                }
                
                currentPopup = null;
            };
            popup.Init(uiFactory);
            popup.ShowRewardPreviews(rewards, bracket);
        }
        
        /// <summary>
        /// The settings screen is not recorded in currentPopup. IsPopupActive and CloseCurrentPopup
        /// reach it through _settingsScreen instead.
        /// </summary>
        public void ShowSettingsScreen()
        {
            if (_settingsScreen == null)
            {
                _settingsScreen = new SettingsScreen();
            }

            _settingsScreen.Show(_screenServices);
        }

        public void ShowCredits()
        {
            var creditsScreen = uiFactory.CreateInstanceFromPath<CreditsScreenPopupWidget>(LoadingConstants.CREDITS_PANEL);
            // The credits close button is wired to CloseCurrentPopup. That call only closes the
            // credits if they are still the tracked popup and allow back-button closing.
            creditsScreen.Show(uiFactory, CloseCurrentPopup);
            currentPopup = creditsScreen;
        }
        

        /// <summary>
        /// Back-button style close. A showing settings screen is closed in every case. The tracked
        /// popup is closed and forgotten only if it is shown and allows back-button closing;
        /// otherwise it stays open and stays tracked. Any visible tooltip is hidden either way.
        /// </summary>
        public void CloseCurrentPopup()
        {
			if (_settingsScreen != null && _settingsScreen.IsShown())
			{
				_settingsScreen.OnClose();
			}

            if(currentPopup != null && currentPopup.IsShown && currentPopup.CanCloseWithBackButton)
            {
                currentPopup.Close();
                currentPopup = null;
            }

            // Reaches the tooltip pool through the static ScreenServices.Instance rather than the
            // stored _screenServices.
            ScreenServices.Instance.TooltipPool.HideCurrentTooltip();
        }
        
        /// <summary>
        /// Reuses the cached widget, shows it with the given upgrade data and makes it the current
        /// popup.
        /// </summary>
        public void ShowTrainingCard(IUpgradePresenter upgradeOfType, IRegimentUpgradeSetPresenter upgradeSet, IRegimentPresenter _regiment, IRegimentUpgradeSetItemPresenter upgradeSetItem, Action<IRegimentUpgradeSetPresenter, IRegimentUpgradeSetItemPresenter> handleOnUpgrade, Action handleOnUpgradeClose)
        {
            if(_upgradePopup == null)
            {
                _upgradePopup = uiFactory.GetInstance<TrainingCardPopupWidget>(UiUtils.RootPanel.transform);
            }

            _upgradePopup.Show(upgradeOfType, upgradeSet, _regiment,upgradeSetItem,uiFactory, presenter, handleOnUpgrade, () =>
            {
                // Clears currentPopup only if it still points at this widget, so a popup opened in
                // the meantime stays tracked.
                if(currentPopup is TrainingCardPopupWidget && (currentPopup as TrainingCardPopupWidget) == _upgradePopup)
                {
                    currentPopup = null;
                }
                if(handleOnUpgradeClose != null)
                {
                    handleOnUpgradeClose();
                }
            });
            // Set after Show, so the widget is recorded once it has been filled.
            currentPopup = _upgradePopup;
        }

        public void ShowForgingItemInstantFinishPopup(IItemPresenter item, Action onConfirm, Action onCancel)
        {
            currentPopup = new ForgingItemInstantFinishPopup(uiFactory, item, "Forge_InstantFinish_HC_Needed", onConfirm, onCancel);
        }

        public void ShowRecoverAllUnitsInstaFinishPopup(Action onConfirm, Action onCancel)
        {
            currentPopup = new RecoverAllUnitsInstaFinishPopup(presenter, uiFactory, onConfirm, onCancel);
        }

        public void ShowRecoverUnitInstaFinishPopup(IRegimentPresenter reg, Action onConfirm, Action onCancel)
        {
            currentPopup = new RecoverUnitInstaFinishPopup(uiFactory, reg , onConfirm, onCancel);
        }

        public void ShowSellCardPopup(IUpgradePresenter upgrade, Action onConfirm, Action onCancel)
        {
            // The confirm button text is passed as a localization key, while the title and
            // description are already resolved through NamingConventions.
            currentPopup = new SellCardPopup(uiFactory, NamingConventions.Localization.PopupSellUpgradeTitle(), NamingConventions.Localization.PopupSellUpgradeDescription(),
                "Barracks_Button_Sell_Confirm", upgrade, onConfirm, onCancel);
        }

        public void ShowSellItemPopup(IItemPresenter item, Action<IItemPresenter> onConfirm, Action onCancel)
        {
            currentPopup = new SellItemPopup(uiFactory, NamingConventions.Localization.PopupSellItemTitle(), NamingConventions.Localization.PopupSellItemDescription(),
                "Barracks_Button_Sell_Confirm", item, onConfirm, onCancel);
        }

        public void ShowMerchantConfirmationPopup(IMerchantElementPresenter merchantElement, IMerchantActions merchantActions, IViewPresenter viewpresenter, Action onConfirm, Action onCancel)
        {
            currentPopup = new BuyMerchantConfirmationPopup(uiFactory, merchantElement, merchantActions, viewpresenter, onConfirm, onCancel);
        }

        /// <summary>
        /// The close callback clears currentPopup before running OnClosed. A popup that OnClosed
        /// opens therefore stays recorded.
        /// </summary>
        public void ShowUnavailableRegimentPopup(IRegimentPresenter regiment, Action OnClosed)
        {
            var popup = uiFactory.GetInstance<UnavailableRegimentPopup>();
            popup.Show(uiFactory, this, presenter, _screenServices, regiment,executor, delegate()
            {
                currentPopup = null;
                if(OnClosed != null)
                {
                    OnClosed();
                }
            });
            currentPopup = popup;
        }

        public void ShowConfirmLanguagePopup(string languageCode, Action onSuccess)
        {
            // Loaded from its prefab path. Its Show gets no close callback from here, so nothing
            // in this factory clears currentPopup when it closes.
            var popup = uiFactory.CreateInstanceFromPath<ConfirmChangeLanguagePopupWidget>(LoadingConstants.CONFIRM_LANGUAGE_POPUP);
            
            popup.Show(languageCode, onSuccess);
            
            currentPopup = popup;
        }

        /// <summary>
        /// Each call loads a new consumables popup. On close, currentPopup is cleared first, then
        /// OnConsumablePopupClosed runs, then this call's onClose, and both receive the same
        /// XP-changed flag.
        /// </summary>
        public void ShowConsumablePopup(IRegimentPresenter regiment, Action<bool> onClose)
        {
            var consumablePopup = uiFactory.CreateInstanceFromPath<ConsumablesPopupWidget>(LoadingConstants.CONSUMABLE_POPUP);
            consumablePopup.Show(regiment, presenter, uiFactory, actions, _screenServices,presenter.NetworkStatus, delegate(bool didRegimnentChangeXp)
            {
                currentPopup = null;
                if(OnConsumablePopupClosed != null)
                {
                    OnConsumablePopupClosed(regiment, didRegimnentChangeXp);
                }
                if(onClose != null)
                {
                    onClose(didRegimnentChangeXp);
                }
            });
            currentPopup = consumablePopup;
        }

        /// <summary>
        /// Both overloads load a new picker and clear currentPopup when it raises OnHidden. This
        /// one fills it from battle results for medal assignment; the next fills it from a list of
        /// regiment ids.
        /// </summary>
        public PickRegimentPopup ShowPickRegimentsPopup(BattleView.BattleResultsInfo result, Action<IRegimentPresenter> OnSeletedRegiment, RegimentDisplayOptions options)
        {
            var popup = uiFactory.CreateInstanceFromPath<PickRegimentPopup>(LoadingConstants.PICK_REGIMENT_POPUP);
            currentPopup = popup;
            popup.OnHidden += delegate()
            {
                currentPopup = null;
            };
            popup.SetupRegimentsForMedals(_screenServices, result, OnSeletedRegiment, options);
            return popup;
        }

        public PickRegimentPopup ShowPickRegimentsPopup(IEnumerable<string> regimentIds, Action<IRegimentPresenter> OnSeletedRegiment, RegimentDisplayOptions options)
        {
            var popup = uiFactory.CreateInstanceFromPath<PickRegimentPopup>(LoadingConstants.PICK_REGIMENT_POPUP);
            currentPopup = popup;
            popup.OnHidden += delegate()
            {
                currentPopup = null;
            };
            popup.Setup(_screenServices,regimentIds, OnSeletedRegiment, options);
            return popup;
        }

        /// <summary>
        /// The caller's confirm and cancel actions are subscribed to the popup's events after
        /// Setup. The returned popup still exposes those events for further handlers.
        /// </summary>
        public BuySlotPopup ShowBuySlotPopup(IExpeditionSlotPresenter slot, Action onConfirm, Action onCancel)
        {
            var popup = uiFactory.CreateInstanceFromPath<BuySlotPopup>(LoadingConstants.EXPEDITION_BUY_SLOT_POPUP);
            currentPopup = popup;
            popup.OnHidden += delegate()
            {
                currentPopup = null;
            };
            popup.Setup(slot);

            popup.OnConfirm += onConfirm;
            popup.OnCancel += onCancel;
            return popup;
        }

        public ExpeditionRewardsWidget ShowExpeditionRewardsPopup(List<string> regiments,Dictionary<string, int> unitXPs, Dictionary<string, int> xpGained, Dictionary<string, int> currentStackSizes, Action OnClosed)
        {
            
            // Unlike the other popups, this prefab is loaded through ResourcesManager and
            // instantiated directly. The "as GameObject" cast means a load that is not a
            // GameObject leaves obj null.
            var obj = UnityEngine.Object.Instantiate(ResourcesManager.Instance.Load(LoadingConstants.EXPEDITION_REWARDS_SCREEN)) as GameObject;
            // Passing false keeps the object's local transform values when it is parented to the
            // UI root, instead of keeping its world position.
            obj.transform.SetParent(UiUtils.RootPanel.transform, false);
            var rewardsScreen = obj.GetComponent<ExpeditionRewardsWidget>();
            
            currentPopup = rewardsScreen;
            rewardsScreen.Load();
            rewardsScreen.SetTitle();
            // ShowSimple gets an empty callback, so the caller is notified only through the
            // OnClosed event subscribed below.
            rewardsScreen.ShowSimple(regiments,true,unitXPs,xpGained,currentStackSizes,_screenServices.TimerController,()=>{return;});
            rewardsScreen.OnClosed += delegate(){
                
                currentPopup = null;
                if(OnClosed != null)
                {
                    OnClosed();
                }
            };
            
            return rewardsScreen;
        }

        /// <summary>
        /// Builds a one-button retry popup and returns it. It is recorded as current but not
        /// cleared on close by this factory.
        /// </summary>
        public RetryConnectionPopupWidget ShowNetworkOperationFailedPopup(string title, string msg, Action OnClose)
        {
            var networkPopup = uiFactory.GetInstance<RetryConnectionPopupWidget>();
            // The widget and its children are moved onto the root panel's layer and parented under
            // it, so it sits with the rest of the NGUI interface.
            NGUITools.SetLayer(networkPopup.gameObject,UiUtils.RootPanel.gameObject.layer);
            networkPopup.gameObject.transform.SetParent(UiUtils.RootPanel.transform, false);

            // title and msg are treated as localization keys and replaced by their localized text.
            // The OK label falls back to "Ok" when its key has no entry.
            title = LocalizationManager.GetLocalizedString(title);
            msg = LocalizationManager.GetLocalizedString(msg);
            string okBtnTxt = LocalizationManager.GetLocalizedString("NetOp_Failed_Ok","Ok");

            // The empty string and null fill the second-button slots before the OK label and
            // action, leaving a single OK button that runs OnClose.
            networkPopup.Show(title, msg,string.Empty,null, okBtnTxt,
                delegate()
                {
                    if(OnClose != null)
                    {
                        OnClose();
                    }
                }, null);
            currentPopup = networkPopup;
            return networkPopup;
        }

        /// <summary>
        /// Each call builds a new SubscriptionPopupScreen and records it before Setup and
        /// ShowOffer. The ended-subscription variant below follows the same order but calls
        /// ShowEnded.
        /// </summary>
        public SubscriptionPopupScreen ShowSubscriptionOfferPopup(ISubscriptionPresenter subscription, string source, Action onClose)
        {
            var subscriptionWidget = new SubscriptionPopupScreen(presenter, actions, _screenServices);
            currentPopup = subscriptionWidget;
            subscriptionWidget.Setup();
            subscriptionWidget.ShowOffer(subscription, source, onClose);
            return subscriptionWidget;
        }

        public SubscriptionPopupScreen ShowSubscriptionEndedPopup(ISubscriptionPresenter subscription, Action onClose)
        {
            var subscriptionWidget = new SubscriptionPopupScreen(presenter, actions, _screenServices);
            currentPopup = subscriptionWidget;
            subscriptionWidget.Setup();
            subscriptionWidget.ShowEnded(subscription, onClose);
            return subscriptionWidget;
        }

        /// <summary>
        /// The popup is created later on the main-thread schedule, so currentPopup does not change
        /// until that queued work runs.
        /// </summary>
        public void ShowGenericPopup(string title, string message, string okButton, string cancelButton, Action OnOk, Action OnCancel)
        {
            GameFlowManager.ScheduleOnMainThread(delegate()
            {
                SetCurrentPopup(new GenericTwoButtonPopup(uiFactory, OnOk, OnCancel, this, title, message, okButton, cancelButton));
            });
        }

        /// <summary>
        /// The reward widget is activated and made current before Show. Its close callback runs
        /// finishUpgradeSet first and then clears currentPopup.
        /// </summary>
        public TrainingCardSetRewardsPopupWidget ShowSetRewards(IRegimentUpgradeSetPresenter upgradeSet, IRegimentPresenter regiment, IDictionary<StatType, ARegimentStatWidget> statWidgets, Action finishUpgradeSet)
        {
            var rewardPopup = uiFactory.GetInstance<TrainingCardSetRewardsPopupWidget>(UiUtils.RootPanel.transform);
            rewardPopup.gameObject.SetActive(true);
            SetCurrentPopup(rewardPopup);
            rewardPopup.Show(upgradeSet, regiment, statWidgets,uiFactory, delegate()
            {
                if (finishUpgradeSet != null)
                {
                    finishUpgradeSet();
                }
                currentPopup = null;
            });
            return rewardPopup;
        }
    }
}
