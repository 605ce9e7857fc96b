/*
 * Reloads invasions and the world map, including transient boss data, from the parsed user
 * session. Unlike the controllers reload, it sends no view notification, and it always returns
 * true.
 */
using HeroUI.Presenter;

namespace Commands
{
	public class ReloadWorldmapCommand : ICommand
	{
		ViewPresenter _viewPresenter;
		private Hero.Models.GameModel _gameModel;

		public ReloadWorldmapCommand(Hero.Models.GameModel gm, ViewPresenter viewPresenter)
		{
			_gameModel = gm;
			_viewPresenter = viewPresenter;
		}

		public bool Execute()
		{
			var userState = _gameModel.User.ParsedUserSession.user; 

			GameFlowManager._InvasionsController.LoadInvasions(userState.invasions);
			GameFlowManager._WorldMapController.LoadFromUserState(userState.world, userState.transientState.bosses);
			
			return true;
		}
	}
}
