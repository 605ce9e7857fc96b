/*
 * Presents one configured expedition: id, duration, reward table and cost-curve ids are read from
 * the config, while XP is written from outside by the expedition data presenter after it scores
 * regiments. Reward previews are turned into presenter objects on first read and cached; the data
 * presenter then edits that cached list to insert the gold entry. State is derived from the shared
 * data presenter, so only the running expedition reports the global state.
 */
using System;
using System.Collections.Generic;

namespace HeroUI.Presenter.Objects
{
	public class ExpeditionPresenter : IExpeditionPresenter
    {
        private IViewPresenter viewPresenter;
        private ParsedExpedition config;
        private IExpeditionDataPresenter expeditionsData;
        private List<ParsedRewardPreview> rewardPreviews;
        private List<IRewardPreviewPresenter> rewardPreviewsList;
        private int xp = 0;

        public ExpeditionPresenter(IViewPresenter viewPresenter, ParsedExpedition config, IExpeditionDataPresenter expeditionsData, List<ParsedRewardPreview> rewardPreviews)
        {
            this.viewPresenter = viewPresenter;
            this.config = config;
            this.expeditionsData = expeditionsData;
            this.rewardPreviews = rewardPreviews;
        }

        public string Id { get { return config.id; } }

        public int Duration { get { return config.duration; } }

        public string RewardTableId { get { return config.rewardTableId; } }

        public int Xp { get { return xp; } set { xp = value; } }

        public string XpCostCurveId { get { return config.xpCostCurveId; } }

        public string GoldCostCurveId { get { return config.goldCostCurveId; } }

        /// <summary>
        /// Later changes to the parsed preview list do not show here once the cache exists; edits
        /// by callers go straight into the cached list.
        /// </summary>
        public List<IRewardPreviewPresenter> RewardPreviews
        {
            get
            {
                if (rewardPreviewsList == null)
                {
                    rewardPreviewsList = new List<IRewardPreviewPresenter>();

                    foreach (ParsedRewardPreview rewardPreview in rewardPreviews)
                        rewardPreviewsList.Add(viewPresenter.CreateRewardPreview(rewardPreview));
                }

                return rewardPreviewsList;
            }
        }

        public ExpeditionState State
        {
            get
            {
                // Example: if another expedition is running, this one reports
                // BlockedByOtherRunningOrUnclaimed; if this one is running, it reports Running or
                // Claimable just like the data presenter.
                IExpeditionPresenter running = expeditionsData.RunningExpedition;
                if (running != null && running.Id.Equals(Id))
                    return expeditionsData.State;
                else if (expeditionsData.State == ExpeditionState.Available)
                    return ExpeditionState.Available;
                else
                    return ExpeditionState.BlockedByOtherRunningOrUnclaimed;
            }
        }
    }
}
