/// <summary>
/// How serious a log message is, most serious first (the syslog levels, in steps of ten), then breadcrumbs.
/// A message goes to the remote log when its severity is below the remote verbosity.
/// </summary>
public enum LogSeverity
{
    Emergency = 0,
    Alert = 10,
    Critical = 20,
    Error = 30,
    Warning = 40,
    Notice = 50,
    Informational = 60,
    Debug = 70,
    /// <summary>
    /// This is the highest value, so every syslog level sorts before breadcrumbs.
    /// </summary>
    Breadcrumb = 80
}
