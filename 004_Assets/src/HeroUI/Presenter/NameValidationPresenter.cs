/*
 * Compares a name's length with the minimum and maximum in GameConfig; both bounds are inclusive,
 * so a name exactly at either bound passes.
 */
namespace HeroUI.Presenter
{
	// The bounds of a player's name, from the game's configuration.
	public class NameValidationPresenter
	{
		private GameConfig _gameConfig;

		public NameValidationPresenter(GameConfig gameConfig)
		{
			_gameConfig = gameConfig;
		}

		public int getMinimumPlayerNameLength()
		{
			return _gameConfig._MinimumPlayerNameLength;
		}

		public int getMaximumPlayerNameLength()
		{
			return _gameConfig._MaximumPlayerNameLength;
		}

		public bool isTooShort(string name)
		{
			// The name must not be null, since its Length is read directly.
			return name.Length < getMinimumPlayerNameLength();
		}

		public bool isTooLong(string name)
		{
			return name.Length > getMaximumPlayerNameLength();
		}
	}
}
