/*
 * Presents one APlayableMission by reading its shire's live state and the parsed configuration on
 * every access; nothing is cached. Difficulty sorts the scores of the player's owned regiments,
 * sums as many of the best as the map has player spawn points, and hands the enemy-to-own score
 * ratio to the source's skull rating. That rating also picks the reward preview set. Difficulty
 * listeners are counted. The presenter subscribes to the source's upgrade, promotion and
 * item-equip events only while at least one listener is registered. Each of those events, except
 * an upgrade starting, notifies every listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hero.Models;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;

namespace HeroUI.Presenter
{
    // The mission that a shire of the world map holds, for the briefing and the map's indicators: its enemy, its
    // difficulty for the player's strongest regiments, its rewards and whether and for what its target can be replaced.
    public class MissionPresenter : IMissionPresenter, IRegimentUpgradeObserver, IRegimentPromotionObserver, IItemEquipObserver
    {
        private IPresenterSource _source;
        private APlayableMission _mission;
        private GameConfig _gameConfig;
        private List<IMissionDifficultyObserver> _difficultyListeners = new List<IMissionDifficultyObserver>();

        public MissionPresenter(IPresenterSource source, APlayableMission mission, GameConfig gameConfig, UserModel user)
        {
            _source = source;
            _mission = mission;
            _gameConfig = gameConfig;
        }

        public string Id { get { return _mission._ShireId; } }

        // the enemy's army score against that of the player's strongest regiments, one for each of the player's spawn points
        public int Difficulty
        {
            get
            {
                var scores = _source.GetPlayerOwnedRegiments(false).Select(regiment => regiment.RegimentScore).OrderByDescending(score => score);
                // Take stops at the list's end, so with fewer regiments than spawn points all of
                // them count. Example: scores 900, 700 and 400 with 2 spawn points give an own
                // score of 1600.
                double ownScore = scores.Take(NumPlayerSpawnPoints).Sum();
                // Example: an army score of 2400 against 1600 passes 1.5 to the rating. With no
                // owned regiments, or only zero scores, the ratio is 0 and no division happens.
                return _source.CalculateSkullRating(ownScore == 0 ? 0 : _mission._ArmyScore / ownScore);
            }
        }

        public string LocalizedTitle { get { return LocalizationManager.GetLocalizedString(TypeConfig.challengeTitle); } }

        public string LocalizedDescription
        {
            get { return LocalizationManager.GetLocalizedString(IsReachable ? TypeConfig.challengeDescription : TypeConfig.unreachableDescription); }
        }

        public string BattleTypeIconName { get { return _mission._IndicatorId; } }

        public bool IsReplaceable { get { return _mission._Shire._IsReplaceable; } }

        public int ReplacementAvailableAt { get { return _mission._Shire._RespawnableAt; } }

        // free once the replacement is available, until then for the battle type's price
        public IEnumerable<ICostPresenter> ReplacementCost
        {
            get
            {
                var costs = new List<ICostPresenter>();
                // A price is listed only when the battle type defines a respawn price and the
                // replacement time is still ahead. Example: available at 1000 with the time now
                // 900 lists the price. Otherwise the list is empty and the replacement is free.
                if (TypeConfig.missionRespawn != null && ReplacementAvailableAt > HeroTime.UtcNowUnix)
                {
                    costs.Add(new CostPresenter(TypeConfig.missionRespawn.price));
                }
                return costs;
            }
        }

        public bool IsReachable { get { return _mission._Shire._Reachable; } }

        public bool HasShireMultipleMissions { get { return MissionAmountInShire > 1; } }

        public bool HasCrushingVictory { get { return _mission._Shire.HasCrushingVictory(); } }

        public int MissionAmountInShire { get { return _mission._Shire._TotalMissionAmount; } }

        public int MissionIndexInShire { get { return _mission._Shire._CurrentProgress; } }

        public MissionType MissionType
        {
            get
            {
                // PVP is tested first, so an invasion in a boss shire still reports PVP; Boss is
                // tested before the shire's mission count.
                if (IsPvp)
                {
                    return MissionType.PVP;
                }
                if (_mission._Shire._IsBoss)
                {
                    return MissionType.Boss;
                }
                return HasShireMultipleMissions ? MissionType.Multiple : MissionType.Single;
            }
        }

        public bool IsPvp { get { return _mission is InvasionConfiguredMission; } }

        public IEnumerable<IRewardPreviewPresenter> StarRewardPreviews
        {
            // Returns null when the shire has no previews, but an empty list when the chosen set
            // has no reward list.
            get { return RewardPreviews == null ? null : RewardPreviewPresenters(RewardPreviews.rewards); }
        }

        public IEnumerable<IRewardPreviewPresenter> CrushingRewardPreviews
        {
            get { return RewardPreviews == null ? null : RewardPreviewPresenters(RewardPreviews.crushing); }
        }

        public IEnumerable<IRewardPreviewPresenter> LootRewardPreview
        {
            get
            {
                if (RewardPreviews == null || RewardPreviews.itemLoot == null)
                {
                    return null;
                }
                return RewardPreviewPresenters(new List<ParsedRewardPreview> { RewardPreviews.itemLoot });
            }
        }

        public IEnumerable<Reward> Rewards { get { return _mission._Shire._Rewards; } }

        public IEnumerable<IRegimentPresenter> EnemyArmy
        {
            // Builds a new list of regiment presenters from the source on each access.
            get { return _mission.GetRegimentsInArmy().Select(regiment => _source.GetRegiment(regiment)).ToList(); }
        }

        public int NumPlayerSpawnPoints
        {
            // Read from the spawn point set that the mission names, within the map that the
            // mission names.
            get { return ConfigFile.maps[_mission._MapId].spawnPointSets[_mission._SpawnPointSetId].playerSpawnPointCount; }
        }

        public int MinUnitsToBringByPlayer { get { return ConfigFile.battleconfig.minUnitsToBringByPlayer; } }

        public string EnemyArmyId { get { return _mission._ArmyId; } }

        public string EnemyPVPid { get { return _mission.PVPPlayerId; } }

        public string EnemyPVPName { get { return _mission.PlayerName(); } }

        public string EnemyPVPRank { get { return _mission.PVPRank; } }

        public int EnemyPVPPoints { get { return _mission.PVPPoints; } }

        // the difficulty changes as the player's regiments grow stronger: trained, promoted or newly equipped
        public void AddDifficultyChangedListener(IMissionDifficultyObserver listener)
        {
            // A listener that is already registered is ignored, so it is never notified twice.
            if (_difficultyListeners.Contains(listener))
            {
                return;
            }
            // The first listener subscribes this presenter to the three sources of regiment
            // strength changes.
            if (_difficultyListeners.Count == 0)
            {
                _source.RegisterUpgrading(this);
                _source.RegisterPromotion(this);
                _source.RegisterItemEquip(this);
            }
            _difficultyListeners.Add(listener);
        }

        public void RemoveDifficultyChangedListener(IMissionDifficultyObserver listener)
        {
            // Remove returns false for a listener that was never added, so an unknown listener
            // cannot cause an unsubscribe.
            if (_difficultyListeners.Remove(listener) && _difficultyListeners.Count == 0)
            {
                _source.UnregisterUpgrading(this);
                _source.UnregisterPromotion(this);
                _source.UnregisterItemEquip(this);
            }
        }

        /// <summary>
        /// Starting an upgrade does not notify listeners; only finishing or applying one does.
        /// </summary>
        public void UpgradeStarted(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
        {
        }

        public void UpgradeFinished(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
        {
            NotifyDifficultyChanged();
        }

        public void UpgradeApplied(IRegimentPresenter regiment)
        {
            NotifyDifficultyChanged();
        }

        public void PromotionFinished(IRegimentPresenter regiment)
        {
            NotifyDifficultyChanged();
        }

        public void OnItemEquip()
        {
            NotifyDifficultyChanged();
        }

        private void NotifyDifficultyChanged()
        {
            // Walks a copy, so a listener can remove itself during its callback.
            foreach (var listener in _difficultyListeners.ToList())
            {
                listener.OnMissionDifficultyChanged(this);
            }
        }

        private ParsedConfigFile ConfigFile
        {
            // Read through GameFlowManager on each access, not from the GameConfig given to the
            // constructor.
            get { return GameFlowManager._Instance.GameModel.Config.ConfigFile; }
        }

        private ParsedBattleTypeConfig TypeConfig
        {
            get { return ConfigFile.gameconfig.battleConfig.typeConfig[_mission._BattleType]; }
        }

        // the previews for the mission's difficulty (one set for each skull rating, the last for all higher ones)
        private ParsedRewardPreviewConfig RewardPreviews
        {
            get
            {
                var previews = _mission._Shire._RewardPreviews;
                if (previews == null || previews.Length == 0)
                {
                    return null;
                }
                // Uses Difficulty as a 1-based index clamped to the array, for ratings from 1 up.
                // Example: rating 2 with 4 sets picks index 1. Rating 7 with 4 sets picks the last
                // set, index 3.
                return previews[Math.Min(Difficulty, previews.Length) - 1];
            }
        }

        private List<IRewardPreviewPresenter> RewardPreviewPresenters(List<ParsedRewardPreview> previews)
        {
            // A null preview list yields an empty list, never null.
            return previews == null ? new List<IRewardPreviewPresenter>() : previews.Select(preview => (IRewardPreviewPresenter)new RewardPreviewPresenter(preview, _source)).ToList();
        }
    }
}
