// Stand-in for the JSONObject library (outside code): a JSON value with a real field table, only the
// members the scripts call.
using System.Collections.Generic;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type;
	public float n;
	public bool b;
	public List<string> keys = new List<string>();
	public List<JSONObject> list = new List<JSONObject>();

	public JSONObject(Type t) { type = t; }
	public JSONObject(float f) { type = Type.NUMBER; n = f; }

	public JSONObject GetField(string name)
	{
		int i = keys.IndexOf(name);
		return i < 0 ? null : list[i];
	}

	public void AddField(string name, JSONObject obj)
	{
		type = Type.OBJECT;
		keys.Add(name);
		list.Add(obj);
	}
	public void AddField(string name, float val) { AddField(name, new JSONObject(val)); }

	public void SetField(string name, JSONObject obj)
	{
		int i = keys.IndexOf(name);
		if (i < 0) AddField(name, obj); else list[i] = obj;
	}

	public JSONObject this[string name] { get { return GetField(name); } }
}
