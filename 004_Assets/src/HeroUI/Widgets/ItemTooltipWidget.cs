/*
 * Tooltip that lists up to Stats.Count stat rows, grows its background inlay for each stat, and
 * can show a localized source line for the reward category.
 */
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class ItemTooltipWidget : HeroUIWidget, ITooltip
    {
        public UILabel TitleLabel;
        public UILabel SubtitleLabel;
        public UISprite Inlay;

        public UITable StatsTable;
        public List<ItemStatWidget> Stats;

        public UILabel sourceLabel;

        public void SetSource(string category)
        {
            if (string.IsNullOrEmpty(category))
            {
                sourceLabel.gameObject.SetActive(false);
            }
            else
            {
                sourceLabel.gameObject.SetActive(true);
                // The category becomes part of a key, e.g. "lootwagon" looks up
                // RewardCategory_lootwagon_title.
                sourceLabel.text = LocalizationManager.GetLocalizedString(string.Format("RewardCategory_{0}_title", category));
            }
        }

        public void Show(IEnumerable<IStatPresenter> stats)
        {
            foreach (var stat in Stats)
            {
                stat.Hide();
            }

            var index = 0;
            foreach (var stat in stats)
            {
                if (index < Stats.Count)
                {
                    Stats[index].ShowStat(stat.IconName, stat.StringValue, stat.ShortTitle);

                    index++;
                }

                // The first stat sets the inlay height to 42 and each later one adds 40, so three
                // stats give 122 when at least three rows exist.
                if (index <= 1)
                {
                    Inlay.height = 42;
                }
                else
                {
                    Inlay.height += 40;
                }
            }
            StatsTable.Reposition();
        }

        public void Hide()
        {
            // Hiding the tooltip disposes it.
            Dispose();
        }
    }
}
