// Stand-in for MiniJSON, outside code that no registry serves: JSON to and from the plain types
// that GameData reads (Hashtable, ArrayList, string, double, bool, null), handing on to Newtonsoft.Json.
using System.Collections;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MiniJSON
{
	public static string JsonEncode(object json)
	{
		return JsonConvert.SerializeObject(json);
	}

	/// <summary>Objects become Hashtables, arrays ArrayLists and numbers doubles; null where the text is not JSON.</summary>
	public static object JsonDecode(string json)
	{
		try
		{
			return Plain(JToken.Parse(json));
		}
		catch (JsonReaderException)
		{
			return null;
		}
	}

	static object Plain(JToken token)
	{
		switch (token.Type)
		{
			case JTokenType.Object:
				var table = new Hashtable();
				foreach (var property in ((JObject)token).Properties())
					table[property.Name] = Plain(property.Value);
				return table;
			case JTokenType.Array:
				return new ArrayList(token.Select(Plain).ToList());
			case JTokenType.Integer:
			case JTokenType.Float:
				return token.Value<double>();
			case JTokenType.Boolean:
				return token.Value<bool>();
			case JTokenType.Null:
				return null;
			default:
				return token.Value<string>();
		}
	}
}
