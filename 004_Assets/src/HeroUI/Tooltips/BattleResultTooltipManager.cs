/*
 * Battle result variant of the base manager. The regiment overload shows a RegimentTooltipWidget
 * filled by RegimentRankTooltipDisplay, with a flag set when the regiment's id was registered as a
 * rank-up.
 */
using System;
using HeroUI.Presenter.Objects;
using System.Collections.Generic;
using UnityEngine;
using HeroUI.Widgets;
using HeroUI.Rewards;

namespace HeroUI.Tooltips
{
    public class BattleResultTooltipManager : BaseTooltipManager
    {
        /// <summary>
        /// Only grows and keeps duplicates. A regiment counts as a rank-up only if it is registered
        /// before its tooltip is created.
        /// </summary>
        List<string> _rankUpsById;

        public BattleResultTooltipManager (IUnityResourceInstantiator uiFactory, ITooltipPool tooltipPool) : base(uiFactory, tooltipPool)
		{
            _rankUpsById = new List<string>();
        }

        public void RegisterRankUp(string regimentId)
        {
            _rankUpsById.Add(regimentId);
        }

		public override void CreateTooltipIfNecessary (IRegimentPresenter regiment, Vector3 worldPosition, string category) 
		{
			var tooltip = tooltipPool.CreateTooltipIfNecessary<RegimentTooltipWidget> (worldPosition);
			if (tooltip != null) {
				tooltip.gameObject.layer = _layer;

                // Linear search over the registered ids.
                bool isRankUp = _rankUpsById.Contains(regiment.Id);

				new RegimentRankTooltipDisplay(regiment, isRankUp, tooltip);
			}
        }
	}
}
