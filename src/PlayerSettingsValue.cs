/*
 * Holds the product name and the bundle version string as compile-time constants for the game.
 */
using LitJson;
using UnityEngine;
using Cross;

/*-------------------------------------
 *              LocalAsset
--------------------------------------*/

// ゲーム用設定クラス
public static class PlayerSettingsValue {

	public const string PRODUCT_NAME = "Cat Life";

	//Constを使用し、再割り当て出来なくする.
	public const string  BUNDLE_VERSION  = "3.4.1";
}
