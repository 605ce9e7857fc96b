/*
 * Builds commands from dependencies stored on the most recently constructed factory. The
 * constructor saves the game model and presenters and publishes itself as Instance, and each
 * static method reads them back from Instance. A factory must therefore be constructed before any
 * static method is called.
 */
using Hero.Models;
using HeroUI.Presenter;

namespace Commands
{
	public class CommandsFactory
	{
		GameModel _gameModel;
		ViewPresenter _viewPresenter;
		IActionPresenter _actionPresenter;
	
		public CommandsFactory(GameModel gameModel, ViewPresenter viewPresenter, IActionPresenter actionPresenter)
		{
			_gameModel = gameModel;
			_viewPresenter = viewPresenter;
			_actionPresenter = actionPresenter;

			Instance = this;
		}

		static public CommandsFactory Instance {
			get;
			private set;
		}

		public static ReloadSafeControllersCommand ReloadSafeControllersCommand()
		{
			return new ReloadSafeControllersCommand(Instance._gameModel, Instance._viewPresenter);
		}

		public static UnlockRegimentCommand UnlockRegimentCommand(HeroUI.Presenter.Objects.IRegimentPresenter regiment)
		{
			return new UnlockRegimentCommand(regiment, Instance._viewPresenter, Instance._actionPresenter);
		}

		public static ReloadWorldmapCommand ReloadWorldmapCommand()
		{
			return new ReloadWorldmapCommand(Instance._gameModel, Instance._viewPresenter);
		}
	}
}
