/*
 * Moves the game's save data to and from Google Play saved-game snapshots, only while the Google
 * Play connection is in the connected state. Fetch lists the available saves.
 * ActionAvailableGameSavesLoaded then loads the first one by title, and ActionGameSaveLoaded
 * parses its bytes into a SaveFileInfo for the receiver. The failure paths hand the receiver null.
 * Upload starts a coroutine that captures a screenshot at the end of the frame and creates a
 * snapshot, and HandleActionGameSaved reports success as a bool. Receivers live in static fields,
 * so a second call made before the first completes replaces the earlier receiver.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

namespace Ire {

	/// <summary>
	/// all the functions should be called by main thread.
	/// </summary>
	public class CloudMgr {
		/// <summary>
		/// Holds the Upload receiver until HandleActionGameSaved reports, then is set to null.
		/// </summary>
		private static Action<bool> onEndUpload;

		/// <summary>
		/// Holds the Fetch receiver across the two asynchronous steps of a fetch.
		/// </summary>
		private static Action<SaveFileInfo> onFetched = null;
		public static void Fetch(Action<SaveFileInfo> receiver) {
			// When not connected, the method returns without calling the receiver.
			if (!CanUseCloud())
				return;

			GameCore.LogDebug("start to fetch games!");
			// The receiver is overwritten, and each handler is subscribed once however often this is
			// called. Each handler removes itself when it fires.
			onFetched = receiver;
			//subscribe to success and fail event
			GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;
			GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ActionAvailableGameSavesLoaded;
			GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
			GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
			//call usefull method
			SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.LoadAvailableSavedGames();
		}

		private static void ActionAvailableGameSavesLoaded(GooglePlayResult res) {
			// Removes itself first so one list result is handled once per Fetch.
			GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;
			if (res.IsSucceeded) {
				GameCore.LogDebug("Success, Available Game Saves Load succeed");
				foreach (var meta in SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves) {
					GameCore.LogDebug("Meta.Title: " + meta.Title);
					GameCore.LogDebug("Meta.Description: " + meta.Description);
					GameCore.LogDebug("Meta.CoverImageUrl): " + meta.CoverImageUrl);
					GameCore.LogDebug("Meta.LastModifiedTimestamp: " + meta.LastModifiedTimestamp);
					GameCore.LogDebug("Meta.TotalPlayedTime" + meta.TotalPlayedTime);
				}

				// Only the first listed save is loaded; its result arrives in
				// ActionGameSaveLoaded.
				if (SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves.Count > 0) {
					GP_SnapshotMeta meta = SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves[0];
					SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.LoadSpanshotByName(meta.Title);
				} else {
					// There is no snapshot load to wait for, so the load handler is removed here
					// before reporting null.
					GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
					onFetched(null);
					onFetched = null;
				}
			} else {
				GameCore.LogDebug("Fail, Available Game Saves Load failed");
				GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
				onFetched(null);
				onFetched = null;
			}
		}

		private static void OnSpanshotLoadDialogComplete(AndroidDialogResult res) {
			GameCore.LogDebug("OnSpanshotLoadDialogComplete : " + res.ToString());

			if (res == AndroidDialogResult.YES) {
				GP_SnapshotMeta meta = SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves[0];
				SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.LoadSpanshotByName(meta.Title);
			}
		}

		private static void ActionGameSaveLoaded(GP_SpanshotLoadResult result) {
			GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;

			GameCore.LogDebug("ActionGameSaveLoaded: " + result.Message);
			if (result.IsSucceeded) {
				GameCore.LogDebug("Snapshot.Title: " + result.Snapshot.meta.Title);
				GameCore.LogDebug("Snapshot.Description: " + result.Snapshot.meta.Description);
				GameCore.LogDebug("Snapshot.CoverImageUrl): " + result.Snapshot.meta.CoverImageUrl);
				GameCore.LogDebug("Snapshot.LastModifiedTimestamp: " + result.Snapshot.meta.LastModifiedTimestamp);
				
				// The receiver gets whatever SaveDataMgr.GetSaveFileInfo builds from the raw
				// snapshot bytes.
				SaveFileInfo saveFileInfo = SaveDataMgr.GetSaveFileInfo(result.Snapshot.bytes); 
				onFetched(saveFileInfo);
			} else {
				onFetched(null);
				onFetched = null;
			}

			// The status text is updated on both the success and the failure path.
			SA_StatusBar.text = "Games Loaded: " + result.Message;
		}

		public static void Upload(Action<bool> receiver) {
			if (!CanUseCloud())
				return;

			byte[] data = SaveDataMgr.GetUserData();
			// When GetUserData returns null, only an error is logged and the receiver is not
			// stored or called.
			if (data != null) {
				GameCore.LogDebug("start to save game");
				GameCore.LogDebug( "Save Data Bytes : " + data.Length );
				onEndUpload = receiver;

				// The coroutine needs GameCore.Instance as its host; without it no snapshot is
				// created and the stored receiver is never called.
				if (GameCore.Instance != null) {
					GameCore.Instance.StartCoroutine(MakeScreenshotAndSaveGameData(data));
				}
			} else {
				GameCore.LogError("fail to get user data");
			}
		}

		private static IEnumerator MakeScreenshotAndSaveGameData(byte[] data) {
			// ReadPixels must run after rendering finishes, otherwise it can capture an incomplete
			// frame.
			yield return new WaitForEndOfFrame();
			
			int width = Screen.width;
			int height = Screen.height;
			// The texture is full-screen RGB24 without mipmaps, which matches the area read by
			// ReadPixels.
			Texture2D Screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
			Screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			Screenshot.Apply();
			
			string file_name = "UserData";

			// Subscribed once, before CreateNewSnapshot, so a result raised during that call is still
			// handled.
			GooglePlaySavedGamesManager.ActionGameSaveResult -= HandleActionGameSaved;
			GooglePlaySavedGamesManager.ActionGameSaveResult += HandleActionGameSaved;
			// This stays 0 when the data cannot be parsed. Otherwise it is the save's SavedTime as
			// a Windows file time, counted in 100-nanosecond ticks since 1601 UTC.
			long _playTime = 0;
			SaveFileInfo _info = SaveDataMgr.GetSaveFileInfo( data );
			if( _info != null )
			{
				_playTime = _info.SavedTime.ToFileTime();
			}
			GameCore.LogDebug( "Play Time : " + _playTime.ToString() );
			SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>.Instance.CreateNewSnapshot(file_name, "Save GameData.", Screenshot, data, _playTime );
			// This logs as soon as the request is made; the real outcome comes later through
			// HandleActionGameSaved.
			GameCore.LogDebug( "==== Success Upload Save File" );

			// The screenshot is destroyed once CreateNewSnapshot returns, freeing the texture at
			// once.
			GameObject.DestroyImmediate( Screenshot );
		}

		
		/// <summary>
		/// Unsubscribes itself, reports the result to the stored receiver, then clears it so the
		/// next Upload starts fresh.
		/// </summary>
		private static void HandleActionGameSaved(GP_SpanshotLoadResult res)
		{
			GooglePlaySavedGamesManager.ActionGameSaveResult -= HandleActionGameSaved;
			
			if(res.IsSucceeded) {
				onEndUpload(true);
				GameCore.LogDebug("success to save game with name " + res.Snapshot.meta.Title);
			} else {
				onEndUpload(false);
				GameCore.LogError( "failed to save game : " + res.Message);
			}

			onEndUpload = null;
		}

		public static bool CanUseCloud() {
			// Any state other than STATE_CONNECTED, including connecting, blocks both Fetch and
			// Upload.
			if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED) {
				return false;
			}

			return true;
		}
		
	}
} // end namespace
