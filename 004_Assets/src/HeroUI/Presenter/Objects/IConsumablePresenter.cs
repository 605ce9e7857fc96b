/*
 * A consumable with its amount, cost, revenue, display texts and effect amount. It adds a query
 * that previews the LevelProgress results of consuming it on a given regiment.
 */
using System;
using System.Collections.Generic;

namespace HeroUI.Presenter.Objects
{
    public interface IConsumablePresenter
    {
        String Id { get; }
        String Rarity { get; }
        ICostPresenter Revenue { get; }
        ICostPresenter Cost { get; }
        int Amount { get; }
        String LocalizedDescription { get; }
        String LocalizedName { get; }
        String SpriteName { get; }
        int EffectAmount { get; }

        IEnumerable<LevelProgress> QueryConsumeWith(IRegimentPresenter regiment);
    }
}
