/*
 * Wraps plain tooltip text in color markup with a fixed hex color, closed by [-]. The reward
 * variant also sets the source category, and the static variant writes to a
 * PlainTextTooltipWidgetDown.
 */
using UnityEngine;
using HeroUI;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;

namespace HeroUI.Tooltips
{
	public class SimpleTextRewardTooltipDisplay
    {   
        private const string DEFAULT_COLOR_HEX = "403934";

        public SimpleTextRewardTooltipDisplay(string text, RewardPreviewTooltipWidget tooltip, string category)
        {
            tooltip.SetText(string.Format("[{0}]{1}[-]", DEFAULT_COLOR_HEX, text));
			tooltip.SetSource(category);
        }
    }
	
	public static class SimpleTextTooltipDisplay
	{
		private const string DEFAULT_COLOR_HEX = "403934";

		public static void Show(string text, PlainTextTooltipWidgetDown tooltip)
		{
			tooltip.SetText(string.Format("[{0}]{1}[-]", DEFAULT_COLOR_HEX, text));
		}
	}
}
