using System;
using System.Collections.Generic;

namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// What a reward of the config may bring: its kind, the resource or thing, the rarities of items and training cards, and its range.
	/// </summary>
	public class RewardPreviewPresenter : IRewardPreviewPresenter
	{
		private ParsedRewardPreview _reward;
		private IPresenterSource _source;

		public RewardPreviewPresenter(ParsedRewardPreview reward, IPresenterSource source)
		{
			_reward = reward;
			_source = source;
		}

		/// <summary>
		/// The match ignores case. Enum.Parse throws when the text names no member, and throws on
		/// null.
		/// </summary>
		public RewardPreviewType RewardType { get { return (RewardPreviewType)Enum.Parse(typeof(RewardPreviewType), _reward.rewardType, true); } }

		public string SupplyType { get { return _reward.details.name; } }

		public IEnumerable<IRarityPresenter> ItemRarities { get { return Rarities(_reward.details.itemRarities); } }

		public IEnumerable<IRarityPresenter> TrainingCardRarities { get { return Rarities(_reward.details.upgradeRarities); } }

		public int Min { get { return _reward.details.min; } }

		public int Max { get { return _reward.details.max; } }

		/// <summary>
		/// A null array gives an empty list. Names are resolved one by one in the order given.
		/// </summary>
		private IEnumerable<IRarityPresenter> Rarities(string[] rarities)
		{
			var list = new List<IRarityPresenter>();
			if (rarities != null)
			{
				foreach (var rarity in rarities)
				{
					list.Add(_source.GetRarity(rarity));
				}
			}
			return list;
		}
	}
}
