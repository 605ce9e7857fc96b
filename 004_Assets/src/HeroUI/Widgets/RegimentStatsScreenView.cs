/*
 * Initialize creates the stats header and the stats list as instances under their anchor
 * transforms. It then zeroes their local positions so each sits exactly on its anchor, and it
 * replaces any widgets that were assigned in the inspector.
 */
using HeroLinq;
using HeroUI.Presenter.Objects;

using UnityEngine;

namespace HeroUI.Widgets
{
  public class RegimentStatsScreenView : UIWidget<RegimentStatsScreenView>
  {
    public Transform HeaderPos;
    public Transform StatsListPos;
    public RegimentStatsHeaderWidget StatsHeader;
    public RegimentStatsListWidget StatsList;

    public void Initialize(IUnityResourceInstantiator instantiator)
    {
      StatsHeader = instantiator.GetInstance<RegimentStatsHeaderWidget>(HeaderPos);
      StatsHeader.transform.localPosition = Vector3.zero;
      StatsList = instantiator.GetInstance<RegimentStatsListWidget>(StatsListPos);
      StatsList.transform.localPosition = Vector3.zero;
    }
  }
}
