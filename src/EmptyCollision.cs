/*
 * Handles taps and drags on empty cage space. A first tap sets touchFlag, and Update clears it
 * after 0.5 s. A second tap inside that window turns the touch into camera-local coordinates and
 * passes them to cageManager.DoubleTouch. While SetStationary has set catchFlag, UpdateTouch moves
 * every panel sideways by the finger's motion each frame, and TouchEventUp ends this through
 * InitStationary.
 */
using UnityEngine;
using System.Collections.Generic;

public class EmptyCollision : MonoBehaviour
{
	public CageManager cageManager;

	private bool touchFlag;
	private float noneTouchTime;
	private const float DoubleTouchForgiveTime = 0.5f; // ダブルタップの許容時間

	public Camera camera;
	public List<UIPanel> panelList;
	public List<UISprite> stationarySpriteList;

	private const float Speed = 4.0f;
	private Vector3 pos;

	private Touch touch;


	public bool catchFlag;
	private float count;
	private const float CatchLimit = 0.6f;
	private Vector3 catchPos;
	private Vector3 touchPos;




	private void Start()
	{
		this.Init( false );
	}


	private void Init( bool touchFlag )
	{
		this.touchFlag = touchFlag;
		this.noneTouchTime = 0.0f;
	}


	private void Update()
	{
		if ( this.touchFlag )
		{
			this.noneTouchTime += Time.deltaTime;
			if ( this.noneTouchTime >= DoubleTouchForgiveTime )
			{
				this.Init( false );
			}
		}


		// 押した状態で動かす
		this.UpdateTouch();
	}


	private void UpdateTouch()
	{
		if ( !this.catchFlag )
		{
			return;
		}

		this.touchPos = Vector3.zero;
		if ( Input.touchCount > 0 )
		{
			this.touch = Input.GetTouch( 0 );
			this.touchPos = this.touch.position;
		}

        // 追従座標
        this.pos = (this.touchPos - catchPos) * Speed;
        // Only horizontal motion is kept, scaled by 4: a finger moving 10 px right moves each
        // panel 40 units right.
        this.pos.y = 0;
        this.pos.z = 0;

		Vector3 posTemp = Vector3.zero;

		const float Pad = 240.0F;

        for ( int i = 0, max = this.panelList.Count; i < max; ++i )
        {
			if ( this.panelList[i] == null )
			{
				continue;
			}
			this.panelList[i].transform.localPosition += this.pos;
			// Each panel's x is clamped to ±240, so a panel at 230 moved by 40 lands at 240.
			if ( this.panelList[i].transform.localPosition.x > Pad )
			{
				posTemp = this.panelList[i].transform.localPosition;
				posTemp.x = Pad;
				this.panelList[i].transform.localPosition = posTemp;
			}
			else if ( this.panelList[i].transform.localPosition.x < -Pad )
			{
				posTemp = this.panelList[i].transform.localPosition;
				posTemp.x = -Pad;
				this.panelList[i].transform.localPosition = posTemp;
			}
        }


        Debug.Log( "違い = " + this.pos );


        // 座標確保
        catchPos = this.touchPos;
	}


	private void TouchEventDown()
	{
		if ( this.cageManager.CheckWindowOpen() )
		{
			return;
		}

		if ( this.touchFlag )
		{
			// スクリーン座標からワールド座標取得
			this.pos = Vector3.zero;
			if ( Input.touchCount > 0 )
			{
				this.touch = Input.GetTouch( 0 );
				this.pos = this.touch.position;
			}

			// Depth 10 puts the point 10 units in front of the camera before it is mapped back
			// into the camera's local space.
			this.pos.z = 10.0f;
			this.pos = this.camera.ScreenToWorldPoint( this.pos );
			this.pos = this.camera.transform.InverseTransformPoint( this.pos );


			if ( ( this.panelList != null ) && ( this.panelList.Count > 0 ) )
			{
				// Subtracts the first panel's drag offset, so the point is measured from that
				// panel's current position.
				this.pos -= this.panelList[0].transform.localPosition;
			}

			this.pos.z = 0.0f;

			this.cageManager.DoubleTouch( this.pos );
			// Clearing the flag means a third tap starts a new pair.
			this.Init( false );
		}
		// もう一度押したらカウントも消す、ダブルタップ検知
		else
		{
			this.Init( true );
		}
	}


	private void TouchEventMove()
	{
	}


	private void TouchEventUp()
	{
		this.InitStationary();
	}


	private void TouchEventStationary()
	{
		if ( (!this.catchFlag) &&
			( !this.cageManager.CheckWindowOpen() ) &&
			( !this.cageManager.CheckCatsCatch() ) )
		{
		}
		this.count = 0.0f;
	}


	private void SetStationary()
	{
		this.count = 0.0f;
		this.catchFlag = true;

		for ( int i = 0, max = this.stationarySpriteList.Count; i < max; ++i )
		{
			if ( this.stationarySpriteList[i] == null )
			{
				continue;
			}
			// Half alpha marks drag mode, and InitStationary sets it back to 1.
			this.stationarySpriteList[i].alpha = 0.5f;
		}


		this.catchPos = Vector3.zero;
		if ( Input.touchCount > 0 )
		{
			this.touch = Input.GetTouch( 0 );
			// catchPos and touchPos start equal, so the first UpdateTouch delta is zero.
			this.catchPos = this.touchPos = this.touch.position;
		}
	}

	public void InitStationary()
	{
		this.count = 0.0f;
		this.catchFlag = false;

		for ( int i = 0, max = this.stationarySpriteList.Count; i < max; ++i )
		{
			if ( this.stationarySpriteList[i] == null )
			{
				continue;
			}
			this.stationarySpriteList[i].alpha = 1.0f;
		}
	}
}
