// Stand-in for ES2Writer (Easy Save 2): collects tagged values and deletions; Save merges them into the file, keeping its other tags.
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ES2Writer
{
	string identifier;
	Dictionary<string, JObject> written = new Dictionary<string, JObject>();
	HashSet<string> deleted = new HashSet<string>();

	/// <summary>
	/// The settings argument is ignored in this stub, unlike Easy Save 2, which applies it.
	/// </summary>
	public static ES2Writer Create(string identifier, ES2Settings settings)
	{
		ES2Writer writer = new ES2Writer();
		writer.identifier = identifier;
		return writer;
	}

	static JToken Token(object value)
	{
		return (value == null) ? JValue.CreateNull() : JToken.FromObject(value);
	}

	void Put(string tag, string type, JToken value)
	{
		deleted.Remove(tag);
		written[tag] = new JObject { ["type"] = type, ["value"] = value };
	}

	public void Write<T>(T param, string tag)
	{
		Put(tag, typeof(T).Name, Token(param));
	}

	public void Write<T>(T[] param, string tag)
	{
		Put(tag, typeof(T).Name + "[]", Token(param));
	}

	public void Write<T>(List<T> param, string tag)
	{
		Put(tag, "List<" + typeof(T).Name + ">", Token(param));
	}

	public void Write<TKey, TValue>(Dictionary<TKey, TValue> param, string tag)
	{
		JArray pairs = new JArray();
		foreach (KeyValuePair<TKey, TValue> pair in param)
			pairs.Add(new JObject { ["key"] = Token(pair.Key), ["value"] = Token(pair.Value) });
		Put(tag, "Dictionary<" + typeof(TKey).Name + "," + typeof(TValue).Name + ">", pairs);
	}

	public void Delete(string tag)
	{
		written.Remove(tag);
		deleted.Add(tag);
	}

	public void Save()
	{
		JObject tags = ES2.Exists(identifier) ? JObject.Parse(Encoding.UTF8.GetString(ES2.LoadRaw(identifier))) : new JObject();
		foreach (string tag in deleted)
			tags.Remove(tag);
		foreach (KeyValuePair<string, JObject> entry in written)
			tags[entry.Key] = entry.Value;
		// This stub stores the tags as JSON text, unlike Easy Save 2, which writes its own binary
		// format.
		ES2.SaveRaw(Encoding.UTF8.GetBytes(tags.ToString(Formatting.Indented)), identifier);
		written.Clear();
		deleted.Clear();
	}

	public void Dispose()
	{
		written.Clear();
		deleted.Clear();
	}
}
