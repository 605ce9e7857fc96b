/*
 * Configuration and state of one expedition: duration, reward table id, xp and gold cost curve
 * ids, and reward previews. Xp is the only writable property.
 */
using System.Collections.Generic;

namespace HeroUI.Presenter.Objects
{
    public interface IExpeditionPresenter
    {
        string Id { get; }
        int Duration { get; }
        string RewardTableId { get; }
        int Xp { get; set; }

        string XpCostCurveId { get; }
        string GoldCostCurveId { get; }

        ExpeditionState State { get; }

        List<IRewardPreviewPresenter> RewardPreviews { get; }
    }
}
