/*
 * One PVSE level: lock state, entry fee, medal, gold flag, battle count, battle duration as a
 * string, and preview metadata. LevelNumber is a string, not a number.
 */
using System;

namespace HeroUI.Presenter.Objects
{
    public interface IPVSELevelPresenter
    {
        String Id { get; }
        String LevelNumber { get; }
        bool IsLocked { get; }
        ICostPresenter EntryFee { get; }
        int Medal { get; }
        bool IsGold { get; }
        Int32 BattleCount { get; }
        String BattleDuraiton { get; }

        PVSEMetaDataLevel LevelPreviewData { get; }
    }
}
