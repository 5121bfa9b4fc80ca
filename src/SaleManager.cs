/*
 * Fetches the sale master list from the server and stores it, along with the user creation time
 * and the server time, in SaveData. It then picks the first entry that passes the version, scene,
 * repeat and condition checks, fills the price and item widgets, and shows the sale button. While
 * that button is active, Update redraws the countdown, item slots, title and store price each
 * frame, and closes the sale when time runs out. Buying goes either through a store purchase or
 * straight to diamonds, and both end in BuyDiamond, which grants items, updates the local sale
 * record and sends a log. Check sets the state later calls read: sale, money, identityNo,
 * itemInfoList and saleRestTime.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

public class SaleManager : MonoBehaviour {
	[SerializeField]
	private MessageWindow messageWindow;

	[SerializeField]
	private MessageWindow successWindow;

	[SerializeField]
	private GameObject saleButton;

	[SerializeField]
	private UILabel restTimeButtonLabel;

	[SerializeField]
	private BuyDiamondWindow buyDiamondWindow;

	[SerializeField]
	private BuyDiamondButton buyDiamondButtonDummy;

	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel beforeLabel;

	[SerializeField]
	private UILabel afterLabel;

	[SerializeField]
	private UILabel offLabel;

	[SerializeField]
	private UILabel restTimeLabel;

	[SerializeField]
	private UILabel dateLabel;

	[SerializeField]
	private UILabel successTitleLabel;

	[SerializeField]
	private List<UISprite> spriteList = new List<UISprite>();

	[SerializeField]
	private List<UILabel> nameList = new List<UILabel>();

	[SerializeField]
	private List<UILabel> numList = new List<UILabel>();

	private List<Vector3> defaultPosList = new List<Vector3>();

	/// <summary>
	/// Sprite y used by both the one-item and two-item layouts in UpdateSpriteAndLabel.
	/// </summary>
	private const float SpriteMinPosY = 120f;

	/// <summary>
	/// Name label offset in the two-item layout: the first name goes to +17.5 and the second to
	/// -17.5.
	/// </summary>
	private const float NameTwoPosY = 17.5f;

	/// <summary>
	/// Entry chosen by Check, or null when none matched. OpenSale, CheckDialog, BuyDiamond and
	/// SaveCheck dereference it, so they rely on Check having found a sale.
	/// </summary>
	private Mst_Sale sale;

	/// <summary>
	/// Stored countdown record for the chosen sale, or null. It is cleared after a diamond purchase
	/// so the countdown is not restored.
	/// </summary>
	private SaveData.SaleRestTime saleRestTime;

	/// <summary>
	/// Seconds left, measured at the server time last loaded. UpdateRestTime subtracts
	/// SaveData.instance.minusTime from it.
	/// </summary>
	private double restTime;

	/// <summary>
	/// The sale's after price. It is the diamond cost, and it is also written to the sale record
	/// and the purchase log.
	/// </summary>
	private int money;

	private bool dialogOpen;

	private List<ItemInfo> itemInfoList = new List<ItemInfo>();

	/// <summary>
	/// Keeps the start-up saleTime so CheckDialog can still save it when it runs later from
	/// ConnectSuccess.
	/// </summary>
	private int saleTimeTemp;

	/// <summary>
	/// Reset to 0 for each candidate. A repeating LoginNum1 condition sets it to the occurrence
	/// number, and it is stored in new sale rows and countdown records.
	/// </summary>
	private int identityNo;

	private List<Tbl_User_Item> userSaleList = new List<Tbl_User_Item>();

	/// <summary>
	/// Decides whether a forced sale dialog opens. It comes from CheckAndAddSaleRestTime for timed
	/// sales and from GetUserSaleFirst otherwise.
	/// </summary>
	private bool first;

	[SerializeField]
	private DiamondShop diamondShop;

	[SerializeField]
	private GameObject priceObject;

	[SerializeField]
	private GameObject purchaseObject;

	[SerializeField]
	private GameObject timeObject;

	[SerializeField]
	private UISprite diamondSprite;

	[SerializeField]
	private UILabel description;

	[SerializeField]
	private UILabel diamondNum;

	[SerializeField]
	private UILabel diamondPrice;

	/// <summary>
	/// Set once a product id is known. BuyDiamond then skips the diamond check and deduction,
	/// because it runs as the store purchase callback.
	/// </summary>
	private bool isPurchase;

	private string productId = string.Empty;

	/// <summary>
	/// One reward parsed from item_info; itemNum is the shown count, and itemNo is used as the
	/// amount when itemNum is not positive.
	/// </summary>
	public class ItemInfo {

		public BuyDiamondWindow.Category category;

		public int itemNo;

		public int itemNum;

		public ItemInfo(BuyDiamondWindow.Category category, int itemNo, int itemNum) {
			this.category = category;
			this.itemNo = itemNo;
			this.itemNum = itemNum;
		}
	}

	/// <summary>
	/// Values match the conditions_N fields, from 1 upward. NotExtension and Extension have no case
	/// in CheckConditions, so they pass through its default.
	/// </summary>
	private enum ConditionsType {
		/// <summary>累計ログイン日数.</summary>
		LoginNum1 = 1,
		/// <summary>ログインでの取得日数.</summary>
		LoginNum2,
		/// <summary>連続でログイン中の日数.</summary>
		LoginNum3,
		/// <summary>ユーザーレベルに達した.</summary>
		UserLevel,
		/// <summary>ミッション第◯章をクリア.</summary>
		StageNo,
		NotPurchase,
		OnePurchase,
		MorePurchase,
		JPOnly,
		NotJPOnly,
		NotExtension,
		Extension,
		AnimalCapacity,
		PlayTime,
		/// <summary>
		/// CheckConditions treats any condition of 0 or less, or of 99 or more, as met.
		/// </summary>
		Max = 99
	}

	/// <summary>
	/// Shape of the server response: insertTime is the user creation time and nowTime is the
	/// server's current time.
	/// </summary>
	[System.Serializable]
	public class MstSaleList {

		public List<Mst_Sale> mstSaleList;

		public System.DateTime insertTime;

		public System.DateTime nowTime;
	}

	/// <summary>
	/// In visit mode nothing is requested, so the sale button keeps its scene state.
	/// </summary>
	void Start() {
		if (VisitManager.VisitMode) {
			return;
		}

		// サーバーからセール情報を取得
		LoadMstSaleList();
	}

	private void Check() {
		// With no master data or no save data the sale button is hidden and nothing else runs.
		if (SaveData.instance == null || SaveData.instance.mstSaleList == null || SaveData.instance.mstSaleList.Count <= 0 || SaveData.instance.data == null) {
			SetSaleButton(false);
			return;
		}

		List<Mst_Sale> mstSaleList = SaveData.instance.mstSaleList;

		sale = null;

		// Reload the user's sale records here because the GetUserSale helpers read userSaleList.
		userSaleList = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Sale);
		saleRestTime = null;
		for (int i = 0, im = mstSaleList.Count; i < im; i++) {
			// Reset on each entry so a record read for a rejected entry is not kept for a later
			// one.
			saleRestTime = null;
			// マスター情報がない時
			if (mstSaleList[i] == null) {
				continue;
			}

			// バージョンが違う時
			if (mstSaleList[i].need_ver > 242) {
				continue;
			}

			// シーンが違う時
			if (mstSaleList[i].scene == 1 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Cage" || mstSaleList[i].scene == 2 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "StageSelect000") {
				continue;
			}

			// An entry that repeats (loop above 0) is skipped unless one of its three conditions
			// is LoginNum1.
			bool check = mstSaleList[i].conditions_1 != (int)ConditionsType.LoginNum1 &&
							mstSaleList[i].conditions_2 != (int)ConditionsType.LoginNum1 &&
							mstSaleList[i].conditions_3 != (int)ConditionsType.LoginNum1;

			// loopが0以上の時、一回しかセールが開催されない
			if (check && mstSaleList[i].loop > 0) {
				continue;
			}

			// A one-shot entry is skipped if it was bought, if its stored countdown is below zero,
			// or if its record's state01 is negative.
			if (mstSaleList[i].loop == 0) {
				// セールを購入していた時(一回のみ表示)
				if (GetUserSaleBuy(mstSaleList[i].id)) {
					continue;
				}

				// startTimeが存在して、開始時間が過ぎていたら飛ばす
				saleRestTime = SaveData.instance.GetSaleRestTime(mstSaleList[i].id);
				if (saleRestTime != null && saleRestTime.restTime < 0) {
					continue;
				}

				// DBにカウントがマイナスで登録してある場合、一回のみ表示なので飛ばす
				if (GetUserSaleTime(mstSaleList[i].id) < 0) {
					continue;
				}
			}

			// 表示回数を取る
			int loopNum = GetUserSaleLoopNum(mstSaleList[i].id) - 1;
			if (loopNum < 0) {
				loopNum = 0;
			}

			int loopDay = mstSaleList[i].loop;

			identityNo = 0;
			// All three conditions must pass, and the first passing entry in list order wins.
			if (CheckConditions(mstSaleList[i].conditions_1, mstSaleList[i].conditions_1_num, loopDay, loopNum) &&
				CheckConditions(mstSaleList[i].conditions_2, mstSaleList[i].conditions_2_num, loopDay, loopNum) &&
				CheckConditions(mstSaleList[i].conditions_3, mstSaleList[i].conditions_3_num, loopDay, loopNum)) {

				// 条件が当てはまっているとセールMSTに保存
				sale = mstSaleList[i];
				break;
			}
		}

		// 見つからなかった
		if (sale == null) {
			SetSaleButton(false);
			return;
		}

		for (int i = 0, l = spriteList.Count; i < l; i++) {
			if (spriteList[i] == null) {
				continue;
			}

			defaultPosList.Add(spriteList[i].transform.localPosition);
		}

		int off = 0;
		if (sale.before > 0) {
			// Example: before 1000 and after 700 give floor((1 - 0.7) * 100) = 30, shown as
			// "30%OFF"; before 0 leaves 0.
			off = Mathf.FloorToInt((1 - (float)sale.after / (float)sale.before) * 100);
		}

		// サーバーからとってきたアイテムデータ
		money = sale.after;
		beforeLabel.text = sale.before.ToString();
		afterLabel.text = sale.after.ToString();
		offLabel.text = off + "%OFF";

		// 期限内表示は使わない
		dateLabel.gameObject.SetActive(false);

		// 開催期限
		int saleTime = 0;

		// 表示するかどうかの判定
		if (saleRestTime == null && sale.sale_time > 0) {
			first = SaveData.instance.CheckAndAddSaleRestTime(sale.id, identityNo, sale.sale_time);
			saleRestTime = SaveData.instance.GetSaleRestTime(sale.id);
		}

		// 一回だけ表示するセールの時はセールMSTを見て、初回のみ表示か何度も表示するかを判断
		if (sale.sale_time <= 0) {
			first = GetUserSaleFirst(sale.id);
		}

		if (saleRestTime != null) {
			// セールが始まってる時はDBから復元して開催残り時間を予測
			saleTime = (int)saleRestTime.restTime;
		} else {
			// セール開始する前はセールMSTから残り時間を割り出す
			saleTime = sale.sale_time;
		}

		// A positive saleTime counts down from that many seconds, e.g. 3600 gives one hour.
		// Otherwise the time left is end_time minus the server time.
		TimeSpan restSpan = saleTime > 0 ? TimeSpan.FromSeconds(saleTime) : sale.end_time - SaveData.instance.serverNowTime;
		restTime = restSpan.TotalSeconds;
		UpdateRestTime();

		// item_info holds comma-separated entries of the form "category_itemNo_itemNum", e.g.
		// "1_5_10". Entries with fewer than three parts or an empty part are skipped.
		string[] info = sale.item_info.Split(',');
		string[] perce = null;
		bool isSuccess = false;
		int art = 0;
		int number = 0;
		int amount = 0;
		itemInfoList.Clear();
		if (info != null) {
			for (int i = 0, m = info.Length; i < m; i++) {
				if (string.IsNullOrEmpty(info[i])) {
					continue;
				}

				perce = info[i].Split('_');
				isSuccess = false;
				if (perce != null && perce.Length >= 3
					&& !string.IsNullOrEmpty(perce[0]) && !string.IsNullOrEmpty(perce[1]) && !string.IsNullOrEmpty(perce[2])) {

					isSuccess |= TryPerceInt(perce[0], out art);
					isSuccess |= TryPerceInt(perce[1], out number);
					isSuccess |= TryPerceInt(perce[2], out amount);
					if (isSuccess) {
						itemInfoList.Add(new ItemInfo((BuyDiamondWindow.Category)art, number, amount));
					}
				}
			}
		}

		// Hide every slot first; UpdateSpriteAndLabel shows only the slots that have a named item.
		for (int i = 0, l = spriteList.Count; i < l; i++) {
			if (spriteList.Count <= i || spriteList[i] == null || nameList.Count <= i || nameList[i] == null || numList.Count <= i || numList[i] == null) {
				continue;
			}

			spriteList[i].gameObject.SetActive(false);
			nameList[i].gameObject.SetActive(false);
			numList[i].gameObject.SetActive(false);
		}

		UpdateSpriteAndLabel();

		SetSaleButton(true);

		saleTimeTemp = saleTime;

		// SetProduct may hide the button while store info loads. In that case the dialog check
		// below is skipped and ConnectSuccess runs it later.
		SetProduct(sale.product_id);

		if (saleButton != null && saleButton.activeSelf) {
			CheckDialog();
		}
	}

	/// <summary>
	/// Saves a button-shown record each time. It opens the dialog only when the sale is forced and
	/// this is its first showing.
	/// </summary>
	private void CheckDialog() {
		// ダイアログ強制表示でやったことがない時
		if (sale.forcing == 1 && first) {
			// OpenSale前に保存しないと残り時間とかが更新されない
			SaveCheck(saleTimeTemp);
			OpenSale();

		} else {
			// OpenSale前に保存しないと残り時間とかが更新されない
			SaveCheck(saleTimeTemp);
		}
	}

	private void SaveCheck(int saleTime) {
		SaveUserSale(sale.id, false, true, false, saleTime);
	}

	/// <summary>
	/// Slot i shows item i, and a slot is hidden when the item has no name. Update calls this every
	/// frame, so positions are rewritten each frame. One item is centred at x 0, y 120 with its
	/// name at y 0.
	/// </summary>
	private void UpdateSpriteAndLabel() {
		// ItemInfoの数が1の時と2の時
		int count = itemInfoList.Count;
		for (int i = 0, m = itemInfoList.Count; i < m; i++) {
			if (itemInfoList[i] == null || spriteList.Count <= i || spriteList[i] == null || nameList.Count <= i || nameList[i] == null || numList.Count <= i || numList[i] == null) {
				continue;
			}

			string name = BuyDiamondWindow.GetItemNameCity(itemInfoList[i].category, itemInfoList[i].itemNo);
			bool active = !string.IsNullOrEmpty(name);

			spriteList[i].gameObject.SetActive(active);
			nameList[i].gameObject.SetActive(active);
			numList[i].gameObject.SetActive(active);

			if (active) {
				BuyDiamondWindow.SetSpriteName(spriteList[i], itemInfoList[i].category, itemInfoList[i].itemNo);
				nameList[i].text = name;

				if (itemInfoList[i].itemNum > 0) {
					numList[i].text = "x" + itemInfoList[i].itemNum;

				} else {
					numList[i].text = string.Empty;
				}

				// ItemInfoが1つだけの時は位置を変える
				if (count == 1) {
					Vector3 spritePos = spriteList[i].transform.localPosition;
					spritePos.x = 0;
					spritePos.y = SpriteMinPosY;
					spriteList[i].transform.localPosition = spritePos;

					Vector3 namePos = nameList[i].transform.localPosition;
					namePos.y = 0;
					nameList[i].transform.localPosition = namePos;

				} else if (count == 2) {
					// ItemInfoが2つの時は位置を戻す
					Vector3 spritePos = spriteList[i].transform.localPosition;
					spritePos.y = SpriteMinPosY;
					spriteList[i].transform.localPosition = spritePos;

					Vector3 namePos = nameList[i].transform.localPosition;
					namePos.y = NameTwoPosY * (i == 0 ? 1 : -1);
					nameList[i].transform.localPosition = namePos;
				}
			}
		}
	}

	/// <summary>
	/// The out value is 0 when the string is empty or does not parse.
	/// </summary>
	private static bool TryPerceInt(string str, out int @int) {
		@int = 0;
		if (!string.IsNullOrEmpty(str) && int.TryParse(str, out @int)) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// セールの条件をチェックする
	/// </summary>
	/// <param name="condition">条件ID</param>
	/// <param name="conditionNum">条件</param>
	/// <param name="loopDay">繰り返し表示</param>
	/// <param name="loopNum">繰り返し回数</param>
	private bool CheckConditions(int condition, int conditionNum, int loopDay, int loopNum) {
		// A missing or out-of-range condition does not block the sale.
		if (condition <= 0 || condition >= (int)ConditionsType.Max) {
			return true;
		}

		switch ((ConditionsType)condition) {
		case ConditionsType.LoginNum1:
		{
			// ユーザーDBの作成開始時刻からの日数を見る
			int day = (SaveData.instance.serverNowTime - SaveData.instance.userInsertTime).Days;
			// days + (repeat * n) 繰り返しセール表示
			if (loopDay > 0) {
				// 繰り返し回数がLoopNumより上の時は抜ける
				if (day < conditionNum + (loopDay * loopNum)) {
					return false;
				}

				// 累計ログインが開始日が同じで０回目もOK
				if ((day - conditionNum) % loopDay == 0) {
					identityNo = (day - conditionNum) / loopDay + 1;
					return true;

				} else {
					return false;
				}

			} else {
				// Without a repeat the sale shows only on exactly that day.
				return day == conditionNum;
			}
		}
		case ConditionsType.LoginNum2:
			// 累計ログイン日数を見る
			return SaveData.instance.data.totalLoginDay >= conditionNum;

		case ConditionsType.LoginNum3:
			// 連続で遊んだログイン回数を見る
			return SaveData.instance.data.continueLoginTotal >= conditionNum;

		case ConditionsType.UserLevel:
			// 現在のレベル >= セールMSTの条件 の時
			if (SaveData.instance.currentLevel != null) {
				return SaveData.instance.currentLevel.id >= conditionNum;
			} else {
				return false;
			}

		case ConditionsType.StageNo:
			// 次にクリアするステージが条件以上の場合
			return SaveData.instance.data.stageStars.Count >= (conditionNum - 1);

		case ConditionsType.NotPurchase:
			// 一回も購入したことがない時
			return SaveData.instance.data.isPurchase == 0;

		case ConditionsType.OnePurchase:
			// 一回課金したことがある時
			return SaveData.instance.data.isPurchase == 1;

		case ConditionsType.MorePurchase:
			// 課金数が条件以上の時
			return SaveData.instance.data.isPurchase >= conditionNum;

		case ConditionsType.JPOnly:
			// Globalの国コードが日本の時
			return Global.country.ToLower() == "jp";

		case ConditionsType.NotJPOnly:
			// Globalの国コードが日本以外の時
			return Global.country.ToLower() != "jp";

		case ConditionsType.AnimalCapacity:
			// アニマルキャパが条件以上の時
			return SaveData.instance.data.catCapacityCurrent >= conditionNum;

		case ConditionsType.PlayTime:
			// プレイ時間が条件以上の時
			return SaveData.instance.data.playTime >= conditionNum;

		default:
			return true;
		}
	}

	private void SetSaleButton(bool active) {
		if (saleButton == null) {
			return;
		}

        saleButton.SetActive(active);
	}

	/// <summary>
	/// Runs only while the sale button is visible. The countdown may close the sale, which hides
	/// the button and stops later frames.
	/// </summary>
	void Update() {
		if (saleButton == null || !saleButton.activeSelf) {
			return;
		}

		UpdateRestTime();

		UpdateSpriteAndLabel();

		// タイトル名
		titleLabel.text = MainManager.Japanese() ? "セール" : "Sale";
		if (sale != null) {
			string title = MainManager.Japanese() ? sale.title_jp : sale.title_en;
			if (!string.IsNullOrEmpty(title)) {
				titleLabel.text = title;
			}
		}

		UpdatePurchase();

		successTitleLabel.text = MainManager.Japanese() ? "購入しました！" : "Success";
	}

	private void UpdateRestTime() {
		if (SaveData.instance != null) {
			// minusTime is reset to 0 whenever new server time arrives, so it measures seconds
			// since that load.
			TimeSpan span = TimeSpan.FromSeconds(restTime - SaveData.instance.minusTime);
			if (span.Ticks <= 0) {
				CloseSale();
				return;
			}

			string timeStr = string.Empty;

			// One day or more shows whole days only, e.g. 2 days 5 hours shows "2Day" or "2日".
			if (span.Days > 0) {
				timeStr = span.Days + (MainManager.Japanese() ? "日" : "Day");
			} else {
				DateTime date = new DateTime();
				// Under a day, the span is added to DateTime's minimum value so HH:mm:ss
				// formatting can be used.
				timeStr = date.Add(span).ToString("HH:mm:ss");
			}

			restTimeLabel.text = (MainManager.Japanese() ? "残り " : string.Empty) + timeStr + (MainManager.Japanese() ? string.Empty : " left");

			restTimeButtonLabel.text = timeStr;
		}
	}

	/// <summary>
	/// Only the first opening on this instance is recorded as a dialog view (state10).
	/// </summary>
	public void OpenSale() {
		messageWindow.openFlag = true;

		// セール情報を保存
		if (!dialogOpen) {
			dialogOpen = true;
			SaveUserSale(sale.id, false, false, true);
		}
	}

	/// <summary>
	/// A sale with a product id buys through the store, loading store info first if it is missing;
	/// otherwise it buys with diamonds.
	/// </summary>
	public void Buy() {
		if (!string.IsNullOrEmpty(productId)) {
			if (DiamondShop.GetDiamondInfo(productId) != null) {
				Purchase();

			} else {
				CheckProduct(Purchase);
			}

		} else {
			BuyDiamond();
		}
	}

	/// <summary>
	/// Runs directly for diamond sales and as the store success callback for product sales.
	/// </summary>
	public void BuyDiamond() {
		// ダイヤがあるかチェック(※ダイヤは購入額そのもの)
		if (isPurchase || buyDiamondWindow.CheckCurrencyNum(BuyDiamondButton.CurrencyType.Diamond, money)) {
			// ダイヤでの購入時はここで消費する
			if (!isPurchase) {
				SaveData.instance.data.diamondPoint -= money;
			}

			List<int> categoryList = new List<int>();

			// Three category slots are logged, filled by the first three items in order; unused
			// slots stay 0.
			categoryList.Add(0);
			categoryList.Add(0);
			categoryList.Add(0);

			for (int i = 0, m = itemInfoList.Count; i < m; i++) {
				if (itemInfoList[i] == null) {
					continue;
				}

				// Example: itemNum 10 grants 10; itemNum 0 with itemNo 5 grants 5.
				int amount = itemInfoList[i].itemNum > 0 ? itemInfoList[i].itemNum : itemInfoList[i].itemNo;

				buyDiamondButtonDummy.AddItem(itemInfoList[i].category, amount);

				if (categoryList.Count > i) {
					categoryList[i] = (int)itemInfoList[i].category;
				}
			}

			// 購入ウィンドウを開く
			successWindow.openFlag = true;

			// セール情報を保存
			SaveUserSale(sale.id, true, false, false);

			// The balance before the purchase is rebuilt as the current balance plus money.
			BuyDiamondWindow.SendUserItemsData(85, 0, sale.id, categoryList[0], categoryList[1], categoryList[2], money, SaveData.instance.data.diamondPoint + money, SaveData.instance.data.diamondPoint);

			// DBから消す
			if (saleRestTime != null) {
				// The countdown record is removed with the sale marked bought.
				SaveData.instance.RemoveSaleRestTime(saleRestTime.id, true);
				saleRestTime = null;
			}

		} else {
			// ダイヤが足りなかったら、ダイヤショップを見せる
			diamondShop.OpenOrConnect();
		}
	}

	/// <summary>
	/// Hides the sale button too, so Update stops driving the countdown.
	/// </summary>
	public void CloseSale() {
		messageWindow.openFlag = false;
		successWindow.openFlag = false;

		SetSaleButton(false);
	}

	/// <summary>
	/// Only the first record with a matching item_id is checked; a positive use_flag means the sale
	/// was bought.
	/// </summary>
	public bool GetUserSaleBuy(int id) {
		if (userSaleList == null) {
			return false;
		}

		for (int i = 0, l = userSaleList.Count; i < l; i++) {
			if (userSaleList[i] == null) {
				continue;
			}

			if (userSaleList[i].item_id == id) {
				return userSaleList[i].use_flag > 0;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns state01 of the first matching record, or 0 when there is no record.
	/// </summary>
	public int GetUserSaleTime(int id) {
		if (userSaleList == null) {
			return 0;
		}

		for (int i = 0, l = userSaleList.Count; i < l; i++) {
			if (userSaleList[i] == null) {
				continue;
			}

			if (userSaleList[i].item_id == id) {
				return userSaleList[i].state01;
			}
		}

		return 0;
	}

	/// <summary>
	/// True when no record exists for the id, or when the list is null.
	/// </summary>
	public bool GetUserSaleFirst(int id) {
		if (userSaleList == null) {
			return true;
		}

		for (int i = 0, l = userSaleList.Count; i < l; i++) {
			if (userSaleList[i] == null) {
				continue;
			}

			if (userSaleList[i].item_id == id) {
				return false;
			}
		}

		return true;
	}

	public int GetUserSaleLoopNum(int id) {
		if (userSaleList == null) {
			return 0;
		}

		for (int i = 0, l = userSaleList.Count; i < l; i++) {
			if (userSaleList[i] == null) {
				continue;
			}

			if (userSaleList[i].item_id == id) {
				// 表示した回数
				if (userSaleList[i].state03 < 0) {
					return 0;

				} else {
					return userSaleList[i].state03;
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Reloads the records before searching so it updates the current row. A null list saves
	/// nothing.
	/// </summary>
	public void SaveUserSale(int id, bool buy, bool button, bool dialog, int saleTime = 0) {
		userSaleList = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Sale);
		if (userSaleList == null) {
			return;
		}

		Tbl_User_Item targetSaleData = null;
		for (int i = 0, m = userSaleList.Count; i < m; i++) {
			if (userSaleList[i] == null) {
				continue;
			}

			if (userSaleList[i].item_id == id) {
				targetSaleData = userSaleList[i];
				break;
			}
		}

		if (targetSaleData == null) {
			// A new row stores saleTime twice, identityNo, the price, the scene number, and the
			// buy, button and dialog flags as 1 or 0.
			SaveData.instance.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Sale, id, saleTime, saleTime, identityNo, 0, 0, money, GetSceneNo(), buy ? 1 : 0, button ? 1 : 0, dialog ? 1 : 0, ORMAccess.UseFlagType.Get);

		} else {
			targetSaleData.state06 = money;
			targetSaleData.state07 = GetSceneNo();
			// 購入済み
			if (buy) {
				// use_flag counts purchases: a value of 0 or less becomes 1, otherwise it goes up
				// by one.
				if (targetSaleData.use_flag <= 0) {
					targetSaleData.use_flag = 1;
				} else {
					targetSaleData.use_flag += 1;
				}
			}

			// state09 counts button showings and state10 counts dialog openings.
			targetSaleData.state09 += button ? 1 : 0;
			targetSaleData.state10 += dialog ? 1 : 0;

			SaveData.instance.oRMAccess.UpdateDataItemOrder(targetSaleData);
		}
	}

	private int GetSceneNo() {
		// Any scene other than Cage maps to 2, matching the master scene values.
		return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Cage" ? 1 : 2;
	}

	private void LoadMstSaleList() {
		// The failure callback is empty, so a failed request never runs Check.
		JsonOperation jsonOperation = JsonManager.Create(URL.LoadMstSale, LoadMstSaleListSuccess,
			r => {
			},	null, "device_id", Global.deviceId);
		jsonOperation.Start();
	}

	private void LoadMstSaleListSuccess(JsonOperation jo) {
		MstSaleList mstSaleCache = jo.GetJson<SaleManager.MstSaleList>();
		if (SaveData.instance != null && mstSaleCache != null) {
			// 取得したセールマスターをセーブデータに保存
			if (mstSaleCache.mstSaleList != null && mstSaleCache.mstSaleList.Count > 0) {
				// The stored list is replaced only when the response has entries, so an empty
				// response keeps the old list.
				SaveData.instance.mstSaleList.Clear();
				SaveData.instance.mstSaleList.AddRange(mstSaleCache.mstSaleList);
			}
			SaveData.instance.userInsertTime = mstSaleCache.insertTime;
			SaveData.instance.serverNowTime = mstSaleCache.nowTime;
			// minusTime restarts at 0 because restTime will be measured from the new server time.
			SaveData.instance.minusTime = 0;
			Check();
		}
	}

	private void Purchase() {
		// BuyDiamond is the success callback, so items are granted only after the store reports a
		// purchase.
		MainManager.instance.Purchase(productId, true, BuyDiamond);
	}

	/// <summary>
	/// Past the early return productId is not empty, so the off label and price are hidden and the
	/// purchase widget is shown.
	/// </summary>
	private void SetProduct(string productId) {
		diamondPrice.text = MainManager.Japanese(true) ? "買う" : "Buy";

		if (string.IsNullOrEmpty(productId)) {
			return;
		}

		this.productId = productId;

		CheckProduct(ConnectSuccess);

		bool isDiamond = !string.IsNullOrEmpty(productId);
		offLabel.gameObject.SetActive(!isDiamond);
		priceObject.SetActive(!isDiamond);
		purchaseObject.SetActive(isDiamond);

		timeObject.transform.localPosition = Vector3.down * 302;

		isPurchase = true;
	}

	/// <summary>
	/// Only when store info for the product is missing: it connects with the given callback and
	/// hides the button until then.
	/// </summary>
	private void CheckProduct(System.Action connnectActionSuccess) {
		if (diamondShop != null && ! string.IsNullOrEmpty(productId) && DiamondShop.GetDiamondInfo(productId) == null) {
			diamondShop.ConnectSelect(false, connnectActionSuccess);
			SetSaleButton(false);
		}
	}

	/// <summary>
	/// Runs after store info loads and repeats the dialog check that Check skipped while the button
	/// was hidden.
	/// </summary>
	private void ConnectSuccess() {
		CheckDialog();
		SetSaleButton(true);
	}

	/// <summary>
	/// Draws nothing until the store info for productId has loaded.
	/// </summary>
	private void UpdatePurchase() {
		if (isPurchase == false) {
			return;
		}

		DiamondShop.DiamondInfo diamondInfo = DiamondShop.GetDiamondInfo(productId);
		if (diamondInfo == null) {
			return;
		}

        diamondSprite.spriteName = diamondInfo.itemSpriteName;
		// Japanese text and yen prices are shown only when the country code is exactly "JP".
		description.text = Global.country == "JP" ? diamondInfo.descriptionJP : diamondInfo.descriptionEN;
		diamondNum.text = "x" + diamondInfo.num;
		diamondPrice.text = Global.country == "JP" ? "￥" + diamondInfo.valueJP : "＄" + diamondInfo.valueEN;
	}
}
