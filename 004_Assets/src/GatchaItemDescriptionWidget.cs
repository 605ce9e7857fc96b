/*
 * Extends the general description panel for items. It reuses the base subtitle handling, blanks
 * the description, and fills stat rows from a sequence of stats.
 */
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;

public class GatchaItemDescriptionWidget : GatchaGeneralDescriptionWidget {

    public List<ItemStatWidget> Stats;

    public void Show(IRewardPresenter reward, IEnumerable<IStatPresenter> itemStats) {
        base.Show(reward);

        DescriptionLabel.text = string.Empty;

        foreach (var statWidget in Stats) {
            statWidget.Hide();
        }

        var index = 0;

        // Stats beyond the number of row widgets are skipped. With three rows and five stats, only
        // the first three show, and any rows left unused stay hidden by the loop above.
        foreach (var stat in itemStats) {
            if (index < Stats.Count) {
                Stats[index].ShowStat(stat.IconName, stat.StringValue, stat.ShortTitle);
                index++;
            }
        }
    }
}
