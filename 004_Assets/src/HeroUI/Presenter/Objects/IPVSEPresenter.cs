/*
 * PVSE feature state: unlock and access state with a change timestamp and timer, the current level
 * id, the level count and won battles. State change timeouts reach listeners in two ways: through
 * the settable OnStateChangeTimeout Action and through registered IPVSEStateChangeObserver
 * instances.
 */
using HeroUI.Presenter.Observers;
using System;

namespace HeroUI.Presenter.Objects
{
    public interface IPVSEPresenter
    {
        bool IsFeatureUnlocked { get; }
        PVSEAccessState AccessState { get; }
        Int32 StateChangeTimestamp { get; }
        Int32 StateTimer { get; }
        bool IsBrigandIslandOpen { get; }
        String CurrentLevelId { get; }
        Int32 NumLevels { get; }
        Int32 WonBattles { get; }
        bool IsVisualActive { get; }
        PVSEMetaData PreviewData { get; }

        IPVSELevelPresenter GetLastUnlockedLevel();
        Action OnMountAssault { get; set; }
        IPVSELevelPresenter GetLevel(string levelId);
        /// <summary>
        /// Overloads look a level up either by string id or by int index; NumLevels gives the count
        /// for index lookups.
        /// </summary>
        IPVSELevelPresenter GetLevel(int levelIndex);

        String ShireId { get; }

        Action OnStateChangeTimeout { get; set; }

        void RegisterForStateChangeTimeout(IPVSEStateChangeObserver observer);

        void UnRegisterForStateChangeTimeout(IPVSEStateChangeObserver observer);
    }
}
