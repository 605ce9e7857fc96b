/*
 * Holds everything a mission screen needs: title, description, difficulty, battle type icon, and
 * rewards with star, crushing and loot previews. It also gives the enemy army, spawn and minimum
 * unit counts, and fields describing a PvP opponent. Difficulty changes reach
 * IMissionDifficultyObserver listeners, which are added and removed in pairs.
 */
using HeroUI.Presenter.Observers;
using System;
using System.Collections.Generic;

namespace HeroUI.Presenter.Objects
{
    public interface IMissionPresenter
    {
        String Id { get; }

        int Difficulty { get; }

        String LocalizedTitle { get; }

        String LocalizedDescription { get; }

        string BattleTypeIconName { get; }

        bool IsReplaceable { get; }

        int ReplacementAvailableAt { get; }

        /// <summary>
        /// Replacement applies only when IsReplaceable is set. The time and the costs for it are
        /// given separately.
        /// </summary>
        IEnumerable<ICostPresenter> ReplacementCost { get; }

        bool IsReachable { get; }

        bool HasShireMultipleMissions { get; }

        bool HasCrushingVictory { get; }

        /// <summary>
        /// The count and the position of this mission among the missions of its shire, which go
        /// with HasShireMultipleMissions.
        /// </summary>
        int MissionAmountInShire { get; }

        int MissionIndexInShire { get; }

        MissionType MissionType { get; }

        bool IsPvp { get; }

        IEnumerable<IRewardPreviewPresenter> StarRewardPreviews { get; }

        IEnumerable<IRewardPreviewPresenter> CrushingRewardPreviews { get; }

        IEnumerable<IRewardPreviewPresenter> LootRewardPreview { get; }

        IEnumerable<Reward> Rewards { get; }

        IEnumerable<IRegimentPresenter> EnemyArmy { get; }

        int NumPlayerSpawnPoints { get; }

        int MinUnitsToBringByPlayer { get; }

        string EnemyArmyId { get; }
        /// <summary>
        /// The PvP opponent's id, name, rank and points, kept apart from the EnemyArmyId above.
        /// </summary>
        string EnemyPVPid { get; }
        string EnemyPVPName { get; }
        string EnemyPVPRank { get; }
        int EnemyPVPPoints { get; }

        void AddDifficultyChangedListener(IMissionDifficultyObserver listener);

        void RemoveDifficultyChangedListener(IMissionDifficultyObserver listener);
    }
}
