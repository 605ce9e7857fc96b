/*
 * One upgrade set of a regiment: its required level and text, its state and state icon, its
 * upgrade items and completion bonus. Flags report available, running and claimable upgrades, and
 * SortId gives an int ordering key.
 */
using System.Collections.Generic;

namespace HeroUI.Presenter.Objects
{
    public interface IRegimentUpgradeSetPresenter
    {
        string Id { get; }
        UpgradeSetState State { get; }
        string StateIconName { get; }
        string Name { get; }
        int RequiredLevel { get; }
        string LocalizedRequiredLevelText { get; }
        List<IUpgradePresenter> CompletionBonus { get; }
        List<IRegimentUpgradeSetItemPresenter> Upgrades { get; }

        bool HasAvailableUpgrades { get; }
        bool HasAvailableUpgradesFromAmount(int amount);

        bool HasUpgradeRunning { get; }
        bool IsClaimable { get; }

        int SortId { get; }
    }
}
