/*
 * Tests for saving, loading and re-reading game data, cloud upload and fetch, the in-app store and
 * achievements, all through static managers and singletons. Each test first calls Fresh, which
 * resets the shared world and points the save folder at a new temporary directory. Values are
 * first written to memory and reach disk only when a save call runs. The cloud, store and
 * achievement tests check which callbacks fire, in what order, and what they receive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ire;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// xUnit runs tests in the same collection one at a time, which matters because every test here
/// changes the same static state.
/// </summary>
[Collection("World")]
public class SaveTests
{
	// A clean world, the game data loaded and an empty save folder of the test's own.
	static void Fresh()
	{
		EngineLoop.Reset();
		Host.Setup();
		// The "N" format gives 32 hex digits with no hyphens, so each call gets a new folder and
		// no earlier save file is seen.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ire-save-tests-" + Guid.NewGuid().ToString("N"));
		SaveDataMgr.Clear();
		GameCenterManager.Achievements.Clear();
	}

	[Fact]
	public void D5_user_and_application_data_are_written_saved_and_read_back()
	{
		Fresh();
		SaveDataMgr.WriteUserData<int>("UserGem", 42);
		SaveDataMgr.WriteUserData<long>("UserExp", 650);
		SaveDataMgr.WriteUserData("Names", new List<string> { "a", "b" });
		SaveDataMgr.WriteUserData("Values", new[] { 3, 4 });
		SaveDataMgr.WriteUserData("Pairs", new Dictionary<string, int> { { "x", 1 } });
		// The writes above only stage values, and this call puts them on disk; the loads below
		// then read back each kind: scalar, list, array and dictionary.
		Assert.True(SaveDataMgr.SaveUserData());

		int gem;
		List<string> names;
		int[] values;
		Dictionary<string, int> pairs;
		Assert.True(SaveDataMgr.LoadUserData<int>("UserGem", out gem) && gem == 42);
		Assert.True(SaveDataMgr.LoadUserListData<string>("Names", out names) && names[1] == "b");
		Assert.True(SaveDataMgr.LoadUserArrayData<int>("Values", out values) && values[1] == 4);
		Assert.True(SaveDataMgr.LoadUserDictionaryData<string, int>("Pairs", out pairs) && pairs["x"] == 1);
		SaveFileInfo info = SaveDataMgr.GetSaveFileInfo(SaveDataMgr.userdataKey);
		Assert.Equal(SystemInfo.deviceName, info.DeviceName);
		// The header is built from the saved tags, so the experience of 650 written above is
		// expected to read back as level 4.
		Assert.Equal(4, info.Level);
		Assert.Equal(42, info.Gem);
		Assert.True((DateTime.Now - info.SavedTime).TotalMinutes < 1);

		SaveDataMgr.WriteApplicationData<float>("Volume", 0.5f);
		Assert.True(SaveDataMgr.SaveApplicationData());
		float volume;
		Assert.True(SaveDataMgr.LoadApplicationData<float>("Volume", out volume) && volume == 0.5f);

		byte[] raw = SaveDataMgr.GetUserData();
		// After clearing, GetUserData returns null, and the raw bytes taken before clearing
		// restore every tag when written back.
		SaveDataMgr.ClearUserData();
		Assert.Null(SaveDataMgr.GetUserData());
		SaveDataMgr.OverwriteUserData(raw);
		Assert.True(SaveDataMgr.LoadUserData<int>("UserGem", out gem) && gem == 42);
	}

	[Fact]
	public void D6_the_save_is_uploaded_as_a_snapshot_and_fetched_back_only_when_connected()
	{
		Fresh();
		new GameObject("GameCore").AddComponent<GameCore>();
		SaveDataMgr.WriteUserData<int>("UserGem", 7);
		SaveDataMgr.SaveUserData();
		bool uploaded = false;
		SaveFileInfo fetched = null;
		CloudMgr.Upload(ok => uploaded = true);
		CloudMgr.Fetch(i => fetched = i);
		// Without a connection, neither callback fires even after the loop has run.
		EngineLoop.Run(2, 0.1f);
		Assert.False(uploaded);
		Assert.Null(fetched);

		GooglePlayConnection.Instance.Connect();
		// nothing uploaded yet: the receiver gets null, and the fetch leaves no handler behind
		int calls = 0;
		CloudMgr.Fetch(i => calls++);
		// The fetch answers at once, before any loop step runs.
		Assert.Equal(1, calls);
		CloudMgr.Upload(ok => uploaded = ok);
		EngineLoop.Run(2, 0.1f);
		Assert.True(uploaded);
		CloudMgr.Fetch(i => { fetched = i; calls++; });
		// The count goes up by one, not two, so the handler from the previous fetch was not called
		// again.
		Assert.Equal(2, calls);
		Assert.Equal(7, fetched.Gem);
		Assert.Equal(SaveDataMgr.GetUserData(), fetched.Data);
	}

	[Fact]
	public void D7_the_store_offers_the_catalogue_and_an_unpaid_purchase_fails_without_gems()
	{
		Fresh();
		InAppPurchaseMgr.Init();
		Assert.Equal(500, InAppPurchaseMgr.GetProducts()[125102]);
		Assert.Equal("$0.99", InAppPurchaseMgr.GetLocalizedPrice(125101));
		Player.Instance.InitCurrency();
		int gems = Player.Instance.Gem;
		int answer = 0;
		InAppPurchaseMgr.Purchase(125103, g => answer = g);
		// An unpaid purchase answers -1 and leaves the gem count unchanged.
		Assert.Equal(-1, answer);
		Assert.Equal(gems, Player.Instance.Gem);
	}

	[Fact]
	public void D8_a_level_up_unlocks_a_milestone_and_loaded_ones_are_reconciled()
	{
		Fresh();
		GooglePlayConnection.Instance.Connect();
		GameCenterManager.SubmitAchievement(100f, "ACHIEVEMENT_ID_1");
		GameCenterManager.SubmitAchievement(50f, "ACHIEVEMENT_ID_2");
		// The experience is set to the start of level 10 before Init, and Init raises
		// ACHIEVEMENT_ID_2 from 50 to 100 progress.
		Player.Instance.EXP = SystemDataMgr.Instance.PlayerMgr.Find(10).Start_Exp;
		AchievementMgr.Init();
		Assert.Equal(100f, GameCenterManager.Achievements.Find(a => a.Id == "ACHIEVEMENT_ID_2").Progress);
		AchievementMgr.OnLevelUp(20);
		// Milestones 1 and 2 are already complete, so reaching level 20 unlocks only
		// ACHIEVEMENT_ID_3.
		Assert.Equal(new[] { "ACHIEVEMENT_ID_3" }, GooglePlayManager.Instance.UnlockedAchievements.ToArray());
		AchievementMgr.ResetAchievements();
		Assert.Empty(GooglePlayManager.Instance.UnlockedAchievements);
	}

	[Fact]
	public void OnLevelUp_unlocks_one_milestone_per_call()
	{
		Fresh();
		GooglePlayConnection.Instance.Connect();
		Player.Instance.EXP = 0;
		AchievementMgr.Init();
		AchievementMgr.OnLevelUp(4);
		// Level 4 reaches no milestone.
		Assert.Empty(GooglePlayManager.Instance.UnlockedAchievements);
		AchievementMgr.OnLevelUp(30);
		AchievementMgr.OnLevelUp(30);
		// Both calls pass level 30, yet each one unlocks only the next milestone.
		Assert.Equal(new[] { "ACHIEVEMENT_ID_1", "ACHIEVEMENT_ID_2" }, GooglePlayManager.Instance.UnlockedAchievements.ToArray());
	}

	[Fact]
	public void A_missing_file_or_tag_reads_back_false_and_the_default()
	{
		Fresh();
		int number;
		string[] array;
		Assert.False(SaveDataMgr.LoadUserData<int>("UserGem", out number));
		Assert.False(SaveDataMgr.LoadUserArrayData<string>("Values", out array));
		// When the file is missing, the load returns false and the out value is left at its
		// default, which is null for an array.
		Assert.Null(array);
		SaveDataMgr.WriteUserData<int>("UserGem", 5);
		SaveDataMgr.SaveUserData();
		string text;
		Assert.False(SaveDataMgr.LoadUserData<string>("NoSuchTag", out text));
		Assert.Null(text);
	}

	[Fact]
	public void A_string_array_goes_through_the_array_path()
	{
		Fresh();
		SaveDataMgr.WriteApplicationData<string[]>("Languages", new[] { "en", "ko" });
		SaveDataMgr.SaveApplicationData();
		// The type is recorded as "String[]", which shows a string array is stored on the array
		// path and not as a single value.
		Assert.Contains("\"String[]\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "ApplicationData")));
		string[] languages;
		Assert.True(SaveDataMgr.LoadApplicationData<string[]>("Languages", out languages));
		Assert.Equal(new[] { "en", "ko" }, languages);
	}

	[Fact]
	public void DeleteUserData_takes_effect_only_at_SaveUserData()
	{
		Fresh();
		SaveDataMgr.WriteUserData<int>("UserGem", 5);
		SaveDataMgr.SaveUserData();
		SaveDataMgr.DeleteUserData("UserGem");
		// The delete stays pending until the next save.
		Assert.True(SaveDataMgr.ExistUserData("UserGem"));
		SaveDataMgr.SaveUserData();
		Assert.False(SaveDataMgr.ExistUserData("UserGem"));
	}

	[Fact]
	public void GetSaveFileInfo_leaves_absent_tags_at_their_defaults()
	{
		Fresh();
		// The saved format maps each tag to an object with "type" and "value".
		byte[] onlyGem = System.Text.Encoding.UTF8.GetBytes("{\"UserGem\":{\"type\":\"Int32\",\"value\":9}}");
		SaveFileInfo info = SaveDataMgr.GetSaveFileInfo(onlyGem);
		Assert.Equal(9, info.Gem);
		Assert.True(info.DeviceName == null && info.Level == 0 && info.PlayTime == 0f && info.SavedTime == default(DateTime));
		// A file name that does not exist gives null rather than an empty info.
		Assert.Null(SaveDataMgr.GetSaveFileInfo("NoSuchFile"));
	}

	[Fact]
	public void A_purchase_while_one_is_in_progress_is_refused()
	{
		Fresh();
		InAppPurchaseMgr.Init();
		List<int> answers = new List<int>();
		InAppPurchaseMgr.Purchase(125101, g =>
		{
			answers.Add(g);
			InAppPurchaseMgr.Purchase(125102, answers.Add);
		});
		// Only one answer arrives, from the first purchase, so the purchase started inside its
		// callback never answers.
		Assert.Equal(new[] { -1 }, answers.ToArray());
	}

	[Fact]
	public void SuccessPurchase_adds_gems_only_from_a_paid_answer()
	{
		Fresh();
		InAppPurchaseMgr.Init();
		Player.Instance.InitCurrency();
		int gems = Player.Instance.Gem;
		// A null callback is accepted.
		InAppPurchaseMgr.Purchase(125102, null);
		Assert.Equal(gems, Player.Instance.Gem);
		StandInStore.PayNextPurchase = true;
		InAppPurchaseMgr.Purchase(125102, null);
		// The paid purchase adds the product's 500 gems, and the new total is also saved under
		// UserGem.
		Assert.Equal(gems + 500, Player.Instance.Gem);
		int saved;
		Assert.True(SaveDataMgr.LoadUserData<int>("UserGem", out saved) && saved == gems + 500);
	}
}
