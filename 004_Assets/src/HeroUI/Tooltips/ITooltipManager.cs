/*
 * Offers one overloaded entry point for showing tooltips, which takes the thing to describe and a
 * world position, and the general overloads also take an optional category string. It also exposes
 * the tooltip pool, a layer value that ChangeLayer changes, and calls to hide the current tooltip
 * or destroy the manager.
 */
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Tooltips {
	public interface ITooltipManager {

		ITooltipPool TooltipPool { get; }

		int Layer { get; }

		void ChangeLayer(int layer);

		/// <summary>
		/// Special tooltips.
		/// </summary>
		void CreateTooltipIfNecessary(ISpecial3StarPresenter presenter, Vector3 worldPosition);
		/// <summary>
		/// Overloads are chosen by the argument's compile-time type, so a presenter that implements
		/// several of these interfaces needs a cast, and a bare null argument is ambiguous.
		/// </summary>
		void CreateTooltipIfNecessary(IBattleBriefingRegimentPresenter regiment, Vector3 worldPosition);
		void CreateTooltipIfNecessary(IFeaturePresenter feature, Vector3 worldPosition);
		void CreateTooltipIfNecessary(IBattleBriefingFactionPresenter faction, Vector3 worldPosition);
		void CreateTooltipIfNecessary(RegimentShardTooltipInfo shardInfo, Vector3 worldPostion);
		void CreateTooltipIfNecessary(IAbilityPresenter ability, Vector3 worldPostion);
		
		/// <summary>
		/// General tooltip creation methods.
		/// </summary>
		void CreateTooltipIfNecessary(IBattleBriefingItemOrUpgradePreviewPresenter reward, Vector3 worldPosition, string category = null);
		void CreateTooltipIfNecessary(IRegimentPresenter regiment, Vector3 worldPosition, string category = null);
		void CreateTooltipIfNecessary(IResourcePresenter resource, Vector3 worldPosition, string category = null);
		void CreateTooltipIfNecessary(IItemPresenter item, Vector3 worldPosition, string category = null);
		void CreateTooltipIfNecessary(IUpgradePresenter upgrade, Vector3 worldPosition, string category = null);
		void CreateTooltipIfNecessary(string text, Vector3 worldPosition, string category = null);
		void CreateTooltipIfNecessary(IConsumablePresenter presenter, Vector3 worldPosition, string category = null);
		void CreateTooltipIfNecessary(VideoAdsService.State videoAdState, Vector3 worldPosition);
		
		void HideCurrentTooltip();

		void Destroy();
	}

	/// <summary>
	/// Selects the shard tooltip case: promotion, no next level, or unlocking from the shop or from
	/// a reward.
	/// </summary>
	public enum RegimentShardTooltipInfo
	{
		Promotion,
		NoNextLevel,
		UnlockingFromShop,
		UnlockingFromReward
	}
}
