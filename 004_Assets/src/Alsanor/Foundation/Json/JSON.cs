/*
 * Serializes objects to JSON text and back, and parses text into a JSONNode that is read by member
 * name.
 */
using System.Text.Json;

namespace Alsanor.Foundation.Json
{
    /// <summary>
    /// Turns objects (public fields and properties) into JSON text and back.
    /// </summary>
    public static class JSON
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static string Serialize(object value)
        {
            // Uses the runtime type, so a derived object writes its own members; null writes null.
            return JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType(), Options);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options);
        }

        public static JSONNode Deserialize(string json)
        {
            using (var document = JsonDocument.Parse(json))
            {
                // Clone keeps the root usable after the document is disposed at the end of the
                // using block.
                return new JSONNode(document.RootElement.Clone());
            }
        }
    }
}
