using JALNEDOR.Json;
using JALNEDOR.Purchase;
using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase
{
	/// <summary>
	/// Target store platform. None is 0, the default value.
	/// </summary>
	public enum Platform
	{
		None,
		Android,
		iOS,
		Editor
	}

	/// <summary>
	/// 購入結果.
	/// </summary>
	public enum PurchaseStatus
	{
		/// <summary>
		/// 失敗.
		/// </summary>
		Failed		= -1,
		/// <summary>
		/// 購入.
		/// </summary>
		Purchased	=  0,
		/// <summary>
		/// キャンセル.
		/// </summary>
		Canceled	=  1,
		/// <summary>
		/// 返金.
		/// </summary>
		Refunded	=  2,
		/// <summary>
		/// 消費済み.
		/// </summary>
		Consumed	=  3,
		/// <summary>
		/// testの支払い.
		/// </summary>
		Tester	    =  4,
	}

	/// <summary>
	/// Receives results for store initialization, purchase, deferred purchase and restore. Each
	/// operation has a success callback and a failure callback.
	/// </summary>
	public interface IPurchaseListener
	{
		void OnInitializeSeccess( ProductJson json );

		void OnInitializeFailed( string error );

		void OnPurchaseSeccess( PurchaseJson purchaseJson );

		void OnPurchaseFailed( string error );

		void OnRegisterPurchaseDeferred( Product product );

		void OnRestoreTransactionsSuccess( bool result );
		void OnRestoreTransactionsFailed( string error );
	}
}
