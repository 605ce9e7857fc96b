/*
 * Reads the members of one parsed JSON element by name; a missing member, a non-object element or
 * an unusable value gives the caller's default.
 */
using System.Globalization;
using System.Text.Json;

namespace Alsanor.Foundation.Json
{
    /// <summary>
    /// A parsed JSON value whose members are read by name, with a default for those that are missing.
    /// </summary>
    public class JSONNode
    {
        private readonly JsonElement _element;

        public JSONNode(JsonElement element)
        {
            _element = element;
        }

        public string GetString(string key, string defaultValue)
        {
            JsonElement member;
            if (!TryGetMember(key, out member) || member.ValueKind == JsonValueKind.Null)
            {
                return defaultValue;
            }
            // A string returns its text and any other kind its raw JSON, so the number 3 gives
            // "3".
            return member.ValueKind == JsonValueKind.String ? member.GetString() : member.GetRawText();
        }

        public float GetFloat(string key, float defaultValue)
        {
            JsonElement member;
            float value;
            if (!TryGetMember(key, out member))
            {
                return defaultValue;
            }
            if (member.ValueKind == JsonValueKind.Number && member.TryGetSingle(out value))
            {
                return value;
            }
            // A quoted number is parsed with the invariant culture, so "1.5" gives 1.5 under any
            // locale; other kinds fall through to the default.
            if (member.ValueKind == JsonValueKind.String
                && float.TryParse(member.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return defaultValue;
        }

        private bool TryGetMember(string key, out JsonElement member)
        {
            member = default(JsonElement);
            // Members can be looked up only on an object, so an array or scalar root answers every
            // key as missing.
            return _element.ValueKind == JsonValueKind.Object && _element.TryGetProperty(key, out member);
        }
    }
}
