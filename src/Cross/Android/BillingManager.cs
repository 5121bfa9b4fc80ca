/*
 * Runs one Google Play in-app purchase at a time through the Prime31 plugin, and has the game
 * server record it before the item is consumed. Purchase stores a Task and starts the plugin. From
 * then on the plugin's events drive the flow: billing check, inventory query, either re-sending an
 * already owned purchase or buying, server reflection through BillingService, consumption, and
 * finally the caller's success and finally callbacks. Failure events go to Failure(string), which
 * calls the task's failure and finally callbacks. The task and the stored server reply are shared
 * by all these handlers, and each ending path clears them, which frees the manager for the next
 * purchase.
 */
namespace Cross.Android
{
		using System;
		using UnityEngine;

		/// <summary>
		/// Google Play In-App Billing
		/// </summary>
		public class BillingManager : Singleton<BillingManager>
		{
				/// <summary>
				/// 課金用アプリケーションキー。
				/// </summary>
				[SerializeField]
				private string base64EncodedPublicKey = string.Empty;

				/// <summary>
				/// Dialog settings shown while the server reflects a purchase; Progress chooses
				/// between this and the English one.
				/// </summary>
				[SerializeField]
				private ProgressDialog.Paramater progressJapanese;

				[SerializeField]
				private ProgressDialog.Paramater progressEnglish;

				/// <summary>
				/// Inspector toggle: ticking it makes OnValidate restore both dialog settings to
				/// their defaults.
				/// </summary>
				[SerializeField]
				private bool reset;

				/// <summary>
				/// 課金用アプリケーションキー。
				/// </summary>
				private static string Base64EncodedPublicKey
				{
						get
						{
								// Without an instance in the scene, the plugin would be
								// initialised with an empty key.
								return BillingManager.Instance == null ? string.Empty : BillingManager.Instance.base64EncodedPublicKey;
						}
				}

				/// <summary>プログレスダイアログ</summary>
				public ProgressDialog.Paramater Progress
				{
						get
						{
								// Chosen again on every access from Utility.Japanese.
								if (Utility.Japanese)
								{
										return this.progressJapanese;
								}
								return this.progressEnglish;
						}
				}

				/// <summary>
				/// Inspectorからも呼ばれます(値が変更されたとき)
				/// </summary>
				private void OnValidate()
				{
						if (this.reset)
						{
								// Unticked first, so the defaults are written once for each tick
								// of the toggle.
								this.reset = false;
								this.progressJapanese = new ProgressDialog.Paramater(R.drawable.none, null, "しばらくお待ち下さい。");
								this.progressEnglish = new ProgressDialog.Paramater(R.drawable.none, null, "Loading...");
						}
				}

				/// <summary>
				/// アクティブになった時に呼ばれます
				/// </summary>
				private void OnEnable()
				{
						// Handlers are added here and removed in OnDisable, so a disabled manager
						// receives no plugin events and re-enabling does not subscribe twice.
						Prime31.GoogleIABManager.billingSupportedEvent += this.BillingSupportedEvent;
						Prime31.GoogleIABManager.billingNotSupportedEvent += this.BillingNotSupportedEvent;
						Prime31.GoogleIABManager.queryInventorySucceededEvent += this.QueryInventorySucceededEvent;
						Prime31.GoogleIABManager.queryInventoryFailedEvent += this.QueryInventoryFailedEvent;
						Prime31.GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += this.PurchaseCompleteAwaitingVerificationEvent;
						Prime31.GoogleIABManager.purchaseSucceededEvent += this.PurchaseSucceededEvent;
						Prime31.GoogleIABManager.purchaseFailedEvent += this.PurchaseFailedEvent;
						Prime31.GoogleIABManager.consumePurchaseSucceededEvent += this.ConsumePurchaseSucceededEvent;
						Prime31.GoogleIABManager.consumePurchaseFailedEvent += this.ConsumePurchaseFailedEvent;
						Prime31.GoogleIAB.enableLogging(true);
						// Turns on the plugin's signature verification; the key it uses is the one
						// passed to init in Purchase.
						Prime31.GoogleIAB.setAutoVerifySignatures(true);
				}

