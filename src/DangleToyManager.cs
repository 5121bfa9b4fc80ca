/*
 * Swings a hanging toy for a cat. Start picks the toy id from visit or saved data, then
 * ChangeSprite sets both sprites. Shake stores the cat and turns the collider off. Update rotates
 * rotCenterObject until the timer reaches shakeTime or the cat is gone, then turns the collider
 * back on.
 */
using UnityEngine;

public class DangleToyManager : FurnitureManager
{
	public UISprite toySprite;
	public GameObject dangleToyObject;
	public GameObject rotCenterObject;

	/// <summary>
	/// A value of -1 means no toy, and ChangeToySprite then hides toySprite.
	/// </summary>
	private int toyNo = 1;


	public CatManager catManager;

	public bool shakeFlag;
	public float shakeTimer;
	public float shakeTime = 3.0f;
	public float shakeNum = 4.0f;

	public float rotAmplitude = 30.0F;

	public bool jumpFlag;


	private void OnEnable()
	{
		this.catManager = null;

		this.rotCenterObject.transform.eulerAngles = new Vector3( 0.0f, 0.0f, 0.0f );
		this.shakeTimer = this.shakeTime;
		this.shakeFlag = false;
		this.stationaryMove.boxCollider.enabled = true;
	}


	private void OnDisable()
	{
		if ( this.catManager != null )
		{
			this.catManager.ChangeMotion( CatManager.MotionType.None );
			this.catManager = null;
		}
	}


	private void Start()
	{
		this.Init();

		if ( VisitManager.VisitMode )
		{
			var item = VisitManager.GetItemInfo( ORMAccess.CategoryType.Toy );
			this.toyNo = item != null ? item.id : -1;
		}
		else
		{
			Tbl_User_Item item = SaveData.instance.oRMAccess.GetDataItemOne( ORMAccess.CategoryType.Toy, ORMAccess.UseFlagType.Cage1 );
			this.toyNo = item != null ? item.item_id : -1;
		}

		this.ChangeSprite( this.itemNo );
	}


	private void Update()
	{
		if ( !this.shakeFlag )
		{
			return;
		}

		this.shakeTimer += Time.deltaTime;
		
		if ( this.shakeTimer >= this.shakeTime ||
			this.catManager == null ||
			!this.catManager.gameObject.activeSelf )
		{
			this.shakeTimer = this.shakeTime;
			this.shakeFlag = false;
			this.catManager = null;
			this.stationaryMove.boxCollider.enabled = true;
		}


		if ( this.jumpFlag )
		{
			// A jump delays the swing. With the defaults 3 and 4 it waits until the timer passes 3
			// / 4 * 0.5 = 0.375 s, then restarts the timer at 0 so the full swing follows.
			if ( this.shakeTimer <= this.shakeTime / this.shakeNum * 0.5f )
			{
				return;
			}

			this.shakeTimer = 0.0f;
			this.jumpFlag = false;
		}


		// With the defaults the angle is -|sin(t / 3 * 4π)| * 30, so the toy tips one way and back
		// four times in 3 s. When the timer is pinned to 3 at the end, the angle comes back to
		// about 0.
		this.rotCenterObject.transform.eulerAngles 
			= Vector3.forward * -Mathf.Abs( Mathf.Sin( this.shakeTimer / this.shakeTime * this.shakeNum * Mathf.PI ) * this.rotAmplitude );
	}


	public void ChangeSprite( int itemNo )
	{
		this.itemNo = itemNo;
		this.dangleToyObject.SetActive( itemNo != -1 );
		this.itemSprite.spriteName = BuyDiamondWindow.GetItemSpriteName( BuyDiamondWindow.Category.Dangle, itemNo );

		this.ChangeToySprite( this.toyNo );

		this.UpdatePositionDatabase();
	}


	public void ChangeToySprite( int toyNo )
	{
		this.toyNo = toyNo;
		this.toySprite.gameObject.SetActive( toyNo != -1 );
		this.toySprite.spriteName = BuyDiamondWindow.GetItemSpriteName( BuyDiamondWindow.Category.Toy, toyNo );
	}


	private void TouchEventDown()
	{}


	public void Shake( bool jumpFlag, CatManager catManager )
	{
		// Calls made while a swing is running are ignored, so the first cat keeps the toy until
		// the swing ends.
		if ( this.shakeFlag )
		{
			return;
		}

		this.shakeFlag = true;
		this.shakeTimer = 0.0f;
		
		this.jumpFlag = jumpFlag;

		this.catManager = catManager;
		this.stationaryMove.boxCollider.enabled = false;
	}
}
