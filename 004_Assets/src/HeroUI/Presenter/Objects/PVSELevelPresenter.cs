using System;

namespace HeroUI.Presenter.Objects
{
	// A level of brigand island as PVSEPresenter keeps it: its configuration, the player's medal on it,
	// and locked while the level below has no medal.
	public class PVSELevelPresenter : IPVSELevelPresenter
	{
		/// <summary>
		/// A medal of this value or higher counts as gold.
		/// </summary>
		private const int GOLD_MEDAL = 3;

		private ParsedPVSELevelConfig _config;
		private ParsedPVSELevel _level;
		private int _index;

		/// <summary>
		/// This is called again on every game-model update. The same object is kept and only its
		/// data is replaced, so widgets holding it see the new values.
		/// </summary>
		public void UpdateModel(ParsedPVSELevelConfig config, ParsedPVSELevel level, int index, bool isLocked, PVSEMetaDataLevel previewData)
		{
			_config = config;
			_level = level;
			_index = index;
			IsLocked = isLocked;
			LevelPreviewData = previewData;
		}

		public String Id
		{
			get { return _config.id; }
		}

		public String LevelNumber
		{
			// The index is zero-based, so index 0 is shown as "1".
			get { return (_index + 1).ToString(); }
		}

		public bool IsLocked { get; private set; }

		public ICostPresenter EntryFee
		{
			get { return new CostPresenter(_config.entryFee); }
		}

		public int Medal
		{
			// A level with no saved state has no medal yet, so it reads as 0.
			get { return _level != null ? _level.medal : 0; }
		}

		public bool IsGold
		{
			get { return Medal >= GOLD_MEDAL; }
		}

		public Int32 BattleCount
		{
			get { return _config.battles.Length; }
		}

		public String BattleDuraiton
		{
			// assaultDuration is in seconds. For example, 5400 gives "01:30:00".
			get { return TimeSpan.FromSeconds(_config.assaultDuration).ToString(); }
		}

		public PVSEMetaDataLevel LevelPreviewData { get; private set; }
	}
}
