/*
 * Builds one BattleRewardWidget per reward and places it under either an array of slot transforms
 * or a single parent, depending on which constructor was used. CreateRewardWidgets first disposes
 * the previous batch and then gets each widget from the factory. Each widget receives the factory,
 * the tooltip manager and its reward. Destroy disposes whatever batch is current.
 */
#region Usings
using System.Collections.Generic;
using HeroLinq;
using HeroUI.Tooltips;
using HeroUI.Widgets;
using UnityEngine;
#endregion

namespace HeroUI.Rewards
{
    public class RewardScreen
    {
        /// <summary>
        /// This list is owned by the screen. The same instance is returned to callers and is
        /// emptied on the next CreateRewardWidgets or Destroy call.
        /// </summary>
        private List<BattleRewardWidget> widgets = new List<BattleRewardWidget>();

        protected IUnityResourceInstantiator uiFactory;
        protected ITooltipManager tooltipManager;
        protected Transform rewardTransform;
        protected Transform[] rewardsTransform;

        public RewardScreen(IUnityResourceInstantiator uiFactory, ITooltipManager tooltipManager, Transform[] rewardsTransform)
        {
            this.uiFactory = uiFactory;
            this.tooltipManager = tooltipManager;
            this.rewardsTransform = rewardsTransform;
        }

        public RewardScreen(IUnityResourceInstantiator uiFactory, ITooltipManager tooltipManager, Transform rewardTransform)
        {
            this.uiFactory = uiFactory;
            this.tooltipManager = tooltipManager;
            this.rewardTransform = rewardTransform;
        }

        public void Destroy()
        {
			DisposeRewards();
        }

        public virtual List<BattleRewardWidget> CreateRewardWidgets(IEnumerable<Reward> rewards, int startingIndex = 0, bool playSounds = false)
        {
            DisposeRewards();
            
            for(int i = 0; i < rewards.Count(); i++)
            {
                Transform parentTransform = null;
                // With a slot array, reward i goes to slot startingIndex + i, and rewards past the
                // last slot are skipped. Example: 3 slots, startingIndex 1 and 4 rewards give
                // rewards 0 and 1 slots 1 and 2, and rewards 2 and 3 are dropped. Without an
                // array, every reward shares rewardTransform.
                if(rewardsTransform != null && startingIndex + i < rewardsTransform.Length)
                {
                    parentTransform = rewardsTransform[startingIndex + i];
                }
                else
                {
                    if (rewardsTransform != null)
                        continue;

                    parentTransform = rewardTransform;
                }
                
                var battleReward = uiFactory.GetInstance<BattleRewardWidget>(parentTransform, Vector3.zero);
                battleReward.ShowReward(uiFactory, tooltipManager, rewards.ElementAt(i), playSounds);
                widgets.Add(battleReward);
            }
            
            // Callers get the internal list, not a copy, so a reference they keep will be cleared
            // by the next call.
            return widgets;
        }
        
        void DisposeRewards()
        {
            foreach (var widget in widgets)
            {
                // The null check skips entries whose Unity objects were already destroyed
                // elsewhere.
                if (widget != null)
                {
                    widget.Dispose();
                }
            }
            widgets.Clear();
        }
    }
}
