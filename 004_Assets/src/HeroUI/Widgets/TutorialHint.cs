/*
 * Widget contract that shows a mission's briefing, with the difficulty shown on request.
 */
using UnityEngine;

namespace HeroUI.Widgets {
	public interface IBattleBriefingWidget
	{
		void Show(HeroUI.Presenter.Objects.IMissionPresenter mission, bool showDifficulty);
	}

}
