/*
 * Copies an upgrade requirement check into read-only flags at construction, so a later change in
 * resources needs a new instance. The check's gold flag is exposed as EnoughSupply, and its
 * diamonds flag as EnoughHCToReplace. IsValid is evaluated once here rather than on each read.
 */
namespace HeroUI.Presenter.Objects
{
    public class ItemUpgradeValidityPresenter : IValidityPresenter
    {
        private bool _isValid;
        private bool _maxLevel;
        private bool _enoughSupply;
        private bool _enoughHC;

        public ItemUpgradeValidityPresenter(ItemUpgradeRequirementCheck requirementCheck)
        {
            _isValid = requirementCheck.IsValid();
            _maxLevel = requirementCheck._MaxLevelReached;
            _enoughSupply = requirementCheck._EnoughGold;
            _enoughHC = requirementCheck._EnoughDiamonds;
        }

        public bool IsValid { get { return _isValid; } }

        public bool MaxLevelReached { get { return _maxLevel; } }

        public bool EnoughSupply  { get { return _enoughSupply; } }

        public bool EnoughHCToReplace { get { return _enoughHC; } }
    }
}
