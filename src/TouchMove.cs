/*
 * Moves and zooms an orthographic camera over a background from touch input, once per frame.
 * Update checks every MessageWindow found at Start. If one is open, it only clamps the view.
 * Otherwise UpdateCatch applies one-finger drags or two-finger pinches, and CheckDisplay then
 * eases the zoom and clamps the position. The fields catchPos, distance, pinchFlag and
 * pinchStopFrame carry touch state between frames.
 */
using UnityEngine;

public class TouchMove : MonoBehaviour
{
	bool pinchFlag = false; // ピンチ中かどうか
	Vector3 catchPos; // ピンチかタッチ移動か判断する位置
	Vector3 touchPos;
	float distance = 0; // ピンチの原点と始点との距離
	
	Vector3 pos;
	Touch touch;
	Touch touch2;
	
	Vector3 defaultScale;

	public Camera camera;
	public GameObject background;

	private int pinchStopFrame = 0;
	
	/// <summary>
	/// Set in Start from the background scale; with a scale of 960 by 1600, MaxSize becomes 2.
	/// </summary>
	private float MaxSize = 1.0f;
	private const float FirstSize = 1.0f; // 最初のサイズ
	private const float InitSize = 1.3f; //起動直後のサイズ
	private const float MinSize = 1.0f;
	/// <summary>
	/// With MinSize, this gives a pinch floor of 0.65.
	/// </summary>
	private const float MinSizeMinus = -0.35f; // 背景が追加されてMinSizeが0.7になってしまったのでオフセットを追加
	private const float Ineritia = 0.2f; // 慣性
	private const float DisplaySizeX = 480f; // スクリーンサイズ横
	private const float DisplaySizeY = 800f; //  スクリーンサイズ縦
	
	// マップ上にメッセージウィンドウ表示中か
	MessageWindow[] messageWindowList;
	bool prevMessageFlag = false; // 前回表示状態かどうか

	void Awake()
	{
		CircleRotation.InvalidObjectList.Add (this);
	}

	void OnDestroy()
	{
		CircleRotation.InvalidObjectList.Remove (this);
	}
	
	void Start()
	{
		defaultScale = background.transform.localScale;
		
		// カメラサイズから縮小率の計算
		float x = DisplaySizeX / defaultScale.x;
		// Keeping the larger ratio makes MaxSize the smaller of scale.x/480 and scale.y/800.
		float y = DisplaySizeY / defaultScale.y;
		
		// 比が大きい方を採用する（画面を埋めるのに必要な倍率)
		if (x > y)
		{
			if (x != 0)
			{
				MaxSize = 1 / x;
			}
		}
		else
		{
			if (y != 0)
			{
				MaxSize = 1 / y;
			}
		}
		
		// FindObjectsOfTypeAll also returns inactive windows, so windows opened later are checked
		// too.
		messageWindowList = Resources.FindObjectsOfTypeAll (typeof(MessageWindow)) as MessageWindow[];

		if (SaveData.instance != null && SaveData.instance.data != null &&
			SaveData.instance.data.stageStars.Count > 0)
		{
			// クリア済みレベルが１つでもあれば
			camera.orthographicSize = InitSize;
		}
		else
		{
			// クリア済みレベルが１つもなければ
			camera.orthographicSize = FirstSize;
		}
	}
	
	void Update()
	{
		if (messageWindowList != null)
		{
			for (int i = 0, max = messageWindowList.Length; i < max; ++i)
			{
				if (messageWindowList [i] != null)
				{
					if (messageWindowList [i].GetWindowActiveInHierarchy ())
					{
						// 他、開いているウィンドウがあれば
						prevMessageFlag = true;
						CheckDisplay();
						return;
					}
				}
			}
		}

		UpdateCatch();
		CheckDisplay();
	}

