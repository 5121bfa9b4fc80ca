using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 猫アトラスリスト
/// </summary>
public class CatAtlasList : MonoBehaviour
{
	/// <summary>
	/// 猫アトラスリスト
	/// </summary>
	public List<UIAtlas> catAtlasList = new List<UIAtlas>();
	/// <summary>
	/// 猫８体で１アトラスになっている
	/// </summary>
	private const int AtlasInCatNum = 8;
	/// <summary>
	/// ショップで表示する猫アトラス
	/// </summary>
	public UIAtlas shopAtlas;
	/// <summary>
	///  ここを変更してこの中身をコピーアトラスの中身に変更して使う
	/// </summary>
	public UISprite normalSprite;
	/// <summary>
	/// アニメーション中の猫のアトラス
	/// </summary>
	public UIAtlas animetionAtlas;

	/// <summary>
	/// 猫のナンバーでアトラスを取得
	/// </summary>
	/// <param name="catNo">Cat no.</param>
	public UIAtlas GetAtlas(int catNo)
	{
		//リストの中身がない場合はなし。
		if (catAtlasList == null || catAtlasList.Count <= 0) {
			// Null only when the list is empty or unassigned.
			return null;
		}

		// １から始まっているから ０から始まるように調整
		catNo--;
		// 猫は８体から1アトラスなので 8体で割る
		catNo /= AtlasInCatNum;

		// もしアトラスリストの中身を超える場合は一番目を返す
		if (catNo < 0 || catNo >= catAtlasList.Count) {
			return catAtlasList [0];
		}

		// Cat numbers start at 1, so cats 1 to 8 give index 0 and cat 9 gives index 1.
		return catAtlasList [catNo];
	}
}
