/*
 * Drives one cat icon in the cage window. Each frame it turns drag scrolling off while the status
 * window is open, grows the heart by the select window's shared heart offset, and greys icons too
 * small to pair. SelectCat routes a tap by state: a locked cat shows its description or a purchase
 * prompt, useFlag -2 opens communication, coupling mode adds or removes the cat from a two-slot
 * pair, -3 or -4 reports mixing, and otherwise the cage switches to this cat.
 */
using UnityEngine;

/// <summary>
/// ケージウィンド内のアイコン猫クラス
/// </summary>
public class CatIcon : MonoBehaviour
{
	[SerializeField]
	public CageManager cageManager;
	[SerializeField]
	public CatManager catManager;
	
	[SerializeField]
	public UIDragScrollView dragContents;
	[SerializeField]
	public UISprite iconSprite;
	[SerializeField]
	public UISprite checkSprite;
	[SerializeField]
	public UISprite heartSprite;
	[SerializeField]
	public UISprite lockSprite;
	[SerializeField]
	public UISprite babySprite;
	[SerializeField]
	public UISprite loveSprite;
	[SerializeField]
	public UILabel nameLabel;
	
	/// <summary>
	/// The values -2, -3 and -4 pick special tap behaviour in SelectCat; any other value falls
	/// through to changing the cage's cat.
	/// </summary>
	public int useFlag;
	
	public Vector3 defaultHeartScale;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// Captured once so the per-frame offset is added to the original scale instead of
		// compounding every frame.
		this.defaultHeartScale = this.heartSprite.transform.localScale;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// Dragging is off while the status window is open, and also whenever cageManager is unset.
		this.dragContents.enabled = this.cageManager && !this.cageManager.catStatusWindow.catStatusWindow.openFlag;

		if (this.heartSprite.gameObject.activeSelf) {
			this.heartSprite.transform.localScale = this.defaultHeartScale + this.cageManager.catSelectWindow.heartScale;
		}

		// カップリング中で、小さすぎる時はグレーに
		if (!this.lockSprite.gameObject.activeSelf) {
			// Only unlocked icons are recoloured, so a locked icon keeps its current colour.
			if (this.cageManager.catSelectWindow.couplingFlag && this.catManager.scale < 1.0f) {
				this.iconSprite.color = Color.grey;
			} else {
				this.iconSprite.color = Color.white;
			}
		}
	}

	/// <summary>
	/// 猫のアイコン選択した時
	/// </summary>
	public void SelectCat()
	{
		if (this.cageManager && this.cageManager.catStatusWindow.catStatusWindow.openFlag) {
			return;
		}
		
		//鍵マークが付いている猫は選択できない
		if (this.lockSprite.gameObject.activeSelf) {

			string description = string.Empty;
			
			Mst_Cat cat = SaveData.instance.SearchCat(this.catManager.catNo);
			// A locked cat that is missing from the save data ignores the tap.
			if(cat == null){
				return;
			}
			
			if(MainManager.instance.GetLanguageIsJapanese(false)){
				description = cat.description;
			}else{
				description = cat.description_en;
			}

			//花魁にゃんこの時
			if(cat.stage_no == -2){
				if(this.cageManager.catSelectWindow.catBuyButton != null){
					// The product id and diamond item type are parsed from the cat number, so cat
					// 12 gives "cat12" and "Cat12"; Enum.Parse throws if no such member exists.
					this.cageManager.catSelectWindow.catBuyButton.BillingProductId = (BillingProductId)BillingProductId.Parse(typeof(BillingProductId), "cat" + this.catManager.catNo);
					this.cageManager.catSelectWindow.diamondButton.itemType = (BuyDiamondButton.ItemType)BuyDiamondButton.ItemType.Parse(typeof(BuyDiamondButton.ItemType), "Cat" + this.catManager.catNo);
				}
				//値段表示
				this.cageManager.catSelectWindow.valueLabel.text = MainManager.instance.GetLanguageIsJapanese(true)? "￥99" : "＄0.99";
				//購入画面表示
				this.cageManager.DispCatOpenDescription(MainManager.instance.GetLanguageIsJapanese(true)?"にゃんこと交換しますか？":"Buy new cat?", true);
			//花魁にゃんこではない時
			}else{
				//猫の説明を表示
				this.cageManager.DispCatOpenDescription(description, false);
			}
		
		//ひよこ育て中の場合
		}else if(this.useFlag == -2){

			// Scale is sent as a whole percentage, so 0.75 becomes 75.
			this.cageManager.CatOpenCommunication(catManager.catNo, catManager.identityNo, (int)(catManager.scale*100.0f));

		//カップリング時に複数選んでいた時
		}else if(this.cageManager.catSelectWindow.couplingFlag){
			
			// Cats below full scale cannot be paired, which matches the grey tint set in Update.
			if(this.catManager.scale < 1.0f){
				return;
			}
			
			//選択済みの猫をもう一度選んだ場合
			if(this.heartSprite.gameObject.activeSelf){

				//ハート消す
				this.cageManager.catSelectWindow.RemoveCouplingCatArray(this);

				this.heartSprite.gameObject.SetActive(false);

			//猫が２匹未満選択されている場合
			} else if (this.cageManager.catSelectWindow.couplingCatList[0] == null ||
			           this.cageManager.catSelectWindow.couplingCatList[1] == null) {
				// ハートを出す。二匹未満の時は猫を選択できる。
				this.heartSprite.gameObject.SetActive(true);

				this.cageManager.catSelectWindow.AddCouplingCatArray(this);
			} else {
				this.cageManager.DispCatOpenDescription(MainManager.instance.GetLanguageIsJapanese(false)?"二匹までだよ！":"Up to two cats!", false);
			}

		//ケージ内の猫のアイコンが選択されたとき
		}else if(this.useFlag == -3 || this.useFlag == -4){
			this.cageManager.DispCatOpenDescription(MainManager.instance.GetLanguageIsJapanese(false)?"ミックス中だよ！":"Coupling!", false);
		}else{
			// Home info is flagged for update only when ChangeCatAtlas reports success.
			if(this.cageManager.ChangeCatAtlas(this.catManager.catNo, this.catManager.identityNo, this.catManager.scale)){
				MainManager.instance.updateUserOuchiInfo = true;
			}
		}
	}
	
}
