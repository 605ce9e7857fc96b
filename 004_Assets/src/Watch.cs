/*
 * Times named sections of code with static stopwatches and logs the results. Start registers a
 * running stopwatch under an id. Stop halts it and appends the elapsed milliseconds to a finished
 * record for that id. Report, PrintExecutions and PrintReport look records up and also search
 * nested subWatches. All state sits in two static dictionaries shared by every caller.
 */
using System.Collections.Generic;

public class Watch
{
	private static Dictionary<string, RunningWatch> _runningWatches = new Dictionary<string, RunningWatch>();
	private static Dictionary<string, FinishedWatch> _finishedWatches = new Dictionary<string, FinishedWatch>();

	public static void Start(string id, string parentId = "")
	{
		// A second Start for an id that is still running is ignored, so the first start time is
		// kept.
		if(!_runningWatches.ContainsKey(id))
		{
			var runningWatch = new RunningWatch();
			runningWatch.watch.Start();
			runningWatch.parentId = parentId;
			_runningWatches.Add(id, runningWatch);
		}
	}

	public static WatchExecution Stop(string id)
	{
		if(_runningWatches.ContainsKey(id))
		{
			var runningWatch = _runningWatches[id];
			var watch = runningWatch.watch;
			watch.Stop();
			_runningWatches.Remove(id);
			// Report also searches nested subWatches, so an id already recorded under a parent
			// gets its new execution there. A new top-level record is made only when no record
			// exists anywhere.
			var finishedWatch = Report(id);
			if(finishedWatch == null)
			{
				finishedWatch = new FinishedWatch();
				finishedWatch.id = id;
				_finishedWatches.Add(id, finishedWatch);
			}

			var watchExecution = new WatchExecution();
			watchExecution.time = watch.ElapsedMilliseconds;
			watchExecution.timestamp = HeroTime.UtcNow.ToLongTimeString();
			finishedWatch.results.watches.Add(watchExecution);
			return watchExecution;
		}
		// Stopping an id that was never started, or was already stopped, returns null.
		return null;
	}

	public static FinishedWatch Report(string id)
	{
		var list = FindList (id, _finishedWatches);
		if(list != null)
		{
			return list[id];
		}
		return null;
	}

	/// <summary>
	/// Depth-first search that returns the dictionary directly holding a watch with this id, or
	/// null. Each entry is checked, then its subWatches, before the next entry. Report then indexes
	/// the result by id, which relies on each entry's key matching its id field.
	/// </summary>
	private static Dictionary<string, FinishedWatch> FindList(string id, Dictionary<string, FinishedWatch> watches)
	{
		foreach(var watch in watches.Values)
		{
			if (watch.id == id) 
			{
				return watches;
			} 
			else 
			{
				var found = FindList (id, watch.subWatches);
				if (found != null)
				{
					return found;
				}
			}
		}
		return null;
	}

	public static void PrintExecutions(string id)
	{
		var finishedWatch = Report(id);
		DebugLog.Info("Executions for {0}", id);
		if(finishedWatch != null)
		{
			PrintSummary(1, finishedWatch.results);
			// The record is removed only from the top-level dictionary, so the next Stop for a
			// top-level id starts a fresh record.
			_finishedWatches.Remove(id);

			foreach(var execution in finishedWatch.results.watches)
			{
				DebugLog.Info("---- Duration: {0} at {1}", execution.time, execution.timestamp);
			}
		}
		else
		{
			DebugLog.Info("-- No execution found");
		}
	}

	public static void PrintReport(string id)
	{
		var finishedWatch = Report(id);
		DebugLog.Info("Report for {0}", id);
		if(finishedWatch != null)
		{
			PrintReportInternal(finishedWatch, 1);
		}
	}

	private static void PrintReportInternal(FinishedWatch report, int level)
	{
		PrintSummary(level, report.results);
		foreach(var subReport in report.subWatches.Values)
		{
			PrintReportInternal (subReport, level + 1);
		}
	}

	private static void PrintSummary(int subLevel, WatchResults results)
	{
		var hyphens = string.Empty;
		// Indentation grows with depth: level 1 gives "--" and level 2 gives "----".
		hyphens = hyphens.PadLeft(subLevel * 2, '-');
		DebugLog.Info ("{0} Amount: {1}, Average: {2}", hyphens, results.amount, results.average);
	}
}
