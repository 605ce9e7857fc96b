/*
 * Opens the game's popups and screens: the shop, payment results, resource and exploration
 * confirmations, identity conflicts, player profiles, settings, training cards, selling, merchant
 * offers and regiment picks. Callers pass what the popup shows along with callbacks for confirm,
 * cancel or close, and some methods return the opened popup or screen so the caller can keep
 * working with it. SetCurrentPopup, IsPopupActive and CloseCurrentPopup deal with a current popup.
 */
using System;
using System.Collections.Generic;
using Alsanor.Services.Identity;
using Hero.Controllers;
using HeroUI.Leaderboard;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Screens.Barracks;
using HeroUI.Screens.BrigandIsland.Widgets;
using HeroUI.Screens.WorldMap;
using HeroUI.Shop.Screens;
using HeroUI.Widgets;

namespace HeroUI
{
    public interface IPopupFactory
    {
        /// <summary>
        /// onClose is null unless given; defaults on an interface apply to calls made through the
        /// interface, whatever an implementation declares.
        /// </summary>
        void ShowPaymentFailedPopup(string localizedTitle, string localizedText, bool reloadWorldMapOnClose, Action onClose = null);
        ShopScreen ShowShopScreen(Action onClose, string source);
        void SetCurrentPopup(IPopup popup);
        NotEnoughDiamondsPopup ShowNotEnoughDiamondsPopup(ICostPresenter diamonds, string currencySource);
        PaymentSuccessfulPopup ShowPaymentSuccessfulPopup(IResourcePresenter paymentReward, Action onClosed);
        NotEnoughRegimentsPopup ShowNotEnoughRegimentsPopup(ICostPresenter cost, int minToBring, Action onConfirm, Action onCancel);
        IPopup ShowPaymentWaitingForResponsePopup();
        void ShowStartProvinceExplorationPopup(IProvincePresenter province, Action onConfirm, Action onCancel);
        void ShowInstaFinishProvinceExplorationPopup(IProvincePresenter province, Action onConfirm, Action onCancel);
        InstaFinishPopupWidget ShowInstaFinishPopup();
        void ShowSubstituteResourcePopup(ICostPresenter cost, Action onConfirm, Action onCancel);
        void ShowUnlockUnitPopup(IRegimentPresenter regiment, Action onClose);
        /// <summary>
        /// The three conflict methods share one signature, so the caller picks the variant by the
        /// method it calls.
        /// </summary>
        void ShowConflict_SwitchToNewUser(IdentityConflict conflict);
        void ShowConflict_SwitchToExistingUser(IdentityConflict conflict);
        void ShowConflict_LoginToExistingUser(IdentityConflict conflict);
        bool IsPopupActive();
        /// <summary>
        /// Three overloads open a profile: from a PlayerRanking, from a MonthlyRanking, or from a
        /// user id, name and points given as strings.
        /// </summary>
        void ShowPlayerProfile(PlayerRanking leaderboardData);
        void ShowPlayerProfile(MonthlyRanking leaderboardData);
        void ShowPlayerProfile(string requestedUserId, string playerName, string points);
        void ShowBracketInfoPopup(IEnumerable<IRewardPreviewPresenter> rewards, int bracket, Action OnClosed);
        void ShowSettingsScreen();
        void ShowCredits();
        void CloseCurrentPopup();
        /// <summary>
        /// handleOnUpgrade receives an upgrade set and an item presenter; handleOnUpgradeClose
        /// takes no arguments.
        /// </summary>
        void ShowTrainingCard(IUpgradePresenter upgradeOfType, IRegimentUpgradeSetPresenter upgradeSet, IRegimentPresenter _regiment, IRegimentUpgradeSetItemPresenter upgradeSetItem, Action<IRegimentUpgradeSetPresenter, IRegimentUpgradeSetItemPresenter> handleOnUpgrade, Action handleOnUpgradeClose);
        void ShowForgingItemInstantFinishPopup(IItemPresenter item, Action onConfirm, Action onCancel);
        void ShowRecoverAllUnitsInstaFinishPopup(Action onConfirm, Action onCancel);
        void ShowSellCardPopup(IUpgradePresenter upgrade, Action onConfirm, Action onCancel);
        /// <summary>
        /// onConfirm receives the item, unlike the plain Action confirmations elsewhere.
        /// </summary>
        void ShowSellItemPopup(IItemPresenter item, Action<IItemPresenter> onConfirm, Action onCancel);
        void ShowMerchantConfirmationPopup(IMerchantElementPresenter merchantElement, IMerchantActions merchantActions, IViewPresenter viewpresenter, Action onConfirm, Action onCancel);
        void ShowUnavailableRegimentPopup(IRegimentPresenter regiment, Action OnClosed);
        void ShowConfirmLanguagePopup(string languageCode, Action onSuccess);
        /// <summary>
        /// onClose receives a bool instead of being a plain Action.
        /// </summary>
        void ShowConsumablePopup(IRegimentPresenter regiment, Action<bool> onClose);
        /// <summary>
        /// Two overloads pick regiments, one from a battle result and one from a list of regiment
        /// ids; both pass the selected regiment presenter to the callback.
        /// </summary>
        PickRegimentPopup ShowPickRegimentsPopup(BattleView.BattleResultsInfo result, Action<IRegimentPresenter> OnSeletedRegiment, RegimentDisplayOptions options);
        PickRegimentPopup ShowPickRegimentsPopup(IEnumerable<string> regimentIds, Action<IRegimentPresenter> OnSeletedRegiment, RegimentDisplayOptions options);
        /// <summary>
        /// onCancel may be left out and is then null.
        /// </summary>
        BuySlotPopup ShowBuySlotPopup(IExpeditionSlotPresenter slot, Action onConfirm, Action onCancel = null);
        RetryConnectionPopupWidget ShowNetworkOperationFailedPopup(string title, string msg, Action OnClose);
        SubscriptionPopupScreen ShowSubscriptionOfferPopup(ISubscriptionPresenter subscription, string source, Action onClose = null);
        TrainingCardSetRewardsPopupWidget ShowSetRewards(IRegimentUpgradeSetPresenter upgradeSet, IRegimentPresenter regiment, IDictionary<StatType, ARegimentStatWidget> statWidgets, Action finishUpgradeSet);
    }
}
