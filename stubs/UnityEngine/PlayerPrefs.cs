// Stands in for UnityEngine.PlayerPrefs: kept in persistentDataPath/PlayerPrefs.json, written by Save and when the program ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static partial class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string loadedFrom;
		static bool dirty;

		static PlayerPrefs()
		{
			AppDomain.CurrentDomain.ProcessExit += (s, e) => Save();
		}

		/// <summary>
		/// Unity keeps these values in the registry on Windows and in a plist on macOS, not in a
		/// file under persistentDataPath as this stub does.
		/// </summary>
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		// Read again whenever persistentDataPath points somewhere else.
		static Dictionary<string, object> Prefs
		{
			get
			{
				string file = FilePath;
				if (prefs == null || loadedFrom != file)
				{
					prefs = new Dictionary<string, object>();
					loadedFrom = file;
					dirty = false;
					if (File.Exists(file))
					{
						foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)))
						{
							JsonElement value = pair.Value[1];
							switch (pair.Value[0].GetString())
							{
								case "i": prefs[pair.Key] = value.GetInt32(); break;
								case "f": prefs[pair.Key] = value.GetSingle(); break;
								default: prefs[pair.Key] = value.GetString(); break;
							}
						}
					}
				}
				return prefs;
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			lock (typeof(PlayerPrefs))
			{
				object value;
				return Prefs.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
			}
		}

		static void Set(string key, object value)
		{
			lock (typeof(PlayerPrefs))
			{
				Prefs[key] = value;
				dirty = true;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

		public static bool HasKey(string key)
		{
			lock (typeof(PlayerPrefs))
			{
				return Prefs.ContainsKey(key);
			}
		}

		public static void DeleteKey(string key)
		{
			lock (typeof(PlayerPrefs))
			{
				dirty |= Prefs.Remove(key);
			}
		}

		public static void DeleteAll()
		{
			lock (typeof(PlayerPrefs))
			{
				Prefs.Clear();
				dirty = true;
			}
		}

		public static void Save()
		{
			lock (typeof(PlayerPrefs))
			{
				if (prefs == null || !dirty)
				{
					return;
				}
				var file = new Dictionary<string, object[]>();
				foreach (var pair in prefs)
				{
					file[pair.Key] = new object[] { pair.Value is int ? "i" : pair.Value is float ? "f" : "s", pair.Value };
				}
				Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
				File.WriteAllText(loadedFrom, JsonSerializer.Serialize(file));
				dirty = false;
			}
		}
	}
}
