using Alsanor.Services.Core.Data;
using JSon = Alsanor.Foundation.Json.Json;

namespace Alsanor.Services.Core.Data
{
    public interface ISbsData
    {
        string Data { get; set; }
        int FormatVersion { get; set; }
    }
}
