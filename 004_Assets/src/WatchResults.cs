/*
 * Collects timed runs and gives their count and mean time, zero when empty.
 */
using System.Collections.Generic;
using System.Linq;

public class WatchResults
{
	public List<WatchExecution> watches = new List<WatchExecution>();

	public int amount
	{
		get { return watches.Count; }
	}

	public double average
	{
		get { return watches.Count == 0 ? 0 : watches.Average(execution => execution.time); }
	}
}
