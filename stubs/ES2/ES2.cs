// Stand-in for ES2 (Easy Save 2): save files under Application.persistentDataPath (a relative name goes there); a file is a JSON object tag -> {type, value}, and raw bytes are the file's bytes.
using System.IO;
using UnityEngine;

public class ES2
{
	internal static string PathOf(string identifier)
	{
		return Path.IsPathRooted(identifier) ? identifier : Path.Combine(Application.persistentDataPath, identifier);
	}

	public static bool Exists(string identifier)
	{
		return File.Exists(PathOf(identifier));
	}

	public static void Delete(string identifier)
	{
		string path = PathOf(identifier);
		if (File.Exists(path))
			File.Delete(path);
	}

	public static byte[] LoadRaw(string identifier)
	{
		return File.ReadAllBytes(PathOf(identifier));
	}

	public static byte[] LoadRaw(string identifier, ES2Settings settings)
	{
		return LoadRaw(identifier);
	}

	public static void SaveRaw(byte[] bytes, string identifier)
	{
		string path = PathOf(identifier);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, bytes);
	}
}
