using System.Collections.Generic;

namespace Alsanor.Tracking.Parameters
{
    /// <summary>
    /// Adds its parameters to every tracked event.
    /// </summary>
    public interface IParameterProvider
    {
        /// <summary>
        /// Writes into the caller's dictionary instead of returning a new one.
        /// </summary>
        void AddParametersTo(Dictionary<string, object> data);
    }
}
