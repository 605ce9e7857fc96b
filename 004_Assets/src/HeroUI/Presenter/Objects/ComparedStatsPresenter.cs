namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// A regiment's stats after a change (an item, an upgrade, a forging), each against its value before.
	/// </summary>
	public class ComparedStatsPresenter : IStatsPresenter
	{
		/// <summary>
		/// Only the "after" stats are kept. Those also present before are wrapped for comparison,
		/// and stats that existed only before are dropped.
		/// </summary>
		public ComparedStatsPresenter(IStatsPresenter before, IStatsPresenter after)
		{
			Stats = new NoAllocationTable<StatType, IStatPresenter>(true, true);
			for (int i = 0; i < after.Stats.Keys.Count; i++)
			{
				var type = after.Stats.Keys[i];
				var stat = after.Stats.Values[i];
				Stats.Add(type, before.Stats.ContainsKey(type) ? new ComparedStatPresenter(before.Stats[type], stat) : stat);
			}
		}

		public NoAllocationTable<StatType, IStatPresenter> Stats { get; private set; }
	}
}
