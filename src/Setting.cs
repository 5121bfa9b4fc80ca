/*
 * Reads the name-display flag from PlayerPrefs. An unset key counts as shown, and any stored value
 * other than 1 counts as hidden.
 */
using UnityEngine;

/// <summary>
/// ユーザー設定
/// </summary>
public static class Setting
{
	private const string SettingNameDispFlagKey = "SettingNameDispFlagKey";

	/// <summary>
	/// 猫の名前を表示するか
	/// </summary>
	public static bool SettingNameDispFlag
	{
		get
		{
			return PlayerPrefs.GetInt(SettingNameDispFlagKey, 1) == 1;
		}
	}
}
