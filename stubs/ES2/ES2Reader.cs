// Stand-in for ES2Reader (Easy Save 2): reads the tagged values of a save file (or of its raw bytes) as they were when the reader was created.
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ES2Reader
{
	JObject tags;

	ES2Reader(JObject tags)
	{
		this.tags = tags;
	}

	public static ES2Reader Create(string identifier, ES2Settings settings)
	{
		return Create(File.ReadAllBytes(ES2.PathOf(identifier)), settings);
	}

	// Bytes that are not a save file give no reader.
	public static ES2Reader Create(byte[] bytes, ES2Settings settings)
	{
		try
		{
			JObject tags = JToken.Parse(Encoding.UTF8.GetString(bytes)) as JObject;
			return (tags != null) ? new ES2Reader(tags) : null;
		}
		catch (JsonException)
		{
			return null;
		}
	}

	public bool TagExists(string tag)
	{
		return tags.ContainsKey(tag);
	}

	JToken Value(string tag)
	{
		JToken entry = tags[tag];
		if (entry == null)
			throw new KeyNotFoundException("ES2Reader: no tag '" + tag + "'");
		return entry["value"];
	}

	public T Read<T>(string tag)
	{
		return Value(tag).ToObject<T>();
	}

	public T[] ReadArray<T>(string tag)
	{
		return Value(tag).ToObject<T[]>();
	}

	public List<T> ReadList<T>(string tag)
	{
		return Value(tag).ToObject<List<T>>();
	}

	public Dictionary<TKey, TValue> ReadDictionary<TKey, TValue>(string tag)
	{
		Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>();
		foreach (JToken pair in Value(tag))
			result.Add(pair["key"].ToObject<TKey>(), pair["value"].ToObject<TValue>());
		return result;
	}

	public void Dispose()
	{
		tags = null;
	}
}