	void UpdateCatch()
	{
		touchPos = Vector3.zero;
		bool touching = false;
		
		float d = 0;
		
		if (Input.touchCount > 0)
		{
			touch = Input.GetTouch(0);
			touchPos = touch.position;
			touching = true;
			
			if (touch.phase == TouchPhase.Began)
			{
				catchPos = Vector3.zero;
				catchPos = touch.position;
			}
			
			if (prevMessageFlag)
			{
				// 前回のメッセージ表示時は、描画をストップする。
				prevMessageFlag = false;
				// Re-anchoring to the current touch keeps movement made while a window was open
				// from scrolling the camera.
				pinchStopFrame = 2;
				catchPos = Vector3.zero;
				catchPos = touch.position;
			}
			
			if (Input.touchCount > 1)
			{
				touch2 = Input.GetTouch(1);
				float localDistance = Vector2.Distance(touchPos, touch2.position);
				
				// フェーズでピンチを判定
				if (touch.phase == TouchPhase.Ended ||
				    touch.phase == TouchPhase.Canceled ||
				    touch2.phase == TouchPhase.Ended ||
				    touch2.phase == TouchPhase.Canceled ||
				    touch.phase == TouchPhase.Began ||
				    touch2.phase == TouchPhase.Began)
				{
					// Any finger starting or lifting restarts a two-frame hold, during which d
					// stays 0 and only distance is recorded, so the first pinch frames cannot jump
					// the zoom.
					pinchStopFrame = 2;
				}
				
				if (pinchStopFrame > 0)
				{
					pinchStopFrame--;
					pinchFlag = false;
				}
				
				if (!pinchFlag)
				{
					// ここを通った場合はピンチ開始
					d = 0;
				}
				else
				{
					// ここを通った場合はピンチ中
					d = distance - localDistance;
				}
				
				distance = localDistance;
				pinchFlag = true;
			}
			else
			{
				if (pinchFlag)
				{
					// Re-anchoring when the second finger lifts stops the remaining finger from
					// panning by its offset from the old anchor.
					catchPos = touchPos;
				}
				
				pinchFlag = false;
			}
		}
		
		if(touching)
		{
			if (pinchFlag)
			{
				// Fingers spreading from 200 to 240 pixels give a d of -40 and reduce the size by
				// 0.3, zooming in; the result stays between 0.65 and MaxSize.
				if (d != 0)
				{
					// カメラをズーム変更
					camera.orthographicSize += d * 0.0075f;
					
					// Max
					if (camera.orthographicSize > MaxSize)
					{
						camera.orthographicSize = MaxSize;
					}
					// Min
					else if (camera.orthographicSize < (MinSize + MinSizeMinus))
					{
						camera.orthographicSize = (MinSize + MinSizeMinus);
					}
				}
			}
			else
			{
				// 移動量 * カメラサイズ
				pos = (touchPos - catchPos) * (camera.orthographicSize != 0 ? camera.orthographicSize : 1);
				
				// カメラを逆方向に移動することでスクロールしている（画面上の動き）ように見せる
				camera.transform.localPosition -= pos;
				// Moving the anchor makes pos a per-frame delta, and scaling it by the camera size
				// matches panning to the zoom.
				catchPos = touchPos;
			}
		}
		else
		{
			pinchFlag = false;
		}
	}
	
	// 表示が画面外にならないよう制限
	private void CheckDisplay()
	{
		// Below FirstSize, the size closes 20% of the gap each frame (0.65 becomes 0.72) and snaps
		// to 1 once the step drops under 0.00001.
		if (!pinchFlag)
		{
			// ズームが縮小状態にあればもとに戻す（慣性）
			if (camera.orthographicSize < FirstSize)
			{
				// 移動スピードを求める
				float sub = (FirstSize - camera.orthographicSize) * Ineritia;
				
				// 代入
				camera.orthographicSize = camera.orthographicSize + sub;
				
				if (0.00001f > sub)
				{
					// ほぼ移動してなかったら補正して終了
					camera.orthographicSize = FirstSize;
				}
			}
		}
		
		pos = camera.transform.localPosition;

		// 背景の大きさをcameraのサイズで算出
		float tagSize = 1 / (camera.orthographicSize != 0 ? camera.orthographicSize : 1); // 描画倍率の逆数
		// This works out to (scale.x - 480 * size) / 2; a 960-wide background allows ±240 at size
		// 1 and 0 at size 2.
		float limitSizeX = (defaultScale.x * tagSize - DisplaySizeX) * 0.50f / tagSize;
		float limitSizeY = (defaultScale.y * tagSize - DisplaySizeY) * 0.50f / tagSize;
		
		
		// 通常状態、移動限界ギリギリ=(背景の大きさ(ただし、現在スケール) - サイズ) / 2
		if (pos.x < -limitSizeX) 
		{
			// 左端
			pos.x = -limitSizeX;
		}
		else if (pos.x > limitSizeX) 
		{
			// 右端
			pos.x = limitSizeX;
		}
		
		if (pos.y < -limitSizeY) 
		{
			// 下端
			pos.y = -limitSizeY;
		}
		else if (pos.y > limitSizeY) 
		{
			// 上端
			pos.y = limitSizeY;
		}
		
		camera.transform.localPosition = pos;
	}

	void Test()
	{
		Debug.Log ("タッチ！");
	}

}
