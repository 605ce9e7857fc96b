/*
 * Tooltip widget that explains how regiment shards are used, picking one localized message from
 * the shard info value.
 */
using HeroUI.Tooltips;

namespace HeroUI.Widgets
{
    public class RegimentShardUsageTooltipWidget : HeroUIWidget, ITooltip
    {
		public UILabel Text;  //Reference to the text displayed

		public RegimentShardUsageTooltipWidget()
		{
		}

		/// <summary>
		/// Hiding disposes the widget, which raises its dispose request for the owner to handle.
		/// </summary>
		public void Hide()
		{
			Dispose();
		}

		public void Show(RegimentShardTooltipInfo shardInfo)
		{
			// Enum values without a case log a warning and leave the label's current text
			// unchanged.
			switch(shardInfo)
			{
			case RegimentShardTooltipInfo.Promotion:
				Text.text = LocalizationManager.GetLocalizedString("Barracks_RegimentShardUsageTooltip_Promotion");
				break;
			case RegimentShardTooltipInfo.UnlockingFromShop:
				Text.text = LocalizationManager.GetLocalizedString("Barracks_RegimentShardUsageTooltip_Unlocking");
				break;
			case RegimentShardTooltipInfo.UnlockingFromReward:
				Text.text = LocalizationManager.GetLocalizedString("Barracks_RegimentShardUsageTooltip_Reward");
				break;
			case RegimentShardTooltipInfo.NoNextLevel:
				Text.text = LocalizationManager.GetLocalizedString("Barracks_RegimentShardUsageTooltip_Full");
				break;
			default:
				DebugLog.Warning("The regiment shard usage {0} doesn't have a tooltip config",shardInfo);
				break;
			}
		}
    }
}
