// Stands in for UnityEngine.Application: the game runs as on its Android target, on this machine's folders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
	}

	public static partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		/// <summary>Every Debug message, as Unity raises it (tests read the log here).</summary>
		public static event LogCallback logMessageReceived;

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			var callback = logMessageReceived;
			if (callback != null)
			{
				callback(condition, stackTrace, type);
			}
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }

		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo culture = CultureInfo.CurrentUICulture;
				while (!culture.IsNeutralCulture && culture.Parent != culture && culture.Parent != CultureInfo.InvariantCulture)
				{
					culture = culture.Parent;
				}
				SystemLanguage language;
				return Enum.TryParse(culture.EnglishName, out language) ? language : SystemLanguage.Unknown;
			}
		}

		static string persistent;

		/// <summary>The app's own folder on this machine (as the phone's Android/data/&lt;package&gt;/files); tests set their own.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (persistent == null)
				{
					string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
					if (string.IsNullOrEmpty(root))
					{
						root = Path.GetTempPath();
					}
					persistent = Path.Combine(root, "Game", "files");
				}
				Directory.CreateDirectory(persistent);
				return persistent;
			}
			set { persistent = value; }
		}

		static string root;

		/// <summary>&lt;root&gt;/Assets, where &lt;root&gt; is the nearest folder holding Assets/ above the current directory or the program.</summary>
		public static string dataPath
		{
			get
			{
				if (root == null)
				{
					root = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory) ?? Directory.GetCurrentDirectory();
				}
				return Path.Combine(root, "Assets");
			}
		}

		static string FindRoot(string dir)
		{
			for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
			{
				if (Directory.Exists(Path.Combine(d.FullName, "Assets")))
				{
					return d.FullName;
				}
			}
			return null;
		}

		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

		/// <summary>Every address the game asked to open, in order.</summary>
		public static readonly List<string> openedUrls = new List<string>();

		public static void OpenURL(string url)
		{
			openedUrls.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}

		/// <summary>Ends the frame loop after this frame (Engine.quitRequested); PlayerPrefs are written as Unity does on quit.</summary>
		public static void Quit()
		{
			PlayerPrefs.Save();
			Engine.quitRequested = true;
		}
	}

	public static partial class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
	}

	public static partial class SystemInfo
	{
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
	}
}