				/// <summary>
				/// 非アクティブになった時に呼ばれます
				/// </summary>
				private void OnDisable()
				{
						Prime31.GoogleIABManager.billingSupportedEvent -= this.BillingSupportedEvent;
						Prime31.GoogleIABManager.billingNotSupportedEvent -= this.BillingNotSupportedEvent;
						Prime31.GoogleIABManager.queryInventorySucceededEvent -= this.QueryInventorySucceededEvent;
						Prime31.GoogleIABManager.queryInventoryFailedEvent -= this.QueryInventoryFailedEvent;
						Prime31.GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= this.PurchaseCompleteAwaitingVerificationEvent;
						Prime31.GoogleIABManager.purchaseSucceededEvent -= this.PurchaseSucceededEvent;
						Prime31.GoogleIABManager.purchaseFailedEvent -= this.PurchaseFailedEvent;
						Prime31.GoogleIABManager.consumePurchaseSucceededEvent -= this.ConsumePurchaseSucceededEvent;
						Prime31.GoogleIABManager.consumePurchaseFailedEvent -= this.ConsumePurchaseFailedEvent;
				}

				/// <summary>
				/// 購入のタスク。
				/// </summary>
				public class Task
				{
						/// <summary>
						/// ユーザーID。
						/// </summary>
						public int? userId;

						/// <summary>
						/// 商品ID。
						/// </summary>
						public string productId;

						/// <summary>
						/// 金額。
						/// </summary>
						public string price;

						/// <summary>
						/// 保留用の数値。
						/// </summary>
						public int? int01;

						/// <summary>
						/// 保留用の数値。
						/// </summary>
						public int? int02;

						/// <summary>
						/// 保留用の数値。
						/// </summary>
						public int? int03;

						/// <summary>
						/// 保留用の数値。
						/// </summary>
						public int? int04;

						/// <summary>
						/// 保留用の数値。
						/// </summary>
						public int? int05;

						/// <summary>
						/// 保留用の文章。
						/// </summary>
						public string string01;

						/// <summary>
						/// 保留用の文章。
						/// </summary>
						public string string02;

						/// <summary>
						/// 保留用の文章。
						/// </summary>
						public string string03;

						/// <summary>
						/// 保留用の文章。
						/// </summary>
						public string string04;

						/// <summary>
						/// 保留用の文章。
						/// </summary>
						public string string05;

						/// <summary>
						/// 成功時の動作。
						/// JsonOperation jo
						/// Prime31.GooglePurchase gp
						/// 成功時には Action が渡されている場合に必ず成功の通信が行われるので、 jo が null になる可能性はない。
						/// </summary>
						public Action<JsonOperation, Prime31.GooglePurchase> success;

						/// <summary>
						/// 失敗時の動作。
						/// JsonOperation jo
						/// </summary>
						public Action<JsonOperation> failure;

						/// <summary>
						/// 最後に実施される動作。
						/// JsonOperation jo
						/// </summary>
						public Action<JsonOperation> @finally;

