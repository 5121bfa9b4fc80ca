/*
 * Removes '&' and '_' from text. CheckIllegal cleans the value of the NGUI input that is currently
 * raising an event and writes the result back. Other characters keep their order. Example: "a&b_c"
 * becomes "abc".
 */
using UnityEngine;
using System.Collections.Generic;

public class UIInputCheckIllegal : MonoBehaviour
{
	#region 禁則文字のリスト

	private static readonly List<char> IllegalList = new List<char>()
	{
		'&', // 半角字で入力されたアンパサンド
		'_',   // 半角字で入力されたアンダースコア
	};

	#endregion

	public void CheckIllegal()
	{
		string value = UIInput.current.value;
		CheckIllegalReflect( ref value );
		UIInput.current.value = value;
	}

	//-----------------------------
	// ターゲットの文字列から禁則文字を制御・除去
	//-----------------------------
	public static string CheckIllegalReflect( ref string text )
	{
		// For null or empty input, an empty string is returned but the ref argument is left
		// unchanged.
		if( string.IsNullOrEmpty( text )==true )
		{
			return string.Empty;
		}

		string res = string.Empty;
		bool check = false;
		for( int i=0, imax=text.Length; i<imax; ++i )
		{
			check = false;
			for( int n=0, nmax=IllegalList.Count; n<nmax; ++n )
			{
				if( text[i]==IllegalList[n] )
				{
					check = true;
					break;
				}
			}
			if( check==false )
			{
				res += text[i];
			}
		}
		
		// The cleaned string is both written back through ref and returned.
		text = res;
		return text;
	}
}
