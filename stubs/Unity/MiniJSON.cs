// Stand-in for MiniJSON, handing on to System.Text.Json: objects become Dictionary<string, object>,
// arrays List<object>, whole numbers long, other numbers double, and invalid text null.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string aJson)
		{
			if (aJson == null)
				return null;
			try
			{
				using (JsonDocument document = JsonDocument.Parse(aJson))
					return Convert(document.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static string Serialize(object aObject)
		{
			return JsonSerializer.Serialize(aObject);
		}

		private static object Convert(JsonElement aElement)
		{
			switch (aElement.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					foreach (JsonProperty property in aElement.EnumerateObject())
						dictionary[property.Name] = Convert(property.Value);
					return dictionary;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in aElement.EnumerateArray())
						list.Add(Convert(item));
					return list;
				case JsonValueKind.String:
					return aElement.GetString();
				case JsonValueKind.Number:
					long whole;
					if (aElement.TryGetInt64(out whole))
						return whole;
					return aElement.GetDouble();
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
