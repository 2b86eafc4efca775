// Stand-in for the Facebook SDK's MiniJSON reader, handed on to System.Text.Json: objects become
// Dictionary<string, object>, arrays List<object>, integers long, other numbers double.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json) {
            if (string.IsNullOrEmpty(json)) return null;
            try {
                using (var doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
            } catch (JsonException) {
                return null;
            }
        }

        private static object Convert(JsonElement e) {
            switch (e.ValueKind) {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in e.EnumerateArray()) list.Add(Convert(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    // Integers written with an exponent, like 1e3, or too large for long become
                    // double here, where MiniJSON yields 0.
                    return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
