/*
 * Describes stored data as a string payload with an integer format version.
 */
using Alsanor.Services.Core.Data;

namespace Alsanor.Services.Core.Data
{
    public interface ISbsData
    {
        string Data { get; set; }
        int FormatVersion { get; set; }
    }
}
