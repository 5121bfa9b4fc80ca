/*
 * Stores a choice of one FingerType in PlayerPrefs as one 0/1 integer per type below Max, keyed by
 * a shared prefix plus the enum's number. Setting a type writes 1 to its key and 0 to the rest;
 * any nonzero value reads as set.
 */
using UnityEngine;

public class FingerPrefs : MonoBehaviour
{
    private const string FingerPrefsKey = "FingerPrefsKey";

    public enum FingerType
    {
        NormalEvent,
        WeeklyEvent,
        Difficlt,
        Visit,
        BattleEvent,
        Playground,
        Max,
    }

    /// <summary>
    /// これはNGUIのFingerPrefsSetter用です。
    /// </summary>
    public void SetFingerPrefsKey (string index)
    {
        // int.Parse throws on non-numeric text; a number outside 0 to Max-1 leaves every key at 0.
        SetFingerPrefsKey (int.Parse (index));
    }

    public static void SetFingerPrefsKey(FingerType fingerType)
    {
        SetFingerPrefsKey((int)fingerType);
    }

    public static void SetFingerPrefsKey(int index)
    {
        for (int i = 0, i_max = (int)FingerType.Max; i < i_max; ++i) {
            PlayerPrefs.SetInt (FingerPrefsKey + i, i == index ? 1 : 0);
        }
    }

    public static void ClearAt(FingerType fingerType)
    {
        PlayerPrefs.SetInt (FingerPrefsKey + ((int)fingerType), 0);
    }

    public static bool GetFingerPrefsKey (FingerType fingerType)
    {
        return PlayerPrefs.GetInt (FingerPrefsKey + ((int)fingerType), 0) == 0 ? false : true;
    }

    public static FingerType GetActiveFingerPrefsKey ()
    {
        for (int i = 0, i_max = (int)FingerType.Max; i < i_max; ++i) {
            if (PlayerPrefs.GetInt (FingerPrefsKey + i, 0) == 0) {
                continue;
            }

            return (FingerType)i;
        }

        // Max here means no type is set, for example after ClearAt on the active one.
        return FingerType.Max;
    }
}
