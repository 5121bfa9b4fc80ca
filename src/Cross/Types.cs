using UnityEngine;

namespace Cross {
//フローリング広告用の定数
public enum AdSetting
{
	/// <summary>
	/// None is -1 and the listed placements start at 1. No member is 0, so default(AdSetting) is
	/// not None.
	/// </summary>
	None = -1,

    //Mediation
    Mediation = 1,
    /// <summary>
    /// Later members count up from Mediation: InitInterstitical is 2, TitleExitDialog is 3, and
    /// TitleCatInterstitialIcon is 26. Inserting a member shifts every value after it.
    /// </summary>
    InitInterstitical,
    TitleExitDialog,	// タイトル終了ダイアログ
    TitleInterstiticalIcon,	// タイトル遷移インタースティシャルアイコン
    ResultIconLeft,	// リザルトのアイコン左広告
    ResultIconCenter,	// リザルトのアイコン中広告
    ResultIconRight,	// リザルトのアイコン右広告
    ResultInterstitical,	// リザルト遷移インタースティシャル
    NoLifeIconLeft,	// ライフ無し左広告
    NoLifeIconCenter,	// ライフ無し中広告
    NoLifeIconRight,	// ライフ無し右広告
    NoLifeGameFeatWall,	// ライフ無しゲーム一覧バナー
    ReferrerInterstitical,	// Referrer終了前広告
    ReferrerExitDialog,	    // Referrer戻る前広告
    ScreenSwitchingInterstitical,	// 各画面遷移時広告
    CloseEventInterstitical,	// イベント関連の閉じ広告
    CloseShopInterstitical,	// ショップのとじ広告
    CloseMenuInterstitical,	// メニューのとじ広告
    CloseFurnitureShopInterstitical, // 家具ショップのとじ広告
	RewardInterstitial,	// リワードインタースティシャル
	ResultFooterIcon,	// リザルトのアイコン（広告一覧）フッター広告バナー
	ReturnVisitInterstitical,	// 再訪問時にインタースティシャル
	PurchaseResultInterstitical,	// 課金結果
	PurchaseScreenSwitchingInterstitical,	// 課金画面遷移時
	PlaygroundSwitchingInterstitical,	// プレイグラウンドギミック画面遷移時
	/// <summary>
	/// Last member, value 26. New placements go after it so existing values stay the same.
	/// </summary>
	TitleCatInterstitialIcon, // タイトル遷移インタースティシャルアイコン（ねこ）

}

public enum CommonHistoryType
{
    /// <summary>
    /// Stage starts at 1, so no member is 0 and default(CommonHistoryType) matches nothing.
    /// </summary>
    Stage = 1
}

//-----------------------------------------------//

#region Enum

/// <summary>
/// 国タイプ.
/// </summary>
public enum CountryCode
{
	/// <summary>
	/// JP is 0, the default, so an unset CountryCode reads as JP.
	/// </summary>
	JP,
    US
}
#endregion

}


namespace Cross.Android {

	/// <summary>
	/// 課金情報.
	/// </summary>
	public static class BillingPost
	{
		/// <summary>
		/// ユーザーID.
		/// </summary>
		public const string UserId		= "userId";
		/// <summary>
		/// デバイスID.
		/// </summary>
		public const string DeviceId	= "deviceId";
		/// <summary>
		/// 国タイプ.
		/// </summary>
		public const string CountryCode = "countryCode";
		/// <summary>
		/// 課金した価格.
		/// </summary>
		public const string Price = "price";
		/// <summary>
		/// 課金IDを表す文字列.
		/// </summary>
		public const string OrderId = "orderId";
		/// <summary>
		/// パッケージ名.
		/// </summary>
		public const string PackageName = "packageName";
		/// <summary>
		/// 課金に用いたItem ID.
		/// </summary>
		public const string ProductId = "productId";
		/// <summary>
		/// 課金した時刻.
		/// </summary>
		public const string PurchaseTime	= "purchaseTime";
		/// <summary>
		/// 購入に用いる値.
		/// </summary>
		public const string PurchaseToken = "purchaseToken";
		/// <summary>
		/// アプリのバージョン.
		/// </summary>
		public const string AppVer = "appVer";
		/// <summary>
		/// お好みのデータ.
		/// </summary>
		public const string Int01 = "int01";
		/// <summary>
		/// お好みのデータ.
		/// </summary>
		public const string Int02 = "int02";
		/// <summary>
		/// お好みのデータ.
		/// </summary>
		public const string Int03 = "int03";
		/// <summary>
		/// お好みのデータ.
		/// </summary>
		public const string Int04 = "int04";
		/// <summary>
		/// お好みのデータ.
		/// </summary>
		public const string Int05 = "int05";
		/// <summary>
		/// お好みのデータ.
		/// </summary>
		public const string String01 = "string01";
		/// <summary>
		/// お好みのデータ.
		/// </summary>
		public const string String02 = "string02";
		/// <summary>
		/// お好みのデータ.
		/// </summary>
		public const string String03 = "string03";
		/// <summary>
		/// お好みのデータ.
		/// </summary>
		public const string String04 = "string04";
		/// <summary>
		/// お好みのデータ.
		/// </summary>
		public const string String05 = "string05";
	}
}