						/// <summary>初期化します。</summary>
						/// <param name="userId">ユーザーID。</param>
						/// <param name="productId">商品ID。</param>
						/// <param name="int01">保留用の数値。</param>
						/// <param name="int02">保留用の数値。</param>
						/// <param name="int03">保留用の数値。</param>
						/// <param name="int04">保留用の数値。</param>
						/// <param name="int05">保留用の数値。</param>
						/// <param name="string01">保留用の文章。</param>
						/// <param name="string02">保留用の文章。</param>
						/// <param name="string03">保留用の文章。</param>
						/// <param name="string04">保留用の文章。</param>
						/// <param name="string05">保留用の文章。</param>
						/// <param name="success">成功時の動作。</param>
						/// <param name="failure">失敗時の動作。</param>
						/// <param name="finally">終了時の動作。</param>
						public Task(int? userId, string productId, int? int01, int? int02, int? int03, int? int04, int? int05, string string01, string string02, string string03, string string04, string string05, Action<JsonOperation, Prime31.GooglePurchase> success, Action<JsonOperation> failure, Action<JsonOperation> @finally)
						{
								// price is not set here; it stays null until
								// QueryInventorySucceededEvent finds the matching SKU.
								this.userId = userId;
								this.productId = productId;
								this.int01 = int01;
								this.int02 = int02;
								this.int03 = int03;
								this.int04 = int04;
								this.int05 = int05;
								this.string01 = string01;
								this.string02 = string02;
								this.string03 = string03;
								this.string04 = string04;
								this.string05 = string05;
								this.success = success;
								this.failure = failure;
								this.@finally = @finally;
						}
				}

				/// <summary>
				/// The purchase in progress; non-null means the manager is busy.
				/// </summary>
				private Task task;

				/// <summary>
				/// Server reply kept from reflection until consumption or failure, so the callbacks
				/// can receive it.
				/// </summary>
				private JsonOperation jsonOperation;

				/// <summary>
				/// Retry budget: one extra attempt after a failed server reflection, per purchase.
				/// </summary>
				private const int ConfirmCount = 1;

				/// <summary>
				/// Retries started in the current purchase; reset to zero by Purchase.
				/// </summary>
				private static int confirmCount = 0;

				/// <summary>
				/// 購入を行う
				/// 成功時には Action が渡されている場合に必ず成功の通信が行われるので、 jo が null になる可能性はない。
				/// </summary>
				/// <param name="userId">ユーザーID。</param>
				/// <param name="billingProductId">サーバーに渡すProductId。</param>
				/// <param name="success">成功時の処理です。( JsonOperation jo, Google purchase gp)</param>
				/// <param name="failure">失敗時の処理です。( JsonOperation jo )</param>
				/// <param name="finally">最後に行う処理です。</param>
				public static void Purchase(int? userId, BillingProductId billingProductId, Action<JsonOperation, Prime31.GooglePurchase> success, Action<JsonOperation> failure, Action<JsonOperation> @finally)
				{
						// Same purchase with all ten held values null.
						BillingManager.Purchase(userId, billingProductId, null, null, null, null, null, null, null, null, null, null, success, failure, @finally);
				}

				/// <summary>
				/// 購入を行う
				/// 成功時には Action が渡されている場合に必ず成功の通信が行われるので、 jo が null になる可能性はない。
				/// </summary>
				/// <param name="userId">ユーザーID。</param>
				/// <param name="billingProductId">サーバーに渡すProductId。</param>
				/// <param name="int01">保留用の数値。</param>
				/// <param name="int02">保留用の数値。</param>
				/// <param name="int03">保留用の数値。</param>
				/// <param name="int04">保留用の数値。</param>
				/// <param name="int05">保留用の数値。</param>
				/// <param name="string01">保留用の文章。</param>
				/// <param name="string02">保留用の文章。</param>
				/// <param name="string03">保留用の文章。</param>
				/// <param name="string04">保留用の文章。</param>
				/// <param name="string05">保留用の文章。</param>
				/// <param name="success">成功時の処理です。( JsonOperation jo, Google purchase gp)</param>
				/// <param name="failure">失敗時の処理です。( JsonOperation jo )</param>
				/// <param name="finally">最後に行う処理です。</param>
				public static void Purchase(int? userId, BillingProductId billingProductId, int? int01, int? int02, int? int03, int? int04, int? int05, string string01, string string02, string string03, string string04, string string05, Action<JsonOperation, Prime31.GooglePurchase> success, Action<JsonOperation> failure, Action<JsonOperation> @finally)
				{
						// A call made while a task exists is ignored without calling any of its
						// callbacks, so purchases cannot be queued.
						if (BillingManager.Instance == null || BillingManager.Instance.task != null)
						{
								return;
						}
						// The reply from an earlier purchase is dropped, so it cannot reach this
						// purchase's callbacks.
						BillingManager.Instance.jsonOperation = null;
						// The product ID is the enum member's name, and below it is compared with
						// the store's SKU and purchase IDs.
						BillingManager.Instance.task = new Task(userId, billingProductId.ToString(), int01, int02, int03, int04, int05, string01, string02, string03, string04, string05, success, failure, @finally);
						BillingManager.confirmCount = 0;
						// The flow continues only when the plugin answers through
						// BillingSupportedEvent or BillingNotSupportedEvent.
						Prime31.GoogleIAB.init(Base64EncodedPublicKey);
				}

