/*
 * A shop item with a cost list, missing resources, affordability with and without HC, an unlocked
 * flag, a free flag, and a validity window given as ValidFrom and ValidUntil ints.
 */
using HeroUI.Presenter.Observers;
using System.Collections.Generic;

namespace HeroUI.Presenter.Objects
{
    public interface IShopItemPresenter
    {
        string Id { get; }
        string Name { get; }
        string Description { get; }
        string IconName { get; }
        string ArtPackage { get; }
        IEnumerable<ICostPresenter> Cost { get; }
        IEnumerable<ICostPresenter> MissingResources { get; }
        bool Substitutable { get; }
        bool Affordable { get; }
        bool AffordableWithHC { get; }
        bool Unlocked { get; }
        int ValidUntil { get; }
        int ValidFrom { get; }
        bool IsFree { get; }

        /// <summary>
        /// Registering returns an IWaitingTimePresenter, so the caller receives a timer along with
        /// the subscription. Removal takes only the observer.
        /// </summary>
        IWaitingTimePresenter RegisterAvailabilityChanges(IAvailabilityChangeObserver observer);
        void UnregisterAvailabilityChanges(IAvailabilityChangeObserver observer);
    }
}
