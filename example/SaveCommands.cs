// `save NAME VALUE ...`, `cloud [upload|fetch|both] [offline]`, `shop INDEX`, `achievements LEVEL ...`: the save data,
// cloud save, in-app purchase and achievement services, each through the game's manager and the service stand-ins.
using System;
using System.Collections.Generic;
using Ire;
using UnityEngine;

public static class SaveCommands
{
	/// <summary>
	/// Arguments are taken as name/value pairs. The loop needs both i and i + 1 in range, so a
	/// trailing unpaired argument is skipped. For example, "a 1 b" writes only a.
	/// </summary>
	public static void Save(string[] args)
	{
		Host.Setup();
		Console.WriteLine("save folder: " + Application.persistentDataPath);
		List<string> names = new List<string>();
		Dictionary<string, string> pairs = new Dictionary<string, string>();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			int number;
			// A value that parses as an int is stored as an int and anything else as a string. The
			// read-back below repeats the same TryParse on the same text, so each name is always
			// read with the type it was written with. For example, "gold 5 name bob" stores gold
			// as the int 5 and name as the string "bob".
			if (int.TryParse(args[i + 1], out number))
			{
				SaveDataMgr.WriteUserData<int>(args[i], number);
			}
			else
			{
				SaveDataMgr.WriteUserData<string>(args[i], args[i + 1]);
			}
			// A name given twice is added to names twice, but pairs keeps one entry for it,
			// holding the last value.
			names.Add(args[i]);
			pairs[args[i]] = args[i + 1];
		}
		// The same data is written as a list, an array and a dictionary so that each typed loader
		// below has its own tag to read.
		SaveDataMgr.WriteUserData("Names", names);
		SaveDataMgr.WriteUserData("Values", new List<string>(pairs.Values).ToArray());
		SaveDataMgr.WriteUserData("Pairs", pairs);
		Console.WriteLine("SaveUserData -> " + SaveDataMgr.SaveUserData());

		Console.WriteLine("== read back");
		foreach (KeyValuePair<string, string> pair in pairs)
		{
			int number;
			string text;
			if (int.TryParse(pair.Value, out number))
			{
				Console.WriteLine(pair.Key + " (int): " + (SaveDataMgr.LoadUserData<int>(pair.Key, out number) ? number.ToString() : "missing"));
			}
			else
			{
				Console.WriteLine(pair.Key + " (string): " + (SaveDataMgr.LoadUserData<string>(pair.Key, out text) ? text : "missing"));
			}
		}
		List<string> list;
		string[] array;
		Dictionary<string, string> dictionary;
		string missing;
		Console.WriteLine("Names (list): " + (SaveDataMgr.LoadUserListData<string>("Names", out list) ? string.Join(", ", list) : "missing"));
		Console.WriteLine("Values (array): " + (SaveDataMgr.LoadUserArrayData<string>("Values", out array) ? string.Join(", ", array) : "missing"));
		Console.WriteLine("Pairs (dictionary): " + (SaveDataMgr.LoadUserDictionaryData<string, string>("Pairs", out dictionary) ? dictionary.Count + " pairs" : "missing"));
		// NoSuchTag is only ever written when it is passed as an argument name, so this line shows
		// how a load of an absent tag is reported.
		Console.WriteLine("NoSuchTag: " + (SaveDataMgr.LoadUserData<string>("NoSuchTag", out missing) ? missing : "missing"));
		PrintInfo(SaveDataMgr.GetSaveFileInfo(SaveDataMgr.userdataKey));

		Console.WriteLine("== application data");
		// Application data is written, saved and loaded through its own calls, separate from the
		// user data above.
		SaveDataMgr.WriteApplicationData<float>("Volume", 0.8f);
		SaveDataMgr.WriteApplicationData<string[]>("Languages", new[] { "en", "ko" });
		SaveDataMgr.SaveApplicationData();
		float volume;
		string[] languages;
		SaveDataMgr.LoadApplicationData<float>("Volume", out volume);
		SaveDataMgr.LoadApplicationData<string[]>("Languages", out languages);
		Console.WriteLine("Volume " + volume + ", Languages " + string.Join(", ", languages));