				/// <summary>
				/// 課金体制の確立
				/// </summary>
				private void BillingSupportedEvent()
				{
						Debug.Log("BillingSupportedEvent");
						// With no task, Failure only logs and closes the dialog.
						if (this.task == null)
						{
								this.Failure("task == null");
								return;
						}
						// Asks only about this product: its SKU details and any purchase of it
						// that the account still owns.
						Prime31.GoogleIAB.queryInventory(new string[] { this.task.productId });
				}

				/// <summary>
				/// 課金体制に対する不満
				/// </summary>
				/// <param name="error">エラー情報。</param>
				private void BillingNotSupportedEvent(string error)
				{
						this.Failure("BillingNotSupportedEvent : " + error);
				}

				/// <summary>
				/// アイテム情報の取得成功
				/// </summary>
				/// <param name="gps">購入情報。</param>
				/// <param name="skus">商品情報。</param>
				private void QueryInventorySucceededEvent(System.Collections.Generic.List<Prime31.GooglePurchase> gps, System.Collections.Generic.List<Prime31.GoogleSkuInfo> skus)
				{
						Debug.Log(string.Format("QueryInventorySucceededEvent. total purchases: {0}, total skus: {1}", gps.Count, skus.Count));
						Debug.Log("queryInventorySucceededEvent");

						if (this.task == null)
						{
								this.Failure("QueryInventorySucceededEvent : task == null");
								return;
						}

						// Takes the price from the first SKU with a matching ID; with no match,
						// the price stays null and the server receives null.
						for (int i = 0, iSize = skus.Count; i < iSize; i++)
						{
								if (skus[i] == null)
								{
										continue;
								}
								if (skus[i].productId == this.task.productId)
								{
										this.task.price = skus[i].price;
										break;
								}
						}

						// A purchase of the same product that is still owned has not been
						// consumed, so it is sent to the server again instead of being bought a
						// second time.
						for (int i = 0, iSize = gps.Count; i < iSize; i++)
						{
								if (gps[i] == null)
								{
										continue;
								}
								if (gps[i].productId == this.task.productId)
								{
										if (this.Progress != null)
										{
												ProgressDialog.Show(this.Progress);
										}
										if (this.task == null)
										{
												BillingService.ReflectPurchase(null, null, gps[i].orderId, gps[i].packageName, gps[i].productId, gps[i].purchaseTime, gps[i].purchaseToken, null, null, null, null, null, null, null, null, null, null, this.Success, Confirm(this.Failure), null);
										}
										else
										{
												// The failure handler goes through Confirm. Example:
												// with confirmCount 0, Confirm returns a retry
												// delegate and sets the count to 1. That retry
												// re-queries, finds this same owned purchase and
												// reflects it again. This time Confirm returns
												// Failure itself, so a second failure ends the
												// purchase.
												BillingService.ReflectPurchase(task.userId, task.price, gps[i].orderId, gps[i].packageName, gps[i].productId, gps[i].purchaseTime, gps[i].purchaseToken, task.int01, task.int02, task.int03, task.int04, task.int05, task.string01, task.string02, task.string03, task.string04, task.string05, this.Success, Confirm(this.Failure), null);
										}
										return;
								}
						}
						// No owned purchase was found, so the store's purchase flow starts; its
						// result arrives in PurchaseSucceededEvent or PurchaseFailedEvent.
						Prime31.GoogleIAB.purchaseProduct(this.task.productId);
				}

