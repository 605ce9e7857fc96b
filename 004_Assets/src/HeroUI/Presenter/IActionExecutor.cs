/*
 * Declares player actions keyed mostly by string ids: equipping, selling, forging, upgrades,
 * purchases, recovery, missions and profile settings. Every method returns void, so results come
 * back through the Action callbacks or an ITransactionObserver.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;

using UnityEngine;

namespace HeroUI.Presenter
{
    public interface IActionExecutor
    {
        void EquipItem(string regimentId, string itemId);
        void FinishUpgradeSet(string regimentId, string setId);
        void StartUpgrade(string regimentId, string setId, string setUpgradeId, string upgradeId);
        void SellItem(IItemPresenter item);
        void ForgeItem(string itemId);
        void BuyShopItem(IShopItemPresenter shopItem, ITransactionObserver transactionStatusObserver);
        void ApplyConsumable(IRegimentPresenter regiment, string consumableId, System.Action onSuccess);
        /// <summary>
        /// source is a caller-supplied string sent along with the purchase. onSuccess and onFail
        /// report how the purchase ended.
        /// </summary>
        void BuyInAppShopItem(string inAppShopItemId, string source, System.Action onSuccess, System.Action onFail);
        void ReloadInAppShopItems();
        /// <summary>
        /// isRewarded defaults to false, so callers pass true only for the rewarded form of
        /// recovery.
        /// </summary>
        void RecoverRegiment(string regimentId, bool isRewarded = false);
        void RecoverAll();
        void PromoteRegiment(IRegimentPresenter regimentId, IStarPromotionPresenter nextStarLevel);
        void SellUpgrade(string upgradeId);
        /// <summary>
        /// Unlike SellUpgrade, this takes an amount, so several copies of one upgrade id are sold
        /// in one call.
        /// </summary>
        void SellUpgrades(string upgradeId, int amount);
        void InstantFinishUpgrade(string regimentId);
        void InstantFinishForging(string itemId);
        void StartMission(string missionId);
        void ReplaceMissionTarget(string missionId, bool force, System.Action OnSuccess);
        void PlayCinematic(string id);
        /// <summary>
        /// The four callbacks cover success, which receives a string, a disallowed name, an
        /// unavailable name and an internal error.
        /// </summary>
        void SetPlayerName(string newName, System.Action<string> OnSuccess, System.Action OnNotAllowed, System.Action OnNotAvailable, System.Action OnInternalError);
        void AllowAssetBundleCellularDownload(bool value);
        void MountAssault(IPVSELevelPresenter selectedLevel, System.Action onFinished);
        void CollectDailyLoginReward();
    }
}
