/*
 * Hands the shard info straight to its tooltip widget, which does all the showing.
 */
using HeroUI.Tooltips;
using HeroUI.Widgets;

namespace HeroUI.Rewards
{
    public class RegimentShardUsageTooltipDisplay
    {
        public RegimentShardUsageTooltipDisplay(RegimentShardTooltipInfo shardInfo, RegimentShardUsageTooltipWidget tooltip)
        {
            tooltip.Show(shardInfo);
        }
    }
}
