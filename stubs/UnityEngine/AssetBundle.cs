// Stand-in for the Unity engine: AssetBundle in a plain JSON format - {"<asset name>": {"type": "<C# type full name>", "data": {<fields as JsonUtility writes them>}}, ...}.
// LoadAsset builds the ScriptableObject of the stored type once, fills it with JsonUtility.FromJsonOverwrite and names it.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly Dictionary<string, JObject> entries = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
		readonly List<string> order = new List<string>();
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		bool unloaded;

		internal AssetBundle(string bundleName, string json)
		{
			name = bundleName;
			foreach (KeyValuePair<string, JToken> kv in JObject.Parse(json))
			{
				entries[kv.Key] = (JObject)kv.Value;
				order.Add(kv.Key);
			}
		}

		public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));

		public Object LoadAsset(string name, Type type)
		{
			if (unloaded || name == null || !entries.TryGetValue(name, out JObject entry)) return null;
			if (!loaded.TryGetValue(name, out Object asset) || asset == null)
			{
				string typeName = (string)entry["type"];
				Type t = FindType(typeName);
				if (t == null) throw new TypeLoadException("AssetBundle " + this.name + ": no type " + typeName + " for asset " + name);
				asset = (Object)Activator.CreateInstance(t, true);
				if (entry["data"] is JObject data) JsonUtility.FromJsonOverwrite(data.ToString(), asset);
				asset.name = name;
				loaded[name] = asset;
				// like a loaded asset: fields first, then Awake/OnEnable
				if (asset is ScriptableObject)
				{
					Messages.Send(asset, "Awake");
					Messages.Send(asset, "OnEnable");
				}
			}
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public Object[] LoadAllAssets()
		{
			List<Object> all = new List<Object>();
			foreach (string n in order)
			{
				Object o = LoadAsset(n);
				if (o != null) all.Add(o);
			}
			return all.ToArray();
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				foreach (Object o in loaded.Values) DestroyImmediate(o);
			}
			loaded.Clear();
			unloaded = true;
		}

		static Type FindType(string typeName)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(typeName, false);
				if (t != null) return t;
			}
			return null;
		}
	}
}
