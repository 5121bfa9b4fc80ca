/*
 * Places one furniture piece of itemType in the room and keeps its sprite and saved position in
 * step. Start runs Init, which takes the item and its position from the visited room in visit
 * mode, or else from the Cage1 row in the local database. It then runs ChangeSprite, which shows
 * or hides the object and saves the position back. SetRotate can make a ball spin by a fixed angle
 * each frame.
 */
using UnityEngine;

/// <summary>
/// 部屋の家具(ベッド、爪とぎ、床、カーテン、壁、窓、マット、ボール、スタンド、ソファー、すべり台)
/// 置いている家具をデータベース(訪問中は訪問先の部屋)から読んで、置いた位置に戻す
/// </summary>
public class FurnitureManager : MonoBehaviour
{
	public ORMAccess.CategoryType itemType;
	public int itemNo = -1;
	public UISprite itemSprite;
	// ねこちゃんが使っている間消すスプライト
	public UISprite useHideSprite;
	public UIPanel panel;
	public BoxCollider boxCollider;
	public StationaryMove stationaryMove;

	// ボールの回転
	private bool rotateFlag;
	private float rotateSpeed;

	void Start()
	{
		Init();
		ChangeSprite(itemNo);
	}

	void Update()
	{
		if (rotateFlag)
		{
			itemSprite.transform.localEulerAngles += new Vector3(0f, 0f, rotateSpeed);
		}
	}

	public void Init()
	{
		if (stationaryMove != null)
		{
			stationaryMove.cageManager = FindObjectOfType<CageManager>();
		}

		if (VisitManager.VisitMode)
		{
			VisitManager.Item item = VisitManager.GetItemInfo(itemType);
			itemNo = item != null ? item.id : -1;
			if (item != null && item.x != VisitManager.NoPosition)
			{
				SetPosition(item.x, item.y);
			}
		}
		else
		{
			Tbl_User_Item item = SaveData.instance.oRMAccess.GetDataItemOne(itemType, ORMAccess.UseFlagType.Cage1);
			itemNo = item != null ? item.item_id : -1;
			// state05がNoneならまだ動かしていないので最初の位置のまま
			if (item != null && item.state05 != (int)Item.CancelType.None)
			{
				SetPosition(item.state01, item.state02);
			}
		}
	}

	void SetPosition(int x, int y)
	{
		transform.localPosition = new Vector3(x, y, transform.localPosition.z);
	}

	// 位置をstate01, state02に保存する
	public void UpdatePositionDatabase()
	{
		// Nothing is written while visiting or when there is no item; the rounded position is
		// saved with CancelType.Old, so the next Init restores it.
		if (VisitManager.VisitMode || itemNo == -1)
		{
			return;
		}

		Vector3 pos = transform.localPosition;
		SaveData.instance.oRMAccess.UpdateDataItem(itemType, itemNo, (int)ORMAccess.UseFlagType.Cage1, ORMAccess.UseFlagType.Cage1, Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y), (int)Item.CancelType.Old);
	}

	public void ChangeSprite(int itemNo)
	{
		this.itemNo = itemNo;
		gameObject.SetActive(itemNo != -1);
		// The category is offset from Cat by itemType, so an itemType of value 1 maps to
		// Category.Cat and value 2 to the category after it.
		itemSprite.spriteName = BuyDiamondWindow.GetItemSpriteName((BuyDiamondWindow.Category)((int)itemType + (int)BuyDiamondWindow.Category.Cat - 1), itemNo);
		itemSprite.MakePixelPerfect();
		UpdatePositionDatabase();
	}

	public void SetRotate(bool rotateFlag, float rotateSpeed)
	{
		this.rotateFlag = rotateFlag;
		this.rotateSpeed = rotateSpeed;
	}
}
