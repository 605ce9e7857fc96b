/*
 * Applies rewards by passing them to the supply and feature-unlock controllers reached through
 * static GameFlowManager fields.
 */
namespace HeroUI.Presenter
{
    public class RewardActionExecutor : IRewardActionExecutor
    {
        public RewardActionExecutor()
        {
        }

        public void AddResource(string supplyType, int amount)
        {
            // Deducting the negated amount adds to the supply; for example, amount 5 deducts -5.
            GameFlowManager._SupplyController.DeductFromSupply(supplyType, -amount);
        }

        public void AddFeature(string featureId)
        {
            GameFlowManager._FeaturesUnlockController.UnlockFeature(featureId);
        }

        public void AddRegimentUpgrade(string upgradeId)
        {
        }
    }
}
