// Stand-in for GooglePlaySavedGamesManager (Stan's Assets): snapshots kept in memory by name; each call answers at once through its event, failing when not connected.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public class GP_SnapshotMeta
{
	public string Title;
	public string Description;
	public string CoverImageUrl;
	public long LastModifiedTimestamp;
	public long TotalPlayedTime;
}

public class GP_Snapshot
{
	public GP_SnapshotMeta meta;
	public byte[] bytes;
}

public class GooglePlaySavedGamesManager : Singleton<GooglePlaySavedGamesManager>
{
	public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;

	/// <summary>
	/// The snapshots live only in this list, so they are gone once this instance is, unlike Google
	/// Play Saved Games, which keeps them with the player's account across sessions and devices.
	/// </summary>
	List<GP_Snapshot> snapshots = new List<GP_Snapshot>();
	List<GP_SnapshotMeta> availableGameSaves = new List<GP_SnapshotMeta>();

	public List<GP_SnapshotMeta> AvailableGameSaves
	{
		get { return availableGameSaves; }
	}

	public void LoadAvailableSavedGames()
	{
		if (GooglePlayConnection.Connected)
		{
			availableGameSaves = snapshots.ConvertAll(s => s.meta);
			Raise(ActionAvailableGameSavesLoaded, new GooglePlayResult(true, availableGameSaves.Count + " saved games"));
		}
		else
		{
			Raise(ActionAvailableGameSavesLoaded, new GooglePlayResult(false, "not connected"));
		}
	}

	public void LoadSpanshotByName(string name)
	{
		GP_Snapshot snapshot = GooglePlayConnection.Connected ? snapshots.Find(s => s.meta.Title == name) : null;
		if (snapshot != null)
		{
			GP_Snapshot copy = new GP_Snapshot { meta = snapshot.meta, bytes = (byte[])snapshot.bytes.Clone() };
			Raise(ActionGameSaveLoaded, new GP_SpanshotLoadResult(true, "snapshot " + name + " loaded", copy));
		}
		else
		{
			Raise(ActionGameSaveLoaded, new GP_SpanshotLoadResult(false, GooglePlayConnection.Connected ? "no snapshot " + name : "not connected", null));
		}
	}

	// A snapshot of the same name is replaced. The cover image itself is not kept.
	public void CreateNewSnapshot(string name, string description, Texture2D coverImage, byte[] data, long playedTime)
	{
		if (!GooglePlayConnection.Connected)
		{
			Raise(ActionGameSaveResult, new GP_SpanshotLoadResult(false, "not connected", null));
			return;
		}
		GP_SnapshotMeta meta = new GP_SnapshotMeta
		{
			Title = name,
			Description = description,
			CoverImageUrl = (coverImage != null) ? "memory://cover/" + name : string.Empty,
			LastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
			TotalPlayedTime = playedTime
		};
		GP_Snapshot snapshot = new GP_Snapshot { meta = meta, bytes = (byte[])data.Clone() };
		snapshots.RemoveAll(s => s.meta.Title == name);
		snapshots.Add(snapshot);
		Raise(ActionGameSaveResult, new GP_SpanshotLoadResult(true, "snapshot " + name + " saved, " + data.Length + " bytes", snapshot));
	}

	static void Raise<T>(Action<T> handlers, T result)
	{
		if (handlers != null)
			handlers(result);
	}
}
