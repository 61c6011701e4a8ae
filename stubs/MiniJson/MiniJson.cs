// Stand-in for the MiniJson helper (JSON text to plain objects): only what the game calls; hands on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

public static class MiniJson
{
	// Returns Dictionary<string, object>, List<object>, string, double, bool or null; null too when the text is not JSON.
	public static object JsonDecode(string json)
	{
		if (json == null)
		{
			return null;
		}
		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return ToObject(document.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	private static object ToObject(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					dictionary[property.Name] = ToObject(property.Value);
				}
				return dictionary;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in element.EnumerateArray())
				{
					list.Add(ToObject(item));
				}
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}
}
