using System;
using System.Collections.Generic;
using Alsanor.Tracking.Parameters;

namespace Alsanor.Tracking
{
    /// <summary>
    /// The parameters every event carries whatever the game: when it happened, in which session, on which system.
    /// </summary>
    public class BaseParameters : IParameterProvider
    {
        public void AddParametersTo(Dictionary<string, object> data)
        {
            data["ts"] = (long)(Alsanor.ThreadSafe.Time.UtcNow() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            data["sid"] = Tracking.SessionId;
            data["os"] = Environment.OSVersion.ToString();
        }
    }
}
