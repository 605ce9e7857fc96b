using System.Diagnostics;

/// <summary>
/// Pairs a Stopwatch, which starts out not running, with the id of its parent.
/// </summary>
public class RunningWatch
{
	public Stopwatch watch = new Stopwatch();
	public string parentId;
}
