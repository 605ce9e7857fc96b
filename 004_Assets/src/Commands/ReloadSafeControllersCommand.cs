/*
 * Reloads the item, regiment and feature-unlock controllers from the parsed user session and
 * config, then tells the view presenter the reload is done; Execute always returns true.
 */
using HeroUI.Presenter;

namespace Commands
{
	public class ReloadSafeControllersCommand : ICommand
	{
		ViewPresenter _viewPresenter;
		private Hero.Models.GameModel _gameModel;

		public ReloadSafeControllersCommand(Hero.Models.GameModel gm, ViewPresenter viewPresenter)
		{
			_gameModel = gm;
			_viewPresenter = viewPresenter;
		}

		public bool Execute()
		{
			var userState = _gameModel.User.ParsedUserSession.user;
			ParsedConfigFile configState = _gameModel.Config.ConfigFile;

			// Item configs load before the user's item states, and locked regiments before the
			// player's regiments. The view notification comes last, after every controller has
			// reloaded.
			GameFlowManager._ItemsController.LoadItemConfigs(_gameModel.Config.ConfigFile.items);
			GameFlowManager._ItemsController.LoadItemsFromUserState(userState.itemStates, userState.transientState.lockedRegimentItems);
			GameFlowManager._RegimentsController.LoadLockedRegiments(userState.transientState.lockedRegiments);
			GameFlowManager._RegimentsController.LoadPlayerRegiments(userState.regiments, true);
			GameFlowManager._FeaturesUnlockController.LoadUnlocks(userState.unlocks,configState.gameconfig.globalUnlocks);
			
			_viewPresenter.TriggerReloadControllersFinished();

			return true;
		}
	}
}
