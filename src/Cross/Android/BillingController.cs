/*
 * Abstract Unity component that buys one product through BillingManager and hands the result to
 * subclasses through the abstract Success, Failure and Finally methods. Each purchase sends the
 * shared static user ID and the product ID. It also sends either the hidden preset values or
 * values from the caller. BillingManager calls the three methods later, when its flow ends.
 */
namespace Cross.Android
{
		using UnityEngine;

		/// <summary>
		/// BillingService の関数を生成するスクリプト。
		/// </summary>
		public abstract class BillingController : MonoBehaviour
		{
				// 引数に指定する定義済みの数値・文字列
				[HideInInspector]
				public int? int01;

				[HideInInspector]
				public int? int02;

				[HideInInspector]
				public int? int03;

				[HideInInspector]
				public int? int04;

				[HideInInspector]
				public int? int05;

				[HideInInspector]
				public string string01;

				[HideInInspector]
				public string string02;

				[HideInInspector]
				public string string03;

				[HideInInspector]
				public string string04;

				[HideInInspector]
				public string string05;

				/// <summary>商品ID</summary>
				[SerializeField]
				protected BillingProductId billingProductId;

				/// <summary>商品ID</summary>
				public BillingProductId BillingProductId
				{
						get
						{
								return this.billingProductId;
						}
				}

				[SerializeField]
				private bool onClick = false;

				/// <summary>ユーザーID</summary>
				public static int UserId
				{
						get;
						private set;
				}

				/// <summary>
				/// 初期化を行う。ユーザーIDを設定する。
				/// </summary>
				/// <param name="userId">ユーザーID。</param>
				public static void Initialize(int userId)
				{
						// The user ID is static, so it is shared by every controller; it stays
						// zero until this is called.
						BillingController.UserId = userId;
				}

				/// <summary>
				/// アイテム購入を行う。
				/// </summary>
				public virtual void Purchase()
				{
						// If BillingManager has no instance or another purchase is still running,
						// the call is dropped and none of the three callbacks run.
						BillingManager.Purchase(BillingController.UserId, this.billingProductId, this.int01, this.int02, this.int03, this.int04, this.int05, this.string01, this.string02, this.string03, this.string04, this.string05, this.Success, this.Failure, this.Finally);
				}

				/// <summary>
				/// アイテム購入を行う。
				/// </summary>
				public virtual void Purchase(int? int01, int? int02, int? int03, int? int04, int? int05, string string01, string string02, string string03, string string04, string string05)
				{
						// In this overload the parameters hide the preset fields, so the fields
						// are ignored; pass null for values that should stay empty.
						BillingManager.Purchase(BillingController.UserId, this.billingProductId, int01, int02, int03, int04, int05, string01, string02, string03, string04, string05, this.Success, this.Failure, this.Finally);
				}

				private void OnClick()
				{
						// Does nothing unless the serialized onClick flag is ticked in the
						// Inspector.
						if (!this.onClick)
						{
								return;
						}
						this.OnClickExecute();
				}

				/// <summary>
				/// Subclasses can override this to change what a click does; by default it buys
				/// with the preset values.
				/// </summary>
				protected virtual void OnClickExecute()
				{
						this.Purchase();
				}

				/// <summary>
				/// 観覧成功時の動作を記載。
				/// </summary>
				/// <param name="jo">Json。</param>
				/// <param name="gp">Google purchase。</param>
				public abstract void Success(JsonOperation jo, Prime31.GooglePurchase gp);

				/// <summary>
				/// 閲覧失敗時の動作を記載。
				/// </summary>
				/// <param name="jo">Json。</param>
				public abstract void Failure(JsonOperation jo);

				/// <summary>
				/// 最後に行う動作を記載。
				/// </summary>
				/// <param name="jo">Json。</param>
				public abstract void Finally(JsonOperation jo);
		}
}
