// Stand-in for the JSONObject asset: a JSON object of string fields, read and written with System.Text.Json.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public class JSONObject
{
	public string str;
	bool isObject = true;
	Dictionary<string, JSONObject> fields = new Dictionary<string, JSONObject>();

	public JSONObject()
	{
	}

	/// <summary>
	/// maxDepth, storeExcessLevels and strict are ignored in this stub.
	/// </summary>
	public JSONObject(string str, int maxDepth, bool storeExcessLevels, bool strict)
	{
		try {
			Read(JsonDocument.Parse(str).RootElement);
		} catch (JsonException) {
		}
	}

	JSONObject(JsonElement e)
	{
		Read(e);
	}

	void Read(JsonElement e)
	{
		isObject = e.ValueKind == JsonValueKind.Object;
		if (isObject)
			foreach (JsonProperty p in e.EnumerateObject())
				fields[p.Name] = new JSONObject(p.Value);
		else
			str = e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? null : e.GetRawText();
	}

	public void AddField(string name, string val)
	{
		fields[name] = new JSONObject { isObject = false, str = val };
	}

	public JSONObject this[string index]
	{
		get
		{
			JSONObject o;
			return fields.TryGetValue(index, out o) ? o : null;
		}
	}

	JsonNode Node()
	{
		// Numbers, booleans and arrays are written back out as JSON strings here, while the asset
		// keeps their types.
		if (!isObject)
			return JsonValue.Create(str);
		JsonObject o = new JsonObject();
		foreach (KeyValuePair<string, JSONObject> f in fields)
			o[f.Key] = f.Value.Node();
		return o;
	}

	public override string ToString()
	{
		JsonNode n = Node();
		return n == null ? "null" : n.ToJsonString(new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
	}
}
