using UnityEngine;

public static class Utility
{
	#region PlayerPrefs Keys.

	private const string DeviceIdKey = "Utility.DeviceIdKey";

	#endregion

	#region The save file name.

	private const string GenerateIdFile = "GenerateId.txt";
	private static string generateId = string.Empty;

	#endregion

	/// <summary>
	/// Jpかどうか
	/// </summary>
	/// <value><c>true</c> if japanese; otherwise, <c>false</c>.</value>
	public static bool Japanese
	{
		get
		{
			return CountryCode.ToLower () == "jp";
		}
	}

	/// <summary>
	/// 広告識別子
	/// </summary>
	/// <value>The advertising identifier.</value>
	public static string AdvertisingId
	{
		get
		{
			return Cross.Android.UserData.AdvertisingId;
		}
	}

	/// <summary>
	/// ジェネレイト・アイディー
	/// </summary>
	/// <value>The generate identifier.</value>
	public static string GenerateId
	{
		get
		{
			string savePath = SaveStorageDirectory + GenerateIdFile;
			Debug.Log( "GenerateId Read : " + savePath );
			if( System.IO.File.Exists( savePath )==true )
			{
				using( System.IO.StreamReader reader = new System.IO.StreamReader( savePath ) )
				{
					Utility.generateId = reader.ReadToEnd();
					reader.Close();
				}
				return Utility.generateId;
			}
			return null;
		}
		set
		{
			if( value==null )
			{
				value = string.Empty;
			}
			string savePath = SaveStorageDirectory + GenerateIdFile;
			Debug.Log( "GenerateId Write : " + savePath );
			System.IO.FileStream fileStream = Cross.FileCustom.Create( savePath );
			if( fileStream!=null )
			{
				fileStream.Close();
				// パスid書き込み
				using( System.IO.StreamWriter sw = new System.IO.StreamWriter( savePath, false ) )
				{
					for( int i=0, imax=value.Length; i<imax; ++i )
					{
						sw.Write( value[i] );
					}
					sw.Close();
				}
			}
		}
	}

	#region Device Identifiers.
	
	/// <summary>
	/// Gets the device identifier.
	/// </summary>
	/// <value>The device identifier.</value>
	public static string DeviceId
	{
		get
		{
			string id = string.Empty;
			// 注意！ 
			// 現在のところファイル操作の仕様で、一度しか取得できない。
			id = Cross.Android.UserData.DeviceId;
			if( string.IsNullOrEmpty( id )==false )
			{
				return id;
			}
			id = Cross.Android.UserData.MacAddress;
			if( string.IsNullOrEmpty( id )==false )
			{
				return id;
			}
			id = PlayerPrefs.GetString( Utility.DeviceIdKey, string.Empty );
			return id;
		}
		set
		{
			PlayerPrefs.SetString( Utility.DeviceIdKey, value );
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Gets the device model.
	/// </summary>
	/// <value>The device model.</value>
	public static string DeviceModel
	{
		get
		{
			return Cross.Android.UserData.DeviceModel;
		}
	}

	#endregion
	
	#region Country Code.
	
	/// <summary>
	/// Gets the country code.
	/// </summary>
	/// <value>The country code.</value>
	public static string CountryCode
	{
		get
		{
			return Cross.Android.UserData.CountryCode;
		}
	}
	
	/// <summary>
	/// Gets the country code sim.
	/// </summary>
	/// <value>The country code sim.</value>
	public static string CountryCodeSim
	{
		get
		{
			return Cross.Android.UserData.CountryCodeSim;
		}
	}

	/// <summary>
	/// Gets the country code sim or language.
	/// </summary>
	/// <value>The country code sim or language.</value>
	public static string CountryCodeSimOrLanguage
	{
		get
		{
			return Cross.Android.UserData.CountryCodeSimOrLanguage;
		}
	}
	
	#endregion
	
	#region Application Info.
	
	/// <summary>
	/// Gets the version code.
	/// </summary>
	/// <value>The version code.</value>
	public static int VersionCode
	{
		get
		{
			return Cross.Android.UserData.VersionCode;
		}
	}
	
	/// <summary>
	/// Gets the name of the version.
	/// </summary>
	/// <value>The name of the version.</value>
	public static string VersionName
	{
		get
		{
			return Cross.Android.UserData.VersionName;
		}
	}
	
	#endregion
	
	#region Save Storage Directories.

	/// <summary>
	/// Gets the save storage directory.
	/// </summary>
	/// <value>The save storage directory.</value>
	public static string SaveStorageDirectory
	{
		get
		{
			return Cross.Android.UserData.SaveStorageDirectory;
		}
	}

	/// <summary>
	/// Gets the databases directory.
	/// </summary>
	/// <value>The databases directory.</value>
	public static string GetDatabasesDirectory( string dbName )
	{
		return Cross.Android.UserData.GetDatabasesDirectory( dbName );
	}

	#endregion

	/// <summary>
	/// NGUIのルートオブジェクト
	/// </summary>
	public static GameObject GetRootObject()
	{
		UIRoot root = Object.FindObjectOfType<UIRoot>();
		return root != null ? root.gameObject : null;
	}
}
