// A stand-in for MiniJSON over System.Text.Json: objects become Dictionary<string, object>,
// arrays List<object>, numbers double, and strings, bools and null stay as they are.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize (string json)
		{
			using (JsonDocument document = JsonDocument.Parse (json)) {
				return Convert (document.RootElement);
			}
		}

		static object Convert (JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object> ();
				foreach (JsonProperty p in e.EnumerateObject ()) {
					dict[p.Name] = Convert (p.Value);
				}
				return dict;
			case JsonValueKind.Array:
				List<object> list = new List<object> ();
				foreach (JsonElement item in e.EnumerateArray ()) {
					list.Add (Convert (item));
				}
				return list;
			case JsonValueKind.Number:
				return e.GetDouble ();
			case JsonValueKind.String:
				return e.GetString ();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}
}