		Console.WriteLine("== raw bytes");
		// The raw user bytes are captured before clearing, then restored through
		// OverwriteUserData. The Names check then shows whether the tags survive a round trip
		// through raw bytes.
		byte[] raw = SaveDataMgr.GetUserData();
		SaveDataMgr.ClearUserData();
		Console.WriteLine("after ClearUserData: user data " + (SaveDataMgr.GetUserData() == null ? "gone" : "still there"));
		SaveDataMgr.OverwriteUserData(raw);
		Console.WriteLine("after OverwriteUserData (" + raw.Length + " bytes): Names " + (SaveDataMgr.ExistUserData("Names") ? "present" : "missing"));
		// The final clear means the command always ends with the user data removed.
		SaveDataMgr.ClearUserData();
		Console.WriteLine("after ClearUserData: Names " + (SaveDataMgr.ExistUserData("Names") ? "present" : "missing"));
	}

	static void PrintInfo(SaveFileInfo info)
	{
		// A null info prints "none" instead of the fields. Otherwise, play time prints with one
		// decimal, so 12.34 prints as "12.3".
		if (info == null)
		{
			Console.WriteLine("save file info: none");
			return;
		}
		Console.WriteLine("save file info: device " + info.DeviceName + ", level " + info.Level + ", play time " + info.PlayTime.ToString("F1")
			+ " s, gem " + info.Gem + ", saved " + info.SavedTime.ToString("yyyy-MM-dd HH:mm:ss") + ", " + info.Data.Length + " bytes");
	}

	public static void Cloud(string[] args)
	{
		Host.Setup();
		// The mode is the first argument unless that argument is "offline", and it defaults to
		// "both". "offline" anywhere in the arguments skips Connect. For example, "cloud offline"
		// runs both steps without connecting, and "cloud fetch offline" runs only fetch without
		// connecting.
		string mode = args.Length > 0 && args[0] != "offline" ? args[0] : "both";
		if (Array.IndexOf(args, "offline") < 0)
		{
			GooglePlayConnection.Instance.Connect();
		}
		Console.WriteLine("Google Play: " + GooglePlayConnection.State + ", CanUseCloud " + CloudMgr.CanUseCloud());
		// Creating this object runs GameCore.Awake, which sets GameCore.Instance before any cloud
		// call.
		new GameObject("GameCore").AddComponent<GameCore>();
		if (mode == "upload" || mode == "both")
		{
			SaveDataMgr.WriteUserData<int>("UserGem", 120);
			SaveDataMgr.WriteUserData<long>("UserExp", 650);
			SaveDataMgr.SaveUserData();
			bool answered = false;
			CloudMgr.Upload(ok => { answered = true; Console.WriteLine("upload answered: " + ok); });
			// The engine loop runs with the arguments 2 and one thirtieth of a second before
			// answered is checked. This lets a callback delivered on a later update still count.
			EngineLoop.Run(2, 1f / 30f);
			if (!answered)
			{
				Console.WriteLine("upload: nothing done");
			}
		}
		if (mode == "fetch" || mode == "both")
		{
			bool answered = false;
			// No engine loop runs after Fetch, so only a callback invoked during the Fetch call
			// itself sets answered.
			CloudMgr.Fetch(info => { answered = true; Console.Write("fetched: "); PrintInfo(info); });
			if (!answered)
			{
				Console.WriteLine("fetch: nothing done");
			}
		}
	}

	public static void Shop(string[] args)
	{
		Host.Setup();
		// int.Parse throws on a non-numeric argument. With no argument, the fixed default index is
		// used.
		int index = args.Length > 0 ? int.Parse(args[0]) : 125101;
		InAppPurchaseMgr.Init();
		foreach (KeyValuePair<int, int> product in InAppPurchaseMgr.GetProducts())
		{
			Console.WriteLine("product " + product.Key + ": " + product.Value + " gems for " + InAppPurchaseMgr.GetLocalizedPrice(product.Key));
		}
		// Currency is initialised before the gem count is read, so the before and after figures
		// come from the same state.
		Player.Instance.InitCurrency();
		int gems = Player.Instance.Gem;
		bool answered = false;
		InAppPurchaseMgr.Purchase(index, gem => { answered = true; Console.WriteLine("purchase " + index + " answered: " + gem); });
		// answered is true only if Purchase invoked its callback before returning. The gem counts
		// are printed either way.
		Console.WriteLine((answered ? "" : "purchase " + index + " not answered; ") + "gems " + gems + " -> " + Player.Instance.Gem);
	}

	public static void Achievements(string[] args)
	{
		Host.Setup();
		GooglePlayConnection.Instance.Connect();
		// what the server knows already: one milestone complete, one in progress
		GameCenterManager.SubmitAchievement(100f, "ACHIEVEMENT_ID_1");
		GameCenterManager.SubmitAchievement(50f, "ACHIEVEMENT_ID_2");
		// EXP is set to the Start_Exp of the row found by PlayerMgr.Find(10) before
		// AchievementMgr.Init, so Init sees that level.
		Player.Instance.EXP = SystemDataMgr.Instance.PlayerMgr.Find(10).Start_Exp;
		Console.WriteLine("player level " + Player.Instance.Level);
		AchievementMgr.Init();
		Print("after Init");
		// The default list repeats 30, so a second level-up at the same level is shown as well.
		foreach (string arg in args.Length > 0 ? args : new[] { "5", "20", "30", "30" })
		{
			AchievementMgr.OnLevelUp(int.Parse(arg));
			Print("after OnLevelUp(" + arg + ")");
		}
		AchievementMgr.ShowAchievements();
		AchievementMgr.ResetAchievements();
		Print("after ResetAchievements");
	}

	static void Print(string when)
	{
		// Prints the unlocked IDs and every submitted achievement with its progress, for example
		// "ACHIEVEMENT_ID_2 50%".
		Console.WriteLine(when + ": unlocked [" + string.Join(", ", GooglePlayManager.Instance.UnlockedAchievements) + "], submitted ["
			+ string.Join(", ", GameCenterManager.Achievements.ConvertAll(a => a.Id + " " + a.Progress + "%")) + "]");
	}
}
