/*
 * Stores game saves through Easy Save 2 in two files, one for application data and one for user
 * progress, each read and written by tag. Readers and writers are created on first use and kept in
 * static fields. Writes build up in a writer until SaveApplicationData or SaveUserData commits
 * them; both the reader and writer for that file are then disposed, so the next access reopens the
 * file. The user file can also be exported or replaced as raw bytes, and GetSaveFileInfo reads a
 * summary from such bytes through its own reader.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	/// <summary>
	/// Summary of one user save for display. Fields whose tags are missing keep their default
	/// values, and Data holds a copy of the raw bytes the summary was read from.
	/// </summary>
	public class SaveFileInfo
	{
		public string DeviceName;
		public int Level;
		public float PlayTime;
		public int Gem;
		public System.DateTime SavedTime;
		public byte[] Data;
	}

	public class SaveDataMgr 
	{
		private const string applicationKey = "ApplicationData";
		public  const string userdataKey = "UserData";

		/// <summary>
		/// Opened lazily by the load and exist methods and kept until the matching Dispose method
		/// clears it.
		/// </summary>
		private static ES2Reader applicationReader = null;
		private static ES2Reader userReader = null;
		
		/// <summary>
		/// Created by the first write or delete and held until a save, clear or overwrite; writes
		/// made before then are not yet in the file.
		/// </summary>
		private static ES2Writer applicationWriter = null;
		private static ES2Writer userWriter = null;

		private static ES2Settings settings = null;

		private static bool encrypt = false;

		#region GetES2Settings
		/// <summary>
		/// Builds the settings once and reuses them for later readers, writers and raw loads; the
		/// encryption options are set only when encrypt is true at first use.
		/// </summary>
		private static ES2Settings GetES2Settings()
		{
			if (settings == null)
			{
				settings = new ES2Settings();

				if (encrypt)
				{
					settings.encrypt = true;
					settings.encryptionType = ES2Settings.EncryptionType.AES128;
					settings.encryptionPassword = "ENCRYPTION_PASSWORD";
				}
			}

			return settings;
		}
		#endregion  // GetES2Settings

		#region ApplicationData
		/// <summary>
		/// Returns false with data left at its default both when the file does not exist and when
		/// the tag is absent. The reader is created only once the file exists, so a missing file is
		/// checked again on every call.
		/// </summary>
		public static bool LoadApplicationData<T>(string identifier, out T data)
		{
			data = default(T);

			if (applicationReader == null)
			{
				if (ES2.Exists(applicationKey))
				{
					applicationReader = ES2Reader.Create(applicationKey, GetES2Settings());
				}
				else
				{
					return false;
				}
			}
			
			if (applicationReader.TagExists(identifier))
			{
				data = applicationReader.Read<T>(identifier);
				return true;
			}

			return false;
		}
		#endregion  // ApplicationData

		#region UserData
		/// <summary>
		/// Follows the same lazy reader and return rules as LoadApplicationData, but against the
		/// user file. The array, list and dictionary variants below differ only in the read call
		/// and leave data null when they return false.
		/// </summary>
		public static bool LoadUserData<T>(string identifier, out T data)
		{
			data = default(T);
			
			if (userReader == null)
			{
				if (ES2.Exists(userdataKey))
				{
					userReader = ES2Reader.Create(userdataKey, GetES2Settings());
				}
				else
				{
					return false;
				}
			}
			
			if (userReader.TagExists(identifier))
			{
				data = userReader.Read<T>(identifier);
				return true;
			}
			
			return false;
		}

		public static bool LoadUserArrayData<T>(string identifier, out T[] data)
		{
			data = null;

			if (userReader == null)
			{
				if (ES2.Exists(userdataKey))
				{
					userReader = ES2Reader.Create(userdataKey, GetES2Settings());
				}
				else
				{
					return false;
				}
			}

			if (userReader.TagExists(identifier))
			{
				data = userReader.ReadArray<T>(identifier);
				return true;
			}

			return false;
		}

		public static bool LoadUserListData<T>(string identifier, out List<T> data)
		{
			data = null;
			
			if (userReader == null)
			{
				if (ES2.Exists(userdataKey))
				{
					userReader = ES2Reader.Create(userdataKey, GetES2Settings());
				}
				else
				{
					return false;
				}
			}
			
			if (userReader.TagExists(identifier))
			{
				data = userReader.ReadList<T>(identifier);
				return true;
			}
			
			return false;
		}

		public static bool LoadUserDictionaryData<TKey, TValue>(string identifier, out Dictionary<TKey, TValue> data)
		{
			data = null;

			if (userReader == null)
			{
				if (ES2.Exists(userdataKey))
				{
					userReader = ES2Reader.Create(userdataKey, GetES2Settings());
				}
				else
				{
					return false;
				}
			}
			
			if (userReader.TagExists(identifier))
			{
				data = userReader.ReadDictionary<TKey, TValue>(identifier);
				return true;
			}
			
			return false;
		}
		#endregion  // UserData
		
		#region Utility

		/// <summary>
		/// Opens the user reader on demand just as the load methods do, so calling it also prepares
		/// later reads; returns false when the file is missing.
		/// </summary>
		public static bool ExistUserData(string identifier)
		{
			if (userReader == null)
			{
				if (ES2.Exists(userdataKey))
				{
					userReader = ES2Reader.Create(userdataKey, GetES2Settings());
				}
				else
				{
					return false;
				}
			}

			return userReader.TagExists(identifier);
		}

		public static bool ExistApplicationData(string identifier)
		{
			if (applicationReader == null)
			{
				if (ES2.Exists(applicationKey))
				{
					applicationReader = ES2Reader.Create(applicationKey, GetES2Settings());
				}
				else
				{
					return false;
				}
			}

			return applicationReader.TagExists(identifier);
		}

		#endregion  // Utility

		#region Write
		/// <summary>
		/// Writes into the pending application writer; nothing reaches disk until
		/// SaveApplicationData. A string[] passed as T is cast so that the array overload of Write
		/// is chosen instead of the generic one.
		/// </summary>
		public static bool WriteApplicationData<T>(string identifier, T data)
		{
			if (applicationWriter == null)
			{
				applicationWriter = ES2Writer.Create(applicationKey, GetES2Settings());
			}

			if (applicationWriter != null)
			{
				if (data.GetType() == typeof(string[]))
				{
					applicationWriter.Write(data as string[], identifier);
				}
				else
				{
					applicationWriter.Write(data, identifier);
				}

				return true;
			}
			
			return false;
		}

		public static bool WriteApplicationData<T>(string identifier, T[] data)
		{
			if (applicationWriter == null)
			{
				applicationWriter = ES2Writer.Create(applicationKey, GetES2Settings());
			}
			
			if (applicationWriter != null)
			{
				applicationWriter.Write(data, identifier);
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Records the removal of a tag in the user writer; like the writes, it takes effect only
		/// on SaveUserData.
		/// </summary>
		public static bool DeleteUserData(string identifier)
		{
			if (userWriter == null)
			{
				userWriter = ES2Writer.Create(userdataKey, GetES2Settings());
			}

			if (userWriter != null)
			{
				userWriter.Delete(identifier);
				return true;
			}
			
			return false;
		}
		
		public static bool WriteUserData<T>(string identifier, T data)
		{
			if (userWriter == null)
			{
				userWriter = ES2Writer.Create(userdataKey, GetES2Settings());
			}

			if (userWriter != null)
			{
				userWriter.Write(data, identifier);
				return true;
			}

			return false;
		}

		public static bool WriteUserData<T>(string identifier, T[] data)
		{
			if (userWriter == null)
			{
				userWriter = ES2Writer.Create(userdataKey, GetES2Settings());
			}
			
			if (userWriter != null)
			{
				userWriter.Write(data, identifier);
				return true;
			}
			
			return false;
		}

		public static bool WriteUserData<T>(string identifier, List<T> data)
		{
			if (userWriter == null)
			{
				userWriter = ES2Writer.Create(userdataKey, GetES2Settings());
			}

			if (userWriter != null)
			{
				userWriter.Write(data, identifier);
				return true;
			}

			return false;
		}

		public static bool WriteUserData<TKey, TValue>(string identifier, Dictionary<TKey, TValue> data)
		{
			if (userWriter == null)
			{
				userWriter = ES2Writer.Create(userdataKey, GetES2Settings());
			}

			if (userWriter != null)
			{
				userWriter.Write(data, identifier);
				return true;
			}
			
			return false;
		}

		// when changed data, save
		public static bool SaveApplicationData()
		{
			// A null writer means nothing was written since the last save or dispose, so there is
			// nothing to commit.
			if (applicationWriter == null)
			{
				GameCore.LogWarning("No data has been changed");

				return false;
			}
			
			// Commits all pending writes, then disposes the writer and reader so that later reads
			// open the saved file.
			applicationWriter.Save();
			
			DisposeApplicationData();
			return true;
		}

		public static bool SaveUserData()
		{
			// Returns false when nothing was written since the last save; the bookkeeping tags
			// below are added only when there are changes to commit.
			if (userWriter == null)
			{
				GameCore.LogWarning("No data has been changed");

				return false;
			}

			// The stored play time is the player's accumulated time plus the seconds since
			// startup, for example 120 + 30 gives 150. The save time is stored as a Windows file
			// time, which GetSaveFileInfo converts back.
			WriteUserData<float>("UserPlayTime", Player.Instance.PlayTime + Time.realtimeSinceStartup);
			WriteUserData<long>("UserSaveTime", System.DateTime.Now.ToFileTime());
			WriteUserData<string>("UserDeviceName", SystemInfo.deviceName);

			userWriter.Save();
			
			DisposeUserData();
			return true;
		}
		#endregion
		#region Clear
		/// <summary>
		/// Deletes both files if they exist and drops the cached readers and writers, together with
		/// any unsaved writes.
		/// </summary>
		public static void Clear()
		{
			// all data remove
			if (ES2.Exists(applicationKey))
			{
				ES2.Delete(applicationKey);
			}

			if (ES2.Exists(userdataKey))
			{
				ES2.Delete(userdataKey);
			}

			DisposeApplicationData();
			DisposeUserData();
		}

		/// <summary>
		/// Does the same as Clear for the user file only; application data is kept.
		/// </summary>
		public static void ClearUserData()
		{
			// ingame data remove
			if (ES2.Exists(userdataKey))
			{
				ES2.Delete(userdataKey);
			}

			DisposeUserData();
		}
		#endregion
		#region Dispose
		/// <summary>
		/// Disposing both objects and setting the fields to null makes the next load or write
		/// create fresh objects against the current file.
		/// </summary>
		static void DisposeApplicationData()
		{
			if (applicationWriter != null)
			{
				applicationWriter.Dispose();
				applicationWriter = null;
			}
			
			if (applicationReader != null)
			{
				applicationReader.Dispose();
				applicationReader = null;
			}
		}

		static void DisposeUserData()
		{
			if (userWriter != null)
			{
				userWriter.Dispose();
				userWriter = null;
			}
			
			if (userReader != null)
			{
				userReader.Dispose();
				userReader = null;
			}
		}
		#endregion

		#region return raw data, save raw data
		/// <summary>
		/// Returns the raw contents of the user file read with the shared settings, or null when
		/// there is no file.
		/// </summary>
		public static byte[] GetUserData()
		{
			if (ES2.Exists(userdataKey))
			{
				return ES2.LoadRaw(userdataKey, GetES2Settings());
			}

			return null;
		}

		public static void OverwriteUserData(byte[] data)
		{
			// Cached objects are released before the file is deleted so that none of them refer to
			// the replaced contents.
			DisposeUserData();

			ES2.Delete(userdataKey);
			ES2.SaveRaw(data, userdataKey);
		}

		/// <summary>
		/// Opens a separate reader over the given bytes and fills only the tags it finds. Level is
		/// looked up from the experience total in the player table of SystemDataMgr, so that table
		/// must be initialized first. The reader is disposed here; if it cannot be created, the
		/// result is null.
		/// </summary>
		public static SaveFileInfo GetSaveFileInfo(byte[] data)
		{
			SaveFileInfo info = null;
			ES2Reader reader = ES2Reader.Create(data, GetES2Settings());

			if (reader != null)
			{
				info = new SaveFileInfo();

				if (reader.TagExists("UserDeviceName"))
				{
					info.DeviceName = reader.Read<string>("UserDeviceName");
				}

				if (reader.TagExists("UserExp"))
				{
					long exp = reader.Read<long> ("UserExp");
					SDataPlayer sDataPlayer = SystemDataMgr.Instance.PlayerMgr.FindByExp(exp);
					info.Level = sDataPlayer.Level;
				}

				if (reader.TagExists("UserPlayTime"))
				{
					info.PlayTime = reader.Read<float>("UserPlayTime");
				}

				if (reader.TagExists("UserGem"))
				{
					info.Gem = reader.Read<int>("UserGem");
				}

				if (reader.TagExists("UserSaveTime"))
				{
					long fileTime = reader.Read<long>("UserSaveTime");
					info.SavedTime = System.DateTime.FromFileTime(fileTime);
				}

				// A copy is kept so that later changes to the caller's array do not alter the
				// stored bytes.
				info.Data = new byte[data.Length];
				System.Array.Copy(data, info.Data, data.Length);

				reader.Dispose();
			}

			return info;
		}

		/// <summary>
		/// Returns null when no save exists under that name; otherwise the file's raw bytes are
		/// summarized by the overload above.
		/// </summary>
		public static SaveFileInfo GetSaveFileInfo(string file_name)
		{
			if (ES2.Exists(file_name))
			{
				return GetSaveFileInfo(ES2.LoadRaw(file_name));
			}

			return null;
		}
		#endregion
	}
}
