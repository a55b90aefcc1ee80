// Stand-in for the Unity engine: JsonUtility reading on Newtonsoft.Json with Unity's rules - public and [SerializeField] fields only (no properties),
// arrays/List<T>, nested [Serializable] types, enums as numbers or names, UnityEngine.Object references left out.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		sealed class UnityFieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type type)
			{
				List<MemberInfo> list = new List<MemberInfo>();
				HashSet<string> names = new HashSet<string>();
				// engine base classes (Object, MonoBehaviour...) add nothing
				for (Type t = type; t != null && t != typeof(object) && !(t.Namespace == "UnityEngine" && typeof(Object).IsAssignableFrom(t)); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
						if (!Serializable(f.FieldType) || !names.Add(f.Name)) continue;
						list.Add(f);
					}
				}
				return list;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				return p;
			}

			static bool Serializable(Type t)
			{
				// Arrays and lists whose elements are themselves arrays or lists pass this check,
				// unlike Unity's serializer, which skips such nested collections.
				if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
				if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
				if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Namespace == "UnityEngine") return true;
				return !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);
			}
		}

		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityFieldResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
		};

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

		/// <summary>
		/// A type derived from UnityEngine.Object is not refused here and is handed to
		/// Newtonsoft.Json, unlike Unity, which throws an ArgumentException for such types and
		/// expects FromJsonOverwrite instead.
		/// </summary>
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			try { return JsonConvert.DeserializeObject(json, type, settings); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json)) return;
			try { JsonConvert.PopulateObject(json, objectToOverwrite, settings); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
		}
	}
}
