/*
 * Builds a reward's display data. Fields shared by every reward are set first, along with the
 * defaults "Common" rarity and empty subtitle and description. Whichever of the per-kind callbacks
 * the reward's CreateRewardPresenter invokes then overwrites Title and, for most kinds, Rarity.
 */
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;

// The title and rarity of a reward, for the line that names it on the gacha reward screen (and for the subscription's rewards).
public class RewardPresenter : IRewardPresenter
{
	private const string DEFAULT_RARITY = "Common";

	public string Title { get; private set; }
	public string Rarity { get; private set; }
	public string Id { get; private set; }
	/// <summary>
	/// Computed from Rarity on each read, so it follows whatever rarity the callbacks set.
	/// </summary>
	public int RarityIndex { get { return NamingConventions.MetaGameConstants.GetRarityIndex(Rarity); } }
	public string Subtitle { get; private set; }
	public string Description { get; private set; }
	public RewardType RewardType { get; private set; }
	public int Amount { get; private set; }
	public IResourcePresenter Resource { get; private set; }

	public RewardPresenter(Reward reward, IViewPresenter viewPresenter)
	{
		Rarity = DEFAULT_RARITY;
		Id = reward.Id;
		Subtitle = string.Empty;
		Description = string.Empty;
		RewardType = reward.RewardType;
		Amount = reward.Amount;
		reward.CreateRewardPresenter(viewPresenter,
			upgrade =>
			{
				Title = LocalizationManager.GetLocalizedString(NamingConventions.Localization.RegimentUpgradeTitle(upgrade.Id));
				Rarity = upgrade.Quality;
			},
			item =>
			{
				Title = item.LocalizedName;
				Rarity = item.Rarity;
			},
			resource =>
			{
				Title = LocalizationManager.GetLocalizedString(resource.TypeName);
				Description = resource.Description;
				Resource = resource;
			},
			consumable =>
			{
				Title = consumable.LocalizedName;
				Rarity = consumable.Rarity;
			},
			placeholder => Title = LocalizationManager.GetLocalizedString("DailyLoginRewards_PlaceholderDescription"));
	}
}
