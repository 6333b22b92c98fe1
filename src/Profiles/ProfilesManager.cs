/*
 * A global singleton keeps the shared settings, which are its own FieldBase components, and child
 * Profile objects, and saves them as files in the app's files directory. On awaken it clears old
 * saves, then loads. If the general file is missing, the profile files are deleted. If the file's
 * major version differs from m_version, both the profile files and the general file are deleted.
 * Loading creates a child from the prefab for each profile file and reads every child before the
 * general file. A file that is missing is written fresh from the current values. Debug runs use
 * JSON text files in a folder named after the version. Other runs use BSON files, with .bin for
 * the general file and .prf for profiles.
 */
using Cyvatix.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Cyvatix.Profiles
{
	[ComVisible(false)]
	public class ProfilesManager : SingletonGlobal<ProfilesManager>
	{
		/// <summary>
		/// Only the whole-number part decides whether saves are kept. For example, 2.3 and 2.9
		/// share saves, while 3.0 deletes them.
		/// </summary>
		[SerializeField]
		private float m_version;

		[SerializeField]
		private string m_profilesDirectory = "profiles";

		[SerializeField]
		public string m_saveFileName = "save";

		[SerializeField]
		private Profile m_prefabProfile;

		private Profile m_currentProfile;

		private FieldBase[] m_fields;

		/// <summary>
		/// This string becomes part of the debug folder name. float.ToString follows the current
		/// culture, so 1.5 can come out as "1,5".
		/// </summary>
		public string Version
		{
			get
			{
				return m_version.ToString();
			}
		}

		public Profile CurrentProfile
		{
			get
			{
				return m_currentProfile;
			}
		}

		public string CurrentName
		{
			get
			{
				if (m_currentProfile != null)
				{
					return m_currentProfile.name;
				}
				return null;
			}
			// An unknown name leaves the current profile unchanged. A null or empty name is
			// ignored silently, while any other unknown name logs a warning.
			set
			{
				Profile profile = GetProfile(value);
				if (profile != null)
				{
					m_currentProfile = profile;
				}
				else if (!string.IsNullOrEmpty(value))
				{
					Log.Warning("Не удалось установить текущим профиль с именем {0}.", value);
				}
			}
		}

		public Profile[] AllProfiles
		{
			get
			{
				// Only active children are found, and the manager itself is included if it carries
				// a Profile.
				return GetComponentsInChildren<Profile>();
			}
		}

		/// <summary>
		/// The general file is saved first. The first failure stops the sequence and returns false.
		/// </summary>
		public bool Save()
		{
			if (!SaveGeneral())
			{
				return false;
			}
			if (!SaveProfiles())
			{
				return false;
			}
			return true;
		}

		public bool SaveGeneral()
		{
			string path = GetSavePath() + m_saveFileName;
			JsonWriter writer;
			if (IsDebug())
			{
				path += ".json";
				writer = GetWriterJSON(path);
			}
			else
			{
				path += ".bin";
				writer = GetWriterBSON(path);
			}
			// The output is indented. FieldLevel entries still come out on one line each, because
			// their converter turns indentation off while writing.
			writer.Formatting = Formatting.Indented;
			ManagerConverter managerConverter = new ManagerConverter();
			managerConverter.WriteJson(writer, this, new Newtonsoft.Json.JsonSerializer());
			writer.Close();
			return true;
		}

		public bool LoadGeneral()
		{
			string path = GetSavePath() + m_saveFileName;
			JsonReader reader;
			if (IsDebug())
			{
				path += ".json";
				reader = GetReaderJSON(path);
			}
			else
			{
				path += ".bin";
				reader = GetReaderBSON(path);
			}
			// With no file on disk, the current settings are written instead, so the first run
			// creates the file.
			if (reader == null)
			{
				return SaveGeneral();
			}
			ManagerConverter managerConverter = new ManagerConverter();
			// ManagerConverter reads into this manager, which is passed as the existing value.
			try
			{
				managerConverter.ReadJson(reader, GetType(), this, new Newtonsoft.Json.JsonSerializer());
			}
			finally
			{
				reader.Close();
			}
			return true;
		}

		public bool SaveCurrentProfile()
		{
			if (CurrentProfile != null)
			{
				return SaveProfile(m_currentProfile);
			}
			Log.Warning("Текущий профиль не был задан.");
			return false;
		}

		public bool SaveProfiles()
		{
			foreach (Profile profile in GetComponentsInChildren<Profile>())
			{
				if (!SaveProfile(profile))
				{
					return false;
				}
			}
			return true;
		}

		public bool LoadProfiles()
		{
			// Each profile name is taken from a file name without its extension. Files with other
			// extensions are skipped.
			string[] files = Directory.GetFiles(GetProfilePath());
			string extension = (IsDebug() ? ".json" : ".prf");
			foreach (string file in files)
			{
				if (Path.GetExtension(file) == extension)
				{
					string profileName = Path.GetFileNameWithoutExtension(file);
					if (!ProfileExists(profileName))
					{
						CreateProfile(profileName);
					}
				}
			}
			// Every child is loaded, including those with no file yet. LoadProfile saves those
			// immediately.
			foreach (Profile profile in GetComponentsInChildren<Profile>())
			{
				if (!LoadProfile(profile))
				{
					return false;
				}
			}
			return true;
		}

		public Profile GetProfile(string profileName)
		{
			foreach (Profile profile in AllProfiles)
			{
				if (profile.name == profileName)
				{
					return profile;
				}
			}
			return null;
		}

		/// <summary>
		/// The new profile is only created and parented under the manager, so AllProfiles can find
		/// it. Its file is neither read nor written here.
		/// </summary>
		public bool CreateProfile(string profileName)
		{
			if (m_prefabProfile == null)
			{
				Log.Error("Невозможно создать профиль '{0}'. Префаб профиля не установлен.", profileName);
				return false;
			}
			if (ProfileExists(profileName))
			{
				Log.Warning("Профиль с заданным именем '{0}' уже существует.", profileName);
				return false;
			}
			Profile profile = UnityEngine.Object.Instantiate(m_prefabProfile);
			profile.transform.parent = base.transform;
			profile.name = profileName;
			return true;
		}

		public bool DeleteProfile(string profileName)
		{
			Profile profile = GetProfile(profileName);
			if (profile == null)
			{
				return false;
			}
			// The profile is detached first because Destroy takes effect later. Without this, the
			// search below could pick the dying profile as the new current one.
			profile.transform.parent = null;
			string extension = (IsDebug() ? ".json" : ".prf");
			File.Delete(GetProfilePath() + profile.name + extension);
			if (CurrentName == profileName)
			{
				Profile[] remainingProfiles = GetComponentsInChildren<Profile>();
				if (remainingProfiles.Length == 0)
				{
					m_currentProfile = null;
				}
				else
				{
					m_currentProfile = remainingProfiles[0];
				}
				// The general file is saved again after the current profile changes.
				SaveGeneral();
			}
			UnityEngine.Object.Destroy(profile.gameObject);
			return true;
		}

		public void DeleteAllProfiles()
		{
			// The loop runs over a copy of the array taken beforehand, so deleting profiles does
			// not disturb it.
			Profile[] allProfiles = AllProfiles;
			foreach (Profile profile in allProfiles)
			{
				DeleteProfile(profile.name);
			}
		}

		public T GetField<T>(string settingName) where T : FieldBase
		{
			foreach (FieldBase fieldBase in m_fields)
			{
				if (fieldBase.Name == settingName && fieldBase is T)
				{
					return fieldBase as T;
				}
			}
			// Unlike Profile.GetField, a missing setting here only logs a warning and returns
			// null.
			Log.Warning("Общая настройка '{0}' типа {1} не найдена.", settingName, typeof(T).FullName);
			return null;
		}

		/// <summary>
		/// Profiles are loaded first so that the general file, read last, can refer to them.
		/// </summary>
		public bool Load()
		{
			if (!LoadProfiles())
			{
				return false;
			}
			return LoadGeneral();
		}

		private bool ProfileExists(string profileName)
		{
			foreach (Profile profile in AllProfiles)
			{
				if (profile.name == profileName)
				{
					return true;
				}
			}
			return false;
		}

		private string GetSavePath()
		{
			// The app's own data folder on the running platform.
			string path = Application.persistentDataPath + "/";
			if (IsDebug())
			{
				// Debug example: with data folder "/data/data/a.b/files" and version 2, the path
				// "/data/data/a.b/files/" becomes "/data/data/a.b/files_d2/".
				path = path.Remove(path.Length - 1) + "_d" + Version + "/";
			}
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			return path;
		}

		private string GetProfilePath()
		{
			string path = GetSavePath() + m_profilesDirectory + "/";
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			return path;
		}

		private bool SaveProfile(Profile profile)
		{
			string path = GetProfilePath() + profile.name;
			JsonWriter jsonWriter;
			if (IsDebug())
			{
				path += ".json";
				jsonWriter = GetWriterJSON(path);
			}
			else
			{
				path += ".prf";
				jsonWriter = GetWriterBSON(path);
			}
			if (jsonWriter == null)
			{
				return false;
			}
			jsonWriter.Formatting = Formatting.Indented;
			new Converter().WriteJson(jsonWriter, profile, new Newtonsoft.Json.JsonSerializer());
			jsonWriter.Close();
			return true;
		}

		private bool LoadProfile(Profile profile)
		{
			string path = GetProfilePath() + profile.name;
			JsonReader jsonReader;
			if (IsDebug())
			{
				path += ".json";
				jsonReader = GetReaderJSON(path);
			}
			else
			{
				path += ".prf";
				jsonReader = GetReaderBSON(path);
			}
			if (jsonReader == null)
			{
				return SaveProfile(profile);
			}
			// The data is read into the existing Profile object rather than into a new one.
			try
			{
				new Converter().ReadJson(jsonReader, profile.GetType(), profile, new Newtonsoft.Json.JsonSerializer());
			}
			finally
			{
				jsonReader.Close();
			}
			return true;
		}

		private bool IsDebug()
		{
			// The Windows and macOS editors always count as debug, so the editor always uses the
			// JSON files.
			return UnityEngine.Debug.isDebugBuild || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor;
		}

		/// <summary>
		/// CheckVersion runs only when a general file exists. m_fields is filled before Load so
		/// that settings can be found while loading.
		/// </summary>
		protected override void OnAwaken()
		{
			if (CheckSave())
			{
				CheckVersion();
			}
			m_fields = GetComponents<FieldBase>();
			Load();
		}

		private bool CheckVersion()
		{
			float version = GetVersion();
			// For example, a saved version of 1.9 and a current version of 1.2 both floor to 1, so
			// the saves are kept. A saved version of 1.9 and a current version of 2.0 differ, so
			// everything is deleted.
			bool sameMajorVersion = Mathf.FloorToInt(version) == Mathf.FloorToInt(m_version);
			if (!sameMajorVersion)
			{
				Log.Warning("Версии не совпадают.");
				DeleteAllFiles();
			}
			return sameMajorVersion;
		}

		private float GetVersion()
		{
			string path = GetSavePath() + m_saveFileName;
			JsonReader jsonReader;
			if (!IsDebug())
			{
				path += ".bin";
				jsonReader = GetReaderBSON(path);
			}
			else
			{
				path += ".json";
				jsonReader = GetReaderJSON(path);
			}
			if (jsonReader == null)
			{
				// Returning m_version when there is no file counts as a match, so nothing is
				// deleted.
				return m_version;
			}
			JObject jObject;
			try
			{
				jObject = JToken.ReadFrom(jsonReader) as JObject;
			}
			finally
			{
				jsonReader.Close();
			}
			JToken value;
			if (!jObject.TryGetValue("save", out value))
			{
				// Subtracting 1 always changes the whole-number part; for example, 2.5 becomes
				// 1.5. A file without "save" or "version" therefore always fails the check.
				return m_version - 1f;
			}
			jObject = (value as JObject);
			if (!jObject.TryGetValue("version", out value))
			{
				return m_version - 1f;
			}
			return (float)value;
		}

		private bool CheckSave()
		{
			string extension = (IsDebug() ? ".json" : ".bin");
			string path = GetSavePath() + m_saveFileName + extension;
			bool exists = File.Exists(path);
			if (!exists)
			{
				// Profile files are never kept once the general file is gone.
				DeleteAllFiles();
			}
			return exists;
		}

		private void DeleteAllFiles()
		{
			// Every file in the profiles folder is deleted, whatever its extension.
			string[] files = Directory.GetFiles(GetProfilePath());
			foreach (string path in files)
			{
				File.Delete(path);
			}
			string extension = (IsDebug() ? ".json" : ".bin");
			string savePath = GetSavePath() + m_saveFileName + extension;
			File.Delete(savePath);
		}

		/// <summary>
		/// Closing the returned writer also closes the FileStream underneath it.
		/// </summary>
		private BsonWriter GetWriterBSON(string path)
		{
			// FileMode.Create cuts an existing file, so no bytes of a longer old save remain.
			FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
			if (fileStream == null)
			{
				return null;
			}
			return new BsonWriter(fileStream);
		}

		private JsonWriter GetWriterJSON(string path)
		{
			// StreamWriter(path) replaces any existing file with the new text.
			StreamWriter streamWriter = new StreamWriter(path);
			if (streamWriter == null)
			{
				return null;
			}
			return new JsonTextWriter(streamWriter);
		}

		/// <summary>
		/// Both readers return null for a missing file, which the callers treat as a signal to
		/// write a fresh save.
		/// </summary>
		private JsonReader GetReaderJSON(string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			StreamReader reader = new StreamReader(path);
			return new JsonTextReader(reader);
		}

		private BsonReader GetReaderBSON(string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
			return new BsonReader(stream);
		}
	}
}