				private void QueryInventoryFailedEvent(string error)
				{
						Failure("QueryInventoryFailedEvent : " + error);
				}

				/// <summary>
				/// 購入成功。
				/// </summary>
				/// <param name="gp">google 情報。</param>
				private void PurchaseSucceededEvent(Prime31.GooglePurchase gp)
				{
						Debug.Log("PurchaseSucceededEvent gp : " + gp);
						Debug.Log("PurchaseSucceededEvent task : " + this.task);
						// The dialog stays open through reflection and consumption and is closed
						// by ConsumePurchaseSucceededEvent or Failure.
						if (this.Progress != null)
						{
								ProgressDialog.Show(this.Progress);
						}
						if (this.task == null)
						{
								// Without a task, the purchase is still sent to the server, but
								// with null user, price and held values.
								BillingService.ReflectPurchase(null, null, gp.orderId, gp.packageName, gp.productId, gp.purchaseTime, gp.purchaseToken, null, null, null, null, null, null, null, null, null, null, this.Success, Confirm(this.Failure), null);
						}
						else
						{
								BillingService.ReflectPurchase(task.userId, task.price, gp.orderId, gp.packageName, gp.productId, gp.purchaseTime, gp.purchaseToken, task.int01, task.int02, task.int03, task.int04, task.int05, task.string01, task.string02, task.string03, task.string04, task.string05, this.Success, Confirm(this.Failure), null);
						}
				}

				/// <summary>
				/// 購入失敗。
				/// </summary>
				/// <param name="error">エラー情報。</param>
				/// <param name="response">レスポンス。</param>
				private void PurchaseFailedEvent(string error, int response)
				{
						this.Failure("PurchaseFailedEvent error : " + error);
						// The first call has already cleared the task, so this one only logs the
						// response code and closes the dialog again.
						this.Failure("PurchaseFailedEvent response : " + response);
				}

				private void ConsumePurchaseSucceededEvent(Prime31.GooglePurchase gp)
				{
						Debug.Log("ConsumePurchaseSucceededEvent gp : " + gp);
						Debug.Log("ConsumePurchaseSucceededEvent task : " + this.task);
						Debug.Log("ConsumePurchaseSucceededEvent task : " + this.task);
						// success runs only when the consumed purchase is complete and is for the
						// task's product; finally runs whenever a task exists, even if success was
						// skipped.
						if (this.task != null && this.task.success != null && gp != null && !string.IsNullOrEmpty(gp.packageName) && !string.IsNullOrEmpty(gp.orderId) && !string.IsNullOrEmpty(gp.productId) && gp.productId == this.task.productId)
						{
								this.task.success(this.jsonOperation, gp);
						}
						if (this.task != null && this.task.@finally != null)
						{
								this.task.@finally(this.jsonOperation);
						}
						// Clearing the task ends the flow and lets Purchase accept a new one.
						this.jsonOperation = null;
						this.task = null;
						if (this.Progress != null)
						{
								ProgressDialog.Close();
						}
				}

				private void ConsumePurchaseFailedEvent(string error)
				{
						// The item stays owned, so a later purchase of the same product finds it
						// in the inventory query and sends it to the server again.
						this.Failure("ConsumePurchaseFailedEvent error : " + error);
						Debug.Log("ConsumePurchaseFailedEvent task : " + this.task);
						if (this.Progress != null)
						{
								ProgressDialog.Close();
						}
				}

