/*
 * Lets the player long-press an object to pick it up, drag it with the first touch, and fling it
 * so it slides and bounces inside rectangular walls. TouchEvent messages start it:
 * TouchEventStationary calls that add up to CatchLimit seconds set catchFlag. After that,
 * UpdateTouch moves the object to the touch each frame and keeps the last ten per-frame
 * displacements. On release those become a clamped velocity and throw duration, which UpdateThrow
 * uses while throwFlag is set, applying inertia, gravity and wall bounces. TouchEventDown also
 * detects a second tap within DoubleTouchForgiveTime and passes it to cageManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using M50Settings;

/// <summary>
/// スプライトをタッチした管理をしているスクリプト
/// </summary>
public class StationaryMove : MonoBehaviour
{
	/// <summary>
	/// Bit flags, so one wall check can report a horizontal and a vertical hit together, for
	/// example Left | Up in a corner.
	/// </summary>
	public enum CollisionType
	{
		None	= 0,
		Up		= 1 << 0,
		Down	= 1 << 1,
		Left	= 1 << 2,
		Right	= 1 << 3,
	}

    [HideInInspector]
    public CageManager cageManager;
    public FurnitureManager furnitureManager;

    public Camera camera;
    public BoxCollider boxCollider;
    public List<GameObject> moveObjectList;

    public List<UISprite> stationarySpriteList;

    bool touchFlag;
    float noneTouchTime;
    /// <summary>
    /// Window for a second tap: touchFlag is set on the first down, and Update clears it once this
    /// many seconds have passed, whether or not the finger was lifted.
    /// </summary>
    const float DoubleTouchForgiveTime = 0.5f;

    public Action<Vector3> catchAction;
    public Action<Vector3> throwAction;
    public Action<Vector3> stopAction;

    public float ThrowTimeRatio = 5f;
    public float ThrowTimeMin = 0.2f;
    public float ThrowTimeMax = 2f;
    public float ThrowPower = 10f;
    public float ThrowInertia = 0.95f;
    public float ThrowGravity = 0.98f;
    public float ThrowVelocityMaxX = 100f;
    public float ThrowVelocityMaxY = 100f;

    [HideInInspector]
    public bool throwFlag = false;
    [HideInInspector]
    public float throwTimer = 0f;

    [HideInInspector]
    public Vector3 velocity;

	/// <summary>
	/// Rolling window of recent per-frame drag displacements, capped at DeltaPositionNum with the
	/// oldest dropped first, and summed into the throw velocity on release.
	/// </summary>
	List<Vector3> deltaPositionList = new List<Vector3>();
	const int DeltaPositionNum = 10;

	Vector3 pos;
    Touch touch;

    [HideInInspector]
    public bool catchFlag = false;

    float count = 0;
    const float CatchLimit = 0.6f;

    Vector3 catchPos;
    Vector3 touchPos;

	public float WallYTopGap = 100f;
	public float WallYUnderGap = 100f;

    public const float WallX = 240f;
    public const float WallY = 400f;

    float wallX;
    float wallY;
    float wallYTopGap;
    float wallYUnderGap;

	public float wallXLeftGap;
	public float wallXRightGap;

    /// <summary>
    /// Half of the collider's longer side, so the whole object stays inside the walls rather than
    /// just its centre.
    /// </summary>
    float scaleHalf;
    public bool nonWall = false;

    bool init = false;

    // Use this for initialization
    void Start()
    {

        Init(false);

        InitWall();

        // Start runs once per component, so each instance is added to moveItemList once.
        cageManager.moveItemList.Add(this);
    }

    void Init(bool touchFlag)
    {
        this.touchFlag = touchFlag;
        this.noneTouchTime = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (this.touchFlag)
        {
            this.noneTouchTime += Time.deltaTime;

            if (this.noneTouchTime >= StationaryMove.DoubleTouchForgiveTime)
            {
                Init(false);
            }
        }
        UpdateTouch();
        UpdateThrow();
    }

    void UpdateTouch()
    {
        // Dragging only happens while caught, and not in visit mode unless the item is a toy.
        if (!catchFlag || VisitMode())
        {
            return;
        }

        pos = Vector3.zero;
        bool tapCheck = false;
        bool touchEnd = false;

        if (Input.touchCount > 0)
        {
            touch = Input.GetTouch(0); // 最初のタッチ
            pos = touch.position;
            tapCheck = true;

            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                touchEnd = true;
            }
            else if (touch.phase == TouchPhase.Began)
            {
                // 消去処理
                deltaPositionList.Clear();
            }
        }
        
        if (tapCheck)
        {
            Vector3 position = gameObject.transform.localPosition;

            // カメラのスクリーン座標からワールド座標に変換
            this.gameObject.transform.position = camera.ScreenToWorldPoint(pos);

            // This frame's displacement in local space, with z zeroed so depth never enters the
            // throw.
            velocity = gameObject.transform.localPosition - position;
            velocity.z = 0f;

            if (deltaPositionList.Count < DeltaPositionNum)// 最大10上のやつ
            {
                deltaPositionList.Add(velocity);
            }
            else
            {
                deltaPositionList.RemoveAt(0);
                deltaPositionList.Add(velocity);
            }

            if (touchEnd)
            {
                // velocity already holds this frame's displacement, so the stored deltas are added
                // on top before each axis is clamped to its maximum.
                for (int i = 0, iNum = this.deltaPositionList.Count; i < iNum; i++)
                {
                    this.velocity += deltaPositionList[i];
                }

                if (this.velocity.x > ThrowVelocityMaxX)
                {
                    this.velocity.x = ThrowVelocityMaxX;
                }
                else if (this.velocity.x < -ThrowVelocityMaxX)
                {
                    this.velocity.x = -ThrowVelocityMaxX;
                }

                if (this.velocity.y > ThrowVelocityMaxY)
                {
                    this.velocity.y = ThrowVelocityMaxY;
                }
                else if (this.velocity.y < -ThrowVelocityMaxY)
                {
                    this.velocity.y = -ThrowVelocityMaxY;
                }
                
                // Duration scales with the mean of both axes' fractions of their limits: with the
                // defaults, velocity (50, 100) gives 5 * (0.5 + 1) * 0.5 = 3.75, clamped to 2;
                // velocity (5, 0) gives 0.125, raised to 0.2.
                this.throwTimer = ThrowTimeRatio * ((Mathf.Abs(this.velocity.x) / ThrowVelocityMaxX + Mathf.Abs(this.velocity.y) / ThrowVelocityMaxY) * 0.5f);

                if (this.throwTimer < ThrowTimeMin)
                {
                    this.throwTimer = ThrowTimeMin;
                }
                else if (this.throwTimer > ThrowTimeMax)
                {
                    this.throwTimer = ThrowTimeMax;
                }

                UpdatePositionDatabase();
            }
            else
            {
                this.throwTimer = 0f;
                this.velocity = Vector3.zero;
            }
            
            pos = gameObject.transform.localPosition;

            // The previous local z is restored so only x and y follow the finger.
            pos.z = position.z;

            gameObject.transform.localPosition = pos;

            // On the release frame of a throw the wall check is skipped here; UpdateThrow checks
            // the walls while the throw runs.
            if (!touchEnd || !throwFlag)
            {
                CheckCollisionWall();
            }
            
            if (this.catchAction != null)
            {
                // Listeners get the absolute local position during a throw, and otherwise only
                // this frame's displacement.
                if (throwFlag)
                {
                    this.catchAction(this.gameObject.transform.localPosition);
                }
                else
                {
                    this.catchAction(this.gameObject.transform.localPosition - position);
                }
            }
        }
        else
        {
            // With no touch the catch ends and sprites return to full opacity, so a release ends
            // catch mode one frame after Ended is seen.
            InitStationary();
        }
    }
    
    void UpdateThrow()
    {
        if (!throwFlag)
        {
            return;
        }
        if (this.throwTimer > 0)
        {
            this.throwTimer -= Time.deltaTime;

            this.transform.localPosition += this.velocity * Time.deltaTime * ThrowPower;

            CollisionType result = CheckCollisionWall();

            // A wall hit flips the matching axis so the object bounces; CheckCollisionWall has
            // already clamped it back inside.
            if (result.HasFlag(CollisionType.Left) || result.HasFlag(CollisionType.Right))
            {
                this.velocity.x = -this.velocity.x;
            }

            if (result.HasFlag(CollisionType.Up) || result.HasFlag(CollisionType.Down))
            {
                this.velocity.y = -this.velocity.y;
            }
            
            this.velocity.x *= ThrowInertia;
            this.velocity.y *= ThrowInertia;
            // Gravity is subtracted after damping, once per frame regardless of frame time: y = 10
            // becomes 10 * 0.95 - 0.98 = 8.52.
            this.velocity.y -= ThrowGravity;

            if (this.throwTimer <= 0)
            {
                this.throwTimer = 0;

                this.velocity = Vector3.zero;
                
                if (this.stopAction != null)
                {
                    this.stopAction(this.gameObject.transform.localPosition);
                }
            }
            else if (this.throwAction != null)
            {
                Vector3 position = this.gameObject.transform.localPosition;
                // For throwAction listeners, z carries the horizontal velocity instead of depth.
                position.z = velocity.x;
                this.throwAction(position);
            }
        }
    }

	void TouchEventDown()
	{
		count = 0;
		if (cageManager.CheckWindowOpen())
		{
			return;
		}

		if (touchFlag)
		{
			// 2回目かかくにん
			pos = Vector3.zero;

			if (Input.touchCount > 0)
			{
				touch = Input.GetTouch(0); // 最初のタッチ
				pos = touch.position;
			}

			// Fixed depth of 10 for the conversion through catCamera; the result is then put into
			// that camera's local space and flattened to z = 0.
			pos.z = 10;
	
			// カメラのスクリーン座標からワールド座標に変換
			pos = cageManager.catCamera.ScreenToWorldPoint(pos);

			pos = cageManager.catCamera.transform.InverseTransformPoint(pos);

			pos.z = 0;

			cageManager.DoubleTouch(pos);

			Init(false);
		}
		else
		{
			Init(true);
		}
	}

	void TouchEventMove()
	{
	}

	void TouchEventUp()
	{
	}

    void UpdatePositionDatabase()
    {
        if (furnitureManager != null && catchFlag)
        {
            
            // Clamps before the database update so the saved position lies inside the walls.
            MainManager.instance.updateUserOuchiInfo = true;

            CheckCollisionWall();

            furnitureManager.UpdatePositionDatabase();
        }
    }

    void TouchEventStationary()
    {
        // Catching is blocked while already caught, while the cage manager reports an open window
        // or a caught cat or item, or in visit mode; each of these resets the timer.
        if (catchFlag ||
            cageManager.CheckWindowOpen() ||
            cageManager.CheckCatsCatch() ||
            cageManager.CheckItemCatch() ||
            VisitMode())
        {
            count = 0;
            return;
        }
        // Adds up per Stationary message; TouchEventMove is empty, so Move messages leave count
        // unchanged, and only Down or a blocking condition resets it.
        count += Time.deltaTime;

        if (count >= CatchLimit)
        {
            SetStationary();
        }
    }

    void SetStationary()
    {
        count = 0;

        catchFlag = true;

        for (int i = 0, iNum = this.stationarySpriteList.Count; i < iNum; i++)
        {
            if (this.stationarySpriteList[i] == null)
            { continue; }
            // Half opacity marks the caught state; null entries in the list are skipped.
            this.stationarySpriteList[i].alpha = 0.5f;
        }

        this.catchPos = Vector3.zero;

        if (Input.touchCount > 0)
        {
            touch = Input.GetTouch(0); // 最初のタッチ
            this.catchPos = touchPos = touch.position;
        }
    }

    public void InitStationary()
    {
        count = 0;

        this.catchFlag = false;

        for (int i = 0, iNum = this.stationarySpriteList.Count; i < iNum; i++)
        {
            if (this.stationarySpriteList[i] == null)
            { continue; }
            stationarySpriteList[i].alpha = 1f;
        }
    }

    public void InitWall()
    {
        // Runs once per instance and only sets walls in the scene named Cage; InitWallReset
        // applies the same values without either check.
        if (this.init)
        {
            return;
        }
        this.init = true;

        if (SceneManager.GetActiveScene().name == "Cage")
        {
            InitWall(StationaryMove.WallX, StationaryMove.WallY, this.WallYTopGap, this.WallYUnderGap);
        }
    }

    public void InitWallReset()
    {
        InitWall(StationaryMove.WallX, StationaryMove.WallY, this.WallYTopGap, this.WallYUnderGap);
    }

    public void InitWall(float wallX, float wallY, float wallYTopGap, float wallYUnderGap)
    {
        this.wallX = wallX;
        this.wallY = wallY;
        this.wallYTopGap = wallYTopGap;
        this.wallYUnderGap = wallYUnderGap;

        // Without a box collider, scaleHalf keeps its previous value, which is zero if it was
        // never set.
        if (this.boxCollider != null)
        {
            if (this.boxCollider.size.x > this.boxCollider.size.y)
            {
                scaleHalf = this.boxCollider.size.x / 2f;
            }
            else
            {
                scaleHalf = this.boxCollider.size.y / 2f;
            }
        }

    }

    public CollisionType CheckCollisionWall()
    {
        CollisionType result = StationaryMove.CollisionType.None;

        if(this.nonWall)
        {
            return result;
        }
    
        pos = this.gameObject.transform.localPosition;

        // X
        if (pos.x <= (-wallX + this.scaleHalf + this.wallXLeftGap))
        {
            pos.x = -wallX + this.scaleHalf + this.wallXLeftGap;
            result |= CollisionType.Left;
        }
        else if (pos.x >= (wallX - this.scaleHalf - this.wallXRightGap))
        {
            pos.x = wallX - this.scaleHalf - this.wallXRightGap;
            result |= CollisionType.Right;
        }

        // Y
        if (pos.y <= (-wallY + this.scaleHalf + this.wallYUnderGap))
        {
            pos.y = -wallY + this.scaleHalf + this.wallYUnderGap;
            result |= CollisionType.Down;
        }
        else if (pos.y >= (wallY - this.scaleHalf - this.wallYTopGap))
        {
            pos.y = wallY - this.scaleHalf - this.wallYTopGap;
            result |= CollisionType.Up;
        }

        this.gameObject.transform.localPosition = pos;

        return result;
    }

    private bool VisitMode()
    {
        // Toy items stay movable whatever VisitManager.VisitMode says.
        if ( this.furnitureManager != null && this.furnitureManager.itemType == ORMAccess.CategoryType.Toy)
        {
            return false;
        }
        return VisitManager.VisitMode;
    }
}
