/// <summary>
/// One timed run: its measured time and a text timestamp.
/// </summary>
public class WatchExecution
{
	public long time;
	public string timestamp;
}
