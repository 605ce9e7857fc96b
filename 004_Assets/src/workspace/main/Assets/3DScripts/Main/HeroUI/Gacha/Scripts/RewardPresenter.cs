using HeroUI.Presenter;

// The title and rarity of a reward, for the line that names it on the gacha reward screen.
public class RewardPresenter
{
	private const string DEFAULT_RARITY = "Common";

	public string Title { get; private set; }
	public string Rarity { get; private set; }

	public RewardPresenter(Reward reward, IViewPresenter viewPresenter)
	{
		Rarity = DEFAULT_RARITY;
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
			resource => Title = LocalizationManager.GetLocalizedString(resource.TypeName),
			consumable =>
			{
				Title = consumable.LocalizedName;
				Rarity = consumable.Rarity;
			},
			placeholder => Title = LocalizationManager.GetLocalizedString("DailyLoginRewards_PlaceholderDescription"));
	}
}
