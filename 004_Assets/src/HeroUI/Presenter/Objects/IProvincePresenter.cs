/*
 * One world map province: its type, state, continent and contained shire ids, exploration cost and
 * duration, and the unlocking timer. Unlock progress observers are added and removed through the
 * ListenUnlocking pair.
 */
using HeroUI.Presenter.Observers;
using System.Collections.Generic;

namespace HeroUI.Presenter.Objects
{
    public interface IProvincePresenter
    {
        string Id { get; }
        string Icon { get; }

        string ContinentId { get; }

        ProvinceType Type { get; }
        IWaitingTimePresenter CurrentUnlocking { get; }
        ProvinceState State { get; }

        IEnumerable<string> ShiresInProvince { get; }

        void ListenUnlocking(IProvinceUnlockingObserver observer);
        void UnlistenUnlocking(IProvinceUnlockingObserver observer);

        ICostPresenter ExploreCost { get; }
        int ExplorationDuration { get; }
    }
}
