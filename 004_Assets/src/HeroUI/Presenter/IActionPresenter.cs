/*
 * Mirrors the player actions of IActionExecutor, but takes presenter objects where the executor
 * takes string ids. It also adds SetSelectedRegiment and a StartMission overload that takes a
 * shire id. Callers in views can pass what they display without extracting ids themselves.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;

namespace HeroUI.Presenter
{
    public interface IActionPresenter
    {
        void EquipItem(IRegimentPresenter regiment, IItemPresenter item);
        void SellItem(IItemPresenter item);
        void ForgeItem(IItemPresenter item);
        void InstantFinishForging(IItemPresenter item);
        void FinishUpgradeSet(IRegimentPresenter regiment, IRegimentUpgradeSetPresenter regimentSet);
        /// <summary>
        /// Takes the regiment, set and set-item presenters, where the executor's StartUpgrade needs
        /// four string ids for the same step.
        /// </summary>
        void StartUpgrade(IRegimentPresenter regiment, IRegimentUpgradeSetPresenter regimentSet, IRegimentUpgradeSetItemPresenter regimentSetItem);
        void SellUpgrade(IUpgradePresenter upgrade);
        void InstantFinishUpgrade(IRegimentPresenter regiment);
        /// <summary>
        /// isRewarded defaults to false here as well, matching RecoverRegiment on the executor.
        /// </summary>
        void RecoverRegiment(IRegimentPresenter regiment, bool isRewarded = false);
        void RecoverAll();
        void PromoteRegiment(IRegimentPresenter regiment, IStarPromotionPresenter nextStarLevel);
        void BuyShopItem(IShopItemPresenter shopItem, ITransactionObserver purchaseObserver);
        void ApplyConsumable(IRegimentPresenter regiment, IConsumablePresenter consumable, System.Action onSuccess);
        void ReloadInAppShopItems();
        void BuyInAppShopItem(IShopItemPresenter inAppShopItem, string source, System.Action onSuccess, System.Action onFail);
        void SetSelectedRegiment(IRegimentPresenter regiment);
        void StartMission(IMissionPresenter mission);
        /// <summary>
        /// Overload keyed by shire id, the same key that IPresenterSource.GetMission accepts.
        /// </summary>
        void StartMission(string shireId);
        void ReplaceMissionTarget(IMissionPresenter mission);
        /// <summary>
        /// Keeps the executor's four outcome callbacks unchanged, so name results reach the caller
        /// directly.
        /// </summary>
        void SetPlayerName(string newName, System.Action<string> OnSuccess, System.Action OnNotAllowed, System.Action OnNotAvailable, System.Action OnInternalError);
        void AllowAssetBundleCellularDownload(bool value);
        void PlayCinematic(string id);
        void MountAssault(IPVSELevelPresenter selectedLevel, System.Action onFinished);
        void CollectDailyLoginReward();
    }
}
