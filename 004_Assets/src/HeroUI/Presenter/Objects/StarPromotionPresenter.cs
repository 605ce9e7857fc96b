/*
 * Presents one star level of a regiment. Its card ids are resolved against that regiment, and the
 * presenter source supplies the usable rarities, the promotion cost and affordability.
 * PromotionCost is rebuilt on each read, and the affordability and missing-resource members each
 * build their own copy.
 */
using System.Collections.Generic;
using System.Linq;

namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// A regiment's star level (promotion): the training cards it brings, the item rarities the regiment may use from it
	/// on, and what the promotion costs.
	/// </summary>
	public class StarPromotionPresenter : IStarPromotionPresenter
	{
		private readonly IPresenterSource _source;
		private readonly string _regimentId;
		private readonly ParsedStarLevel _promotion;

		public StarPromotionPresenter(IPresenterSource source, string regimentId, ParsedStarLevel promotion)
		{
			_source = source;
			_regimentId = regimentId;
			_promotion = promotion;
		}

		public int StarLevel { get { return _promotion.starLevel; } }

		public IEnumerable<IUpgradePresenter> Upgrades
		{
			get { return _promotion.upgrades.Select(id => _source.GetUpgradeForRegiment(id, _regimentId)).ToList(); }
		}

		public IEnumerable<IRarityPresenter> AllUsableRarities
		{
			get { return _source.UsableItemRaritiesForStarLevel(StarLevel); }
		}

		public IEnumerable<IRarityPresenter> NewUsableRarities
		{
			// Keeps only the usable rarities whose required star level is exactly this one, e.g. a
			// rarity requiring level 3 appears only when StarLevel is 3.
			get { return AllUsableRarities.Where(rarity => _source.GetRequiredStarLevelForRarity(rarity.Rarity) == StarLevel).ToList(); }
		}

		public ICostPresenter PromotionCost
		{
			get { return _source.GetCost(_promotion.cost.resource, _promotion.cost.amount); }
		}

		public bool Affordable { get { return _source.CanAfford(PromotionCost, false); } }

		/// <summary>
		/// Same check as Affordable, with the second CanAfford flag set.
		/// </summary>
		public bool AffordableWithHC { get { return _source.CanAfford(PromotionCost, true); } }

		public IEnumerable<ICostPresenter> MissingResources
		{
			get { return _source.MissingResources(new[] { PromotionCost }).ToList(); }
		}
	}
}
