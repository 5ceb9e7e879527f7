// Replacement for the SimpleJSON parser: read-only JSON nodes backed by System.Text.Json.
using System;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// A parsed JSON value. Reading a key that is missing (or reading a key of a non-object) gives
    /// a missing node, whose AsBool is false.
    /// </summary>
    public class JSONNode
    {
        readonly JsonElement element;
        readonly bool exists;

        JSONNode(JsonElement element, bool exists)
        {
            this.element = element;
            this.exists = exists;
        }

        public static JSONNode Parse(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return new JSONNode(doc.RootElement.Clone(), true);
            }
        }

        public JSONNode this[string key]
        {
            get
            {
                JsonElement child;
                if (exists && element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out child))
                {
                    return new JSONNode(child, true);
                }
                return new JSONNode(default(JsonElement), false);
            }
        }

        /// <summary>True for JSON true or the string "true" (any case).</summary>
        public bool AsBool
        {
            get
            {
                return exists && (element.ValueKind == JsonValueKind.True
                    || (element.ValueKind == JsonValueKind.String && string.Equals(element.GetString(), "true", StringComparison.OrdinalIgnoreCase)));
            }
        }
    }
}
