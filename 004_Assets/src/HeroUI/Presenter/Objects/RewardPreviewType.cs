/*
 * Lists the categories a reward preview can take, from a plain resource to loot.
 */
namespace HeroUI.Presenter.Objects {

	public enum RewardPreviewType {
		Resource,
		ItemOrTrainingCard,
		Special3starReward,
		SpecificItem,
		SpecificUpgrade,
		Loot
	}

}
