/*
 * Carries the data for a regiment's star promotion: the regiment, its stats before promotion, the
 * promotion presenter, stat widgets keyed by stat type, and a callback for when it finishes.
 */
using System;
using System.Collections.Generic;
using HeroUI.Presenter.Objects;

namespace HeroUI.Screens.Barracks
{
	public class PromotionInformation
	{
		public IRegimentPresenter Regiment;
		public IStatsPresenter RegimentStatsBeforePromotion = null;
		public IStarPromotionPresenter StarPromotionPresenter;
		public IDictionary<StatType, ARegimentStatWidget> UnitInfoStatWidgets;
		public Action OnFinished;
	}
}
