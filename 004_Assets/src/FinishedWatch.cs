/*
 * A finished watch's results, with its sub-watches nested by id.
 */
using System.Collections.Generic;

public class FinishedWatch
{
	public string id;
	public WatchResults results = new WatchResults();
	public Dictionary<string, FinishedWatch> subWatches = new Dictionary<string, FinishedWatch>();
}