				private void PurchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
				{
						// Only logged; the flow does not continue from this event.
						Debug.Log("PurchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
				}

				private void OnApplicationQuit()
				{
						// Drops any pending task without calling its callbacks, then unbinds the
						// billing service.
						this.jsonOperation = null;
						this.task = null;
						Prime31.GoogleIAB.unbindService();
				}

				/// <summary>
				/// 観覧成功時の動作を記載。
				/// </summary>
				/// <param name="jo">Json。</param>
				private void Success(JsonOperation jo)
				{
						// A reply counts as success only when it is present and its
						// CommonJsonObject has status true; any other reply fails the purchase.
						if (jo == null)
						{
								this.Failure("void Success(JsonOperation jo) jo == null");
								return;
						}
						CommonJsonObject cjo = jo.GetJson<CommonJsonObject>();
						if (cjo == null || !cjo.status)
						{
								this.Failure("void Success(JsonOperation jo) (cjo == null) || !cjo.status");
								return;
						}
						// Stored before consuming, so ConsumePurchaseSucceededEvent can pass it to
						// the callbacks.
						this.jsonOperation = jo;
						if (this.task == null)
						{
								return;
						}
						// Consuming only after the server has confirmed keeps an unrecorded
						// purchase owned, so a later inventory query can find it and send it
						// again.
						Prime31.GoogleIAB.consumeProduct(this.task.productId);
				}

				/// <summary>
				/// 失敗
				/// レシート検証はサーバー通信でしか行われていないので、 jo が null になる可能性はない。
				/// </summary>
				/// <param name="jo">ジェースオン。</param>
				public void Failure(JsonOperation jo)
				{
						// Kept so the failure and finally callbacks receive the server reply.
						// Where this.Failure is passed as an Action<JsonOperation>, this overload
						// is the one chosen.
						this.jsonOperation = jo;
						this.Failure("Connetion error");
				}

				/// <summary>
				/// 失敗
				/// </summary>
				/// <param name="error">エラー情報。</param>
				public void Failure(string error)
				{
						Debug.Log("Cross.BillingManager.Failure error : " + error);
						// failure runs before finally, and both receive the same reply, which is
						// null for errors raised by the plugin.
						if (this.task != null && this.task.failure != null)
						{
								this.task.failure(this.jsonOperation);
						}
						if (this.task != null && this.task.@finally != null)
						{
								this.task.@finally(this.jsonOperation);
						}
						// Once this point is reached the purchase is over, and later plugin events
						// find no task.
						this.jsonOperation = null;
						this.task = null;
						if (this.Progress != null)
						{
								ProgressDialog.Close();
						}
				}

				/// <summary>
				/// 通信失敗時の復旧措置
				/// </summary>
				/// <returns>通信失敗時の復旧措置の実行</returns>
				private static Action<JsonOperation> Confirm()
				{
						// Passing null makes Confirm retry at once instead of returning a
						// delegate.
						return Confirm(null);
				}

				/// <summary>
				/// 通信失敗時の復旧措置
				/// </summary>
				/// <param name="action">通信失敗時に呼ばれます</param>
				/// <returns>通信失敗時の復旧措置の実行</returns>
				private static Action<JsonOperation> Confirm(Action<JsonOperation> action)
				{
						// Once the budget is used, or when there is no instance, the given action
						// is returned unchanged, so the next failure is final.
						if (BillingManager.Instance == null || BillingManager.ConfirmCount <= BillingManager.confirmCount)
						{
								return action;
						}
						// The count rises when Confirm is called, which happens as each reflection
						// starts, not when it fails. So the first reflection of a purchase uses up
						// the budget even if it succeeds.
						BillingManager.confirmCount++;
						if (action == null)
						{
								// With no action, the retry runs immediately and null is returned.
								BillingManager.Instance.BillingSupportedEvent();
								return action;
						}
						// The returned delegate ignores the reply and restarts the flow from the
						// inventory query.
						return delegate
						{
								BillingManager.Instance.BillingSupportedEvent();
						};
				}
		}
}
