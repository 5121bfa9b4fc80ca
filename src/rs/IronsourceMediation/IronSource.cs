using UnityEngine;
using System;

#if UNITY_IPHONE
namespace rs.IronsourceMediation {
#endif
	/// <summary>
	/// banner広告サイズ.
	/// </summary>
	public enum IronSourceBannerSize
	{
        /// <summary>
        /// 小さめバナー
        /// </summary>
		BANNER				= 1,
        /// <summary>
        /// 大き目バナー
        /// </summary>
		LARGE_BANNER			,
        /// <summary>
        /// 矩形バナー
        /// </summary>
		RECTANGLE_BANNER		,
        /// <summary>
        /// タブレット用
        /// </summary>
		[Obsolete]
		TABLET_BANNER			,
        /// <summary>
        /// スマートバナー
        /// </summary>
		SMART_BANNER			,
	}

	public enum IronSourceBannerPosition
	{
		/// <summary>
		/// トップ
		/// </summary>
		TOP = 1,
		/// <summary>
		/// ボトゥム
		/// </summary>
		BOTTOM,

	}
#if UNITY_IPHONE
}
#endif
