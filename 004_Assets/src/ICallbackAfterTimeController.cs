/// <summary>
/// Runs a callback once, after a time, for something that refreshes itself (a time label) on a schedule.
/// </summary>
public interface ICallbackAfterTimeController
{
    /// <summary>
    /// The callback runs once, timeInSeconds after this call.
    /// </summary>
    void InvokeAfterTime(System.Action callback, float timeInSeconds);
}
