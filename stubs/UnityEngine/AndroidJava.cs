// Stands in for UnityEngine.AndroidJavaObject/AndroidJavaClass: the phone and the game's Java plug-ins, answered from this machine.
// Calls that show or schedule something are kept in AndroidJavaObject.calls and logged; a dialog waits in
// AndroidJavaObject.lastDialog until a test presses a button (Press), which is sent back as the plug-in does (UnitySendMessage).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace UnityEngine
{
	public partial class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public partial class AndroidJavaObject : IDisposable
	{
		/// <summary>A call into Java that shows or schedules something.</summary>
		public sealed class JavaCall
		{
			public string className;
			public string methodName;
			public object[] args;

			public override string ToString()
			{
				return className + "." + methodName + "(" + string.Join(", ", args.Select(a => a is Array ? "[" + string.Join(", ", ((Array)a).Cast<object>()) + "]" : a == null ? "null" : a.ToString())) + ")";
			}
		}

		/// <summary>A dialog of com.obveza.utility.Dialog; Press(0/1/2) answers with its positive/neutral/negative button.</summary>
		public sealed class Dialog
		{
			public string title;
			public string message;
			public string[] buttons;
			internal object[] args;

			public void Press(int which)
			{
				if (lastDialog == this)
				{
					lastDialog = null;
				}
				// target, method and value of the button; the dialog's extra params follow the value
				string value = (string)args[6 + which * 4], extra = (string)args[15];
				UnitySendMessage((string)args[4 + which * 4], (string)args[5 + which * 4], string.IsNullOrEmpty(extra) ? value : value + "_" + extra);
			}
		}

		public static readonly List<JavaCall> calls = new List<JavaCall>();
		public static Dialog lastDialog;

		/// <summary>The phone's answers that this machine can't give; tests may change them.</summary>
		public static string packageName = "com.obveza.catlife";
		public static string versionName = "3.4.1";
		public static int versionCode = 1;
		public static int referrerType;
		public static readonly List<string> installedPackages = new List<string>();

		/// <summary>The phone's ANDROID_ID: 16 hex digits made once for a phone and kept in its data folder (persistentDataPath), so
		/// two data folders are two phones; tests may set another.</summary>
		public static string deviceId = DeviceId(Path.Combine(Application.persistentDataPath, "android_id"));

		static string DeviceId(string file)
		{
			if (!File.Exists(file))
			{
				File.WriteAllText(file, Guid.NewGuid().ToString("N").Substring(0, 16));
			}
			return File.ReadAllText(file).Trim();
		}

		static readonly string[] classes = {
			"com.obveza.utility.UserData", "com.obveza.utility.Dialog", "com.obveza.utility.ProgressDialog", "com.obveza.utility.UrlScheme",
			"com.obveza.utility.MenuActivity", "com.obveza.analytics.AnalyticsManager", "com.syvero.referrer.ReferrerReceiver",
			"com.obveza.notification.local.LocalNotification", "com.obveza.utility.Twitter", "com.obveza.utility.Line", "com.unity3d.player.UnityPlayer", "android.media.MediaScannerConnection",
			"android.os.Environment",
		};

		string className;
		object value;

		public AndroidJavaObject(string className, params object[] args)
		{
			// Only the listed classes exist, and the constructor arguments are not used.
			if (Array.IndexOf(classes, className) < 0)
			{
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			}
			this.className = className;
		}

		AndroidJavaObject() { }

		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }
		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }
		/// <summary>
		/// Fields are looked up in the same table as methods, so currentActivity answers here as
		/// UnityPlayer's static field.
		/// </summary>
		public T GetStatic<T>(string fieldName) { return (T)Invoke(fieldName, new object[0]); }
		/// <summary>
		/// Nothing to release, since no Java object is held.
		/// </summary>
		public void Dispose() { }

		/// <summary>What the Java side does with UnitySendMessage: the message reaches the active object of that name.</summary>
		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			GameObject target = GameObject.Find(gameObjectName);
			if (target == null)
			{
				Debug.Log("SendMessage: object " + gameObjectName + " not found!");
				return;
			}
			// Delivered at once inside the caller, while a message sent from Java reaches Unity
			// later on its main thread.
			target.SendMessage(methodName, message);
		}

		/// <summary>The external storage root, four folders above persistentDataPath as on the phone (&lt;root&gt;/Android/data/&lt;package&gt;/files).</summary>
		static string ExternalStorage { get { return Path.GetFullPath(Path.Combine(Application.persistentDataPath, "..", "..", "..", "..")); } }

		static string CountryCode
		{
			get
			{
				CultureInfo culture = CultureInfo.CurrentCulture;
				// Empty for a neutral or invariant culture, since it is read from this machine's
				// culture.
				return culture.IsNeutralCulture || culture.Name.Length == 0 ? string.Empty : new RegionInfo(culture.Name).TwoLetterISORegionName;
			}
		}

		static string MacAddress
		{
			get
			{
				foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
				{
					byte[] mac = nic.GetPhysicalAddress().GetAddressBytes();
					if (nic.NetworkInterfaceType != NetworkInterfaceType.Loopback && mac.Length == 6)
					{
						return string.Join(":", mac.Select(b => b.ToString("x2")));
					}
				}
				return string.Empty;
			}
		}

		object Invoke(string methodName, object[] args)
		{
			switch (className + "." + methodName)
			{
				// Derived from deviceId through MD5, so it stays the same for a data folder and
				// cannot be reset as a phone's advertising id can.
				case "com.obveza.utility.UserData.getAdvertisingId": return new Guid(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(deviceId))).ToString();
				case "com.obveza.utility.UserData.getDeviceId": return deviceId;
				case "com.obveza.utility.UserData.getDeviceModel": return SystemInfo.deviceModel;
				case "com.obveza.utility.UserData.getMacAddress": return MacAddress;
				case "com.obveza.utility.UserData.getPackageName": return packageName;
				case "com.obveza.utility.UserData.getCountryCode": return CountryCode;
				// Always empty, as for a phone with no SIM.
				case "com.obveza.utility.UserData.getCountryCodeSim": return string.Empty;
				case "com.obveza.utility.UserData.getVersionCode": return versionCode;
				case "com.obveza.utility.UserData.getVersionName": return versionName;
				case "com.obveza.utility.UserData.isExistApplicationFromApplicationName":
				case "com.obveza.utility.UserData.isExistApplicationFromPackageName": return installedPackages.Contains((string)args[0]);
				case "com.obveza.utility.UserData.getExternalStorageDirectory": return ExternalStorage;
				case "com.obveza.utility.UserData.getSaveStorageDirectory": return Application.persistentDataPath;
				case "com.obveza.utility.UserData.getDatabasesDirectory": return Path.GetFullPath(Path.Combine(Application.persistentDataPath, "..", "databases", (string)args[0]));
				case "com.syvero.referrer.ReferrerReceiver.loadType": return referrerType;
				case "com.syvero.referrer.ReferrerReceiver.resetType": referrerType = 0; return Record(methodName, args);
				case "com.unity3d.player.UnityPlayer.currentActivity": return new AndroidJavaObject { className = "android.app.Activity" };
				case "android.app.Activity.getApplicationContext": return new AndroidJavaObject { className = "android.content.Context" };
				case "android.os.Environment.getExternalStorageDirectory": return new AndroidJavaObject { className = "java.io.File", value = ExternalStorage };
				case "java.io.File.toString": return value;
				case "com.obveza.utility.Dialog.show":
					Record(methodName, args);
					// Replaces any dialog still waiting; the older one can still be pressed but no
					// longer clears lastDialog.
					lastDialog = new Dialog { title = (string)args[1], message = (string)args[2], buttons = new[] { (string)args[3], (string)args[7], (string)args[11] }, args = args };
					return null;
				case "com.obveza.utility.Twitter.tweet":
				case "com.obveza.utility.Line.sendMessage":
					// the player posts it; the plug-in answers with the activity's result, RESULT_OK
					Record(methodName, args);
					UnitySendMessage((string)args[1], (string)args[2], "-1");
					return null;
				case "com.obveza.utility.ProgressDialog.show":
				case "com.obveza.utility.ProgressDialog.close":
				case "com.obveza.utility.UrlScheme.open":
				case "com.obveza.utility.MenuActivity.Show":
				case "com.obveza.notification.local.LocalNotification.setNotification":
				case "com.obveza.notification.local.LocalNotification.cancelNotification":
				case "android.media.MediaScannerConnection.scanFile":
					return Record(methodName, args);
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + className + "." + methodName);
		}

		object Record(string methodName, object[] args)
		{
			var call = new JavaCall { className = className, methodName = methodName, args = args };
			calls.Add(call);
			Debug.Log("[Android] " + call);
			return null;
		}
	}
}
