// Stand-in for the JSONObject library that the scripts use: only the members they call. Parsing
// and writing are handed on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

public class JSONObject
{
	private enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	private Type type = Type.NULL;
	public List<JSONObject> list = new List<JSONObject>();
	private List<string> keys = new List<string>();
	public string str;
	public bool b;
	private double number;

	public float n { get { return (float)number; } }
	public int Count { get { return list.Count; } }

	public JSONObject() { }

	public JSONObject(string json) : this(JsonNode.Parse(json)) { }

	private JSONObject(JsonNode node)
	{
		switch (node == null ? JsonValueKind.Null : node.GetValueKind())
		{
		case JsonValueKind.Object:
			type = Type.OBJECT;
			foreach (var field in node.AsObject())
			{
				keys.Add(field.Key);
				list.Add(new JSONObject(field.Value));
			}
			break;
		case JsonValueKind.Array:
			type = Type.ARRAY;
			foreach (JsonNode item in node.AsArray())
				list.Add(new JSONObject(item));
			break;
		case JsonValueKind.String: type = Type.STRING; str = node.GetValue<string>(); break;
		case JsonValueKind.Number: type = Type.NUMBER; number = node.GetValue<double>(); break;
		case JsonValueKind.True:
		case JsonValueKind.False: type = Type.BOOL; b = node.GetValue<bool>(); break;
		}
	}

	public void Add(int value)
	{
		type = Type.ARRAY;
		list.Add(new JSONObject { type = Type.NUMBER, number = value });
	}

	public void AddField(string name, JSONObject obj)
	{
		type = Type.OBJECT;
		keys.Add(name);
		list.Add(obj);
	}

	public void AddField(string name, bool value) { AddField(name, new JSONObject { type = Type.BOOL, b = value }); }
	public void AddField(string name, string value) { AddField(name, new JSONObject { type = Type.STRING, str = value }); }

	public JSONObject this[string name]
	{
		get { int i = keys.IndexOf(name); return i < 0 ? null : list[i]; }
	}

	public JSONObject this[int index] { get { return list[index]; } }

	public bool HasField(string name) { return keys.Contains(name); }

	public override string ToString()
	{
		JsonNode node = ToNode();
		return node == null ? "null" : node.ToJsonString();
	}

	private JsonNode ToNode()
	{
		switch (type)
		{
		case Type.OBJECT:
			var obj = new JsonObject();
			for (int i = 0; i < keys.Count; i++) obj[keys[i]] = list[i].ToNode();
			return obj;
		case Type.ARRAY:
			var array = new JsonArray();
			foreach (JSONObject item in list) array.Add(item.ToNode());
			return array;
		case Type.STRING: return JsonValue.Create(str);
		case Type.NUMBER: return JsonValue.Create(number);
		case Type.BOOL: return JsonValue.Create(b);
		default: return null;
		}
	}
}
