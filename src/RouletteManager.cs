/*
 * Runs a prize wheel. CreateTarget builds one slice per entry of the chosen roulette set and drops
 * the pieces in with tweens; when every fall tween ends, the start button unlocks. CatStart picks
 * a weighted prize angle and starts the spin. Update then turns the board, highlights the slice
 * under the pointer, flicks the finger on each slice change and slows down once the prize angle is
 * passed. At zero speed EnterItem awards the slice under the pointer. TouchStart needs a play left
 * in PlayerPrefs and no remaining wait timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RouletteManager : MonoBehaviour {
	[Serializable]
	public class RouletteList {
		public int id;
		public int r_id;
		public string name;
		public int weight;
		public int e_cat;
		public int e_id;
		public int e_vol;
	}
	/// <summary>
	/// When true, slices are drawn the same size while the prize is still chosen by weight.
	/// </summary>
	public static bool DispPercentageEqualFlag = true;
	public static bool RouletteBonusFlag = false;
	private const string RouletteBonusCountKey = "RouletteBonusCountKey";
	/// <summary>
	/// Plays left, stored in PlayerPrefs so the count survives restarts; a missing key reads as 0.
	/// </summary>
	public static int RouletteBonusCount {
		get { return PlayerPrefs.GetInt(RouletteBonusCountKey, 0); }
		set { PlayerPrefs.SetInt(RouletteBonusCountKey, value); }
	}
	public const string RouletteTimerKey = "RouletteTimerKey";
	public static float RouletteTimer = 0.0f;

	public CatManager catIconSprite;
	public MessageWindow getItemWindow;
	public MessageWindow getItemWindowfirst;
	public UISprite getItemSprite;
	public UISprite getItemSpritefirst;
	public UILabel getItemNumLabel;
	public UILabel getItemNumLabelfirst;
	[Space]
	public BoxCollider startButtonCollider;
	public UISprite rouletteButtonSprite;
	public GameObject baloon;
	public UILabel baloonLabel;
	public RouletteTarget targetBase;
	public List<RouletteTarget> targetList = new List<RouletteTarget>();
	public UISprite finger;
	public GameObject board;
	public List<Category> categoryList = new List<Category>();
	public static List<RouletteList> roulette_list = new List<RouletteList>();
	/// <summary>
	/// Static, so the layout persists across instances; because it starts true, the first Change3D
	/// call switches to the flat layout.
	/// </summary>
	private static bool board3DFlag = true;
	public static string RoulettePrize;
	public int targetNo;
	public int prizeNo;
	public float randomPercentage;
	public float rotPrizeZ;
	public float rotSpeed = 20.0f;
	public float rotSpeedBuff = 20.0f;
	public float minusSpeed = -0.1f;
	public float rotTotal;
	public float rotFrame = 300;
	public bool minusStart;
	public float fingerRotZ;
	public float fingerTime = 0.2f;
	public float fingerMove = 25;
	public float timeMin = 0.05f;
	public float moveMin = 10;
	public bool RouletteFlag;
	/// <summary>
	/// Setting this true works out the per-frame slowdown so the wheel stops in rotFrame frames:
	/// speed 20 over 300 frames gives -0.0667 per frame. rotSpeedBuff keeps the start speed for the
	/// walk threshold.
	/// </summary>
	public bool rouletteFlag {
		get { return RouletteFlag; }
		set {
			RouletteFlag = value;
			if (value == true) {
				minusSpeed = -rotSpeed / rotFrame;
				rotSpeedBuff = rotSpeed;
			}
		}
	}
	[Space]
	public MessageWindow rewardsuccessWindow;
	public GameObject movieIcon;
	public bool rouletteOkFlag;
	public bool createFlag;
	public float distance = 65;
	private Vector3 pos;
	private Vector3 rot;
	private Vector3 board3DRot = new Vector3(66, 0, 0);
	private Vector3 cat3DPos = new Vector3(0, -62, -1000);
	private Vector3 cat2DPos = new Vector3(0, -145, -1000);
	private Vector3 finger3DPos = new Vector3(-6, 60, 0);
	private Vector3 finger2DPos = new Vector3(-6, 220, 0);
	private Vector3 baloon3DPos = new Vector3(0, -155, 0);
	private Vector3 baloon2DPos = new Vector3(0, -250, 0);

	private const float FallTime = 2.0f;
	private const float FallTop = 400.0f;
	private const float FallDelay = 0.1f;
	private int fallCount;
	public GameObject activeFalseObject;
	public GameObject fillterPanelObject;
	public GameObject rouletteButtonObject;
	public UILabel rouletteButtonLabel;
	public MessageWindow loginWindow;

	void Start() {
		if (!MainManager.instance.catFlag && 
		    catIconSprite != null) {
			catIconSprite.gameObject.SetActive(false);
		}
	}

	void Update() {
		baloon.SetActive(!rouletteFlag && rouletteOkFlag);
		rouletteButtonObject.SetActive(RouletteBonusCount > 0);
		
		// The countdown and gray button show only for counts 1 or 2 with time left; other counts
		// leave the label as it was last set.
		if (RouletteBonusCount >= 1 && RouletteBonusCount <= 2)
		{
			if (RouletteBonusCount <= 2 && RouletteTimer > 0.0f)
			{
				movieIcon.SetActive(true);
				rouletteButtonSprite.color = Color.gray;
				// Formats seconds as h:mm:ss, so 18000 gives 5:00:00; the hours wrap at 60.
				rouletteButtonLabel.text = ((int)(RouletteTimer / 60.0f / 60.0f) % 60).ToString("0") + ":" + ((int)(RouletteTimer / 60.0f) % 60).ToString("00") + ":" + ((int)RouletteTimer % 60).ToString("00");
				rouletteButtonSprite.spriteName = "roulette_icon";
			}
			else
			{
				movieIcon.SetActive(false);
				rouletteButtonSprite.color = Color.white;
				rouletteButtonSprite.spriteName = "roulette_icon";
				if (MainManager.instance.GetLanguageIsJapanese()) {
					rouletteButtonLabel.text = "本日\nあと" + RouletteBonusCount +"回";
				}
				else {
					rouletteButtonLabel.text = "Today" + RouletteBonusCount +"\nmore times";
				}
				
			}
		}
		if (startButtonCollider != null) {
			startButtonCollider.enabled = (!rouletteFlag && rouletteOkFlag);
		}

		if (MainManager.instance.GetLanguageIsJapanese()) {
			baloonLabel.text = "タップ！";
			loginWindow.text = "動画を見ると\n待ち時間を0にできるよ";
		}
		else {
			baloonLabel.text = "Tap!";
			loginWindow.text = "You can set the wait time to 0 when watching a movie";
		}
		
		if (!rouletteFlag) {
			return ;
		}
		// Vector3.back lowers z, and Unity keeps localEulerAngles within 0 to 360, so the board
		// turns clockwise and z wraps around.
		board.transform.localEulerAngles += Vector3.back * rotSpeed;
		rotTotal += rotSpeed;
		// Truncated to one decimal; a z of 0 is treated as 360 so that ratioNow becomes 0 instead
		// of 1.
		double zEuler = ToRoundDown(board.transform.localEulerAngles.z, 1);
		if (zEuler == 0) {
			zEuler = 360;
		}
		float ratioMin = 0.0f;
		float ratioMax = 0.0f;
		// Pointer position as a fraction of a turn: with four equal slices, z 300 gives 0.167
		// (slice 0) and z 45 gives 0.875 (slice 3).
		double ratioNow = 1 - zEuler / 360;
		float ratioDistance = GetEqualPercentage(1.0f);
		int targetNoBase = targetNo;
		for (int i = 0, max = categoryList.Count; i < max; i++) {
			if (categoryList[i] == null) {
				continue;
			}
			// Slice bounds add up cumulatively, and the last is forced to 1 to absorb rounding or
			// weights that don't sum to 100. Both ends are inclusive, so on a shared edge the
			// later slice wins.
			ratioMin = ratioMax;
			if (DispPercentageEqualFlag) {
				ratioMax += ratioDistance;
			}
			else {
				ratioMax += categoryList[i].percentage / 100;
			}
			if (i == max - 1) {
				ratioMax = 1;
			}
			if (ratioNow >= ratioMin && ratioNow <= ratioMax) {
				// targetList and categoryList share index i; the slice under the pointer has its
				// item scaled 1.5 times.
				targetList[i].itemObject.transform.localScale = targetBase.itemObject.transform.localScale * 1.5f;
				targetNo = i;
			}
			else {
				targetList[i].itemObject.transform.localScale = targetBase.itemObject.transform.localScale;
			}
		}

		// Slowing starts once the turn so far reaches rotPrizeZ. The first time, the board also
		// turns by rotSpeed minus the overshoot, which rotTotal does not count.
		if (rotTotal >= rotPrizeZ) {
			if (!minusStart) {
				minusStart = true;
				board.transform.localEulerAngles += Vector3.back * (rotSpeed - (rotTotal - rotPrizeZ));
			}
			rotSpeed += minusSpeed;
		}
		// At zero speed the angle snaps to its truncated value; the prize is the slice targetNo
		// marks, not prizeNo.
		if (rotSpeed <= 0.0f) {
			rouletteFlag = false;
			rouletteOkFlag = false;
			rot = board.transform.localEulerAngles;
			rot.z = (float)zEuler;
			board.transform.localEulerAngles = rot;
			if (catIconSprite != null) {
				catIconSprite.ChangeMotion(CatManager.MotionType.Sleep);
			}
			EnterItem();
		}
		else if (catIconSprite != null && 
		         catIconSprite.motionType == CatManager.MotionType.Run && 
		         rotSpeed <= rotSpeedBuff / 3) {
			catIconSprite.ChangeMotion(CatManager.MotionType.Walk);
			catIconSprite.SetDirection(1.0f);
		}
		if (targetNo != targetNoBase) {
			// The finger swing and its time shrink with speed, which is floored at 1. At speed 20
			// the swing is 1.25 and the time 0.01, raised to moveMin 10 and timeMin 0.05; at speed
			// 1 they are 25 and 0.2.
			float rotSpeedTemp = rotSpeed < 1.0f ? 1.0f : rotSpeed;
			float frameMinus = fingerMove / rotSpeedTemp;
			float timeMinus = fingerTime / rotSpeedTemp;
			if (timeMinus < timeMin) {
				timeMinus = timeMin;
			}
			if (frameMinus < moveMin) {
				frameMinus = moveMin;
			}
			iTween.RotateTo(finger.gameObject, 
				iTween.Hash("z", fingerRotZ + frameMinus, 
			            "islocal", true, 
			            "time", timeMinus, 
			            "easetype", iTween.EaseType.easeOutBack,
			            "oncompletetarget", this.gameObject, "oncomplete", "ReturnFinger"));
		}
	}

	/// <summary>
	/// Size of one equal slice: with four slices, 1.0 gives 0.25 and 100 gives 25. Weighted mode or
	/// an empty list returns the input unchanged.
	/// </summary>
	float GetEqualPercentage(float defaultValue) {
		float resultValue = defaultValue;
		if (DispPercentageEqualFlag && categoryList != null && categoryList.Count > 0) {
			resultValue /= categoryList.Count;
		}
		return resultValue;
	}
	void ReturnFinger() {
		// Uses the same speed-scaled duration as the swing, so faster spins snap back faster; the
		// floor is timeMin.
		float rotSpeedTemp = rotSpeed < 1.0f ? 1.0f : rotSpeed;
		float timeMinus = fingerTime / rotSpeedTemp;
		if (timeMinus < timeMin) {
			timeMinus = timeMin;
		}
		iTween.RotateTo(finger.gameObject, 
		                iTween.Hash("z", fingerRotZ, 
		            "islocal", true, 
		            "time", timeMinus, 
		            "easetype", iTween.EaseType.easeOutBack));
	}
		
	/// <summary>
	/// Editor hook: reassigning through the setter recomputes minusSpeed and rotSpeedBuff when
	/// inspector values change mid-spin.
	/// </summary>
	void OnValidate() {
		if (rouletteFlag && rotSpeed > 0.0f) {
			rouletteFlag = true;
		}
	}

	[Serializable]
	public class Category {
		public int id = 1;
		public int r_id = 1;
		public BuyDiamondWindow.Category category = BuyDiamondWindow.Category.Diamond;
		public int itemId = 1;
		public int itemNum = 1;
		public float percentage;
	}

	private void GetItem(bool sceneLoadFlag) {
		// Items from StageUnlock to FurnitureMax are granted only when sceneLoadFlag is true, from
		// EndFinish; all others only when it is false, from EnterItem.
		if (!(((int)categoryList[targetNo].category >= (int)BuyDiamondWindow.Category.StageUnlock && 
		       (int)categoryList[targetNo].category <= (int)BuyDiamondWindow.Category.FurnitureMax) == sceneLoadFlag)) {
			return ;
		}
		int nokori = BuyDiamondWindow.GetItem(
			categoryList[targetNo].category,
			categoryList[targetNo].itemId,
			categoryList[targetNo].itemNum);
		BuyDiamondWindow.SendUserItemsData(
			(int)categoryList[targetNo].category,
			3,
			categoryList[targetNo].itemId,
			categoryList[targetNo].itemNum,
			nokori - categoryList[targetNo].itemNum,
			nokori,
			categoryList[targetNo].id,
			(int)categoryList[targetNo].percentage,
			SaveData.instance.data.diamondPoint);
	}

	//切捨て
	public static double ToRoundDown( double dValue,int iDigits ) {
		// Truncates toward zero: 123.456 with one digit gives 123.4, and -1.25 gives -1.2.
		double dCoef = System.Math.Pow( 10 , iDigits );
		
		return dValue > 0 ? System.Math.Floor( dValue * dCoef ) / dCoef :
			System.Math.Ceiling( dValue * dCoef ) / dCoef;
	}

	void EndAnime() {
		// Shrinks the panel vertically over half a second; EndFinish then hides it and grants the
		// scene-loading items.
		iTween.ScaleTo(activeFalseObject, 
			iTween.Hash("y", 0, 
				"islocal", true, 
				"time", 0.5f, 
				"easetype", iTween.EaseType.easeInBack,
				"oncompletetarget", this.gameObject, "oncomplete", "EndFinish"));
	}

	private void EndFinish() {
		activeFalseObject.SetActive(false);
		fillterPanelObject.SetActive(false);
		GetItem(true);
	}

	public void CreateTarget(int rouletteNum) {
		// A false createFlag forces a rebuild; when it is true, only the drop-in tweens replay
		// over the existing slices.
		if (!createFlag) {
			createFlag = true;
			RouletteTarget target = null;
			targetBase.gameObject.SetActive(true);
			fallCount = 0;
			fingerRotZ = finger.transform.localEulerAngles.z;
			for (int i = 0; i < targetList.Count; i++) {
				Destroy(targetList[i].gameObject);
			}
			targetList.Clear();
			
			// An empty roulette_list keeps the inspector's categoryList; otherwise only rows whose
			// r_id equals rouletteNum become slices.
			if (roulette_list != null && roulette_list.Count > 0) {
				categoryList.Clear();
				Category category = null;
				for (int i = 0, max = roulette_list.Count; i < max; i++) {
					if (roulette_list[i] == null) {
						continue;
					}
					if (rouletteNum != roulette_list[i].r_id) {
						continue;
					}
					category = new Category();
					category.id = roulette_list[i].id;
					category.r_id = roulette_list[i].r_id;
					category.category = (BuyDiamondWindow.Category)roulette_list[i].e_cat;
					category.itemId = roulette_list[i].e_id;
					category.itemNum = roulette_list[i].e_vol;
					category.percentage = roulette_list[i].weight;
					categoryList.Add(category);
				}
			}

			float ratioMin = 0.0f;
			float ratioMax = 0.0f;
			float ratioDistance = GetEqualPercentage(1.0f);
			double rad = 0;
			for (int i = 0, max = categoryList.Count; i < max; i++) {
				if (categoryList[i] == null) {
					continue;
				}
				target = (RouletteTarget)Instantiate(targetBase);
				target.transform.parent = targetBase.transform.parent;
				target.transform.localPosition = targetBase.transform.localPosition;
				target.transform.localScale = targetBase.transform.localScale;
				target.transform.localEulerAngles = targetBase.transform.localEulerAngles;
				ratioMin = ratioMax;
				if (DispPercentageEqualFlag) {
					ratioMax += ratioDistance;
				}
				else {
					ratioMax += categoryList[i].percentage / 100;
				}
				if (i == max - 1) {
					ratioMax = 1;
				}
				BuyDiamondWindow.SetSpriteName(target.itemSprite, categoryList[i].category, categoryList[i].itemId);
				// Each frame is filled from the start up to its cumulative end. Later slices get
				// lower depth, so earlier frames draw on top and each one shows only its own span.
				target.frameSprite.depth = targetBase.frameSprite.depth - i - 1;
				target.frameSprite.fillAmount = ratioMax;
				if (i % 2 == 1) {
					target.frameSprite.color = new Color(1.0f, 0.721f, 0.964f);
				}
				target.itemNum.text = "x" + categoryList[i].itemNum;
				// The item sits at the slice's middle angle plus 90 degrees: with four equal
				// slices the first middle is 0.125, giving 135 degrees, about (-46, 46) at
				// distance 65.
				rad = System.Math.PI * (360 * (ratioMin + (ratioMax - ratioMin) / 2) + 90) / 180;
				pos.x = (float)System.Math.Cos(rad) * distance;
				pos.y = (float)System.Math.Sin(rad) * distance;
				pos.z = 0;
				target.itemObject.gameObject.transform.localPosition = pos;
				target.gameObject.SetActive(true);
				targetList.Add(target);
			}
			targetBase.gameObject.SetActive(false);
		}
		for (int i = 0, max = targetList.Count; i < max; i++) {
			if (targetList[i] == null) {
				continue;
			}
			// Items drop in staggered by 0.1 seconds each; the board, finger and cat drop together
			// with no delay.
			FallTween(targetList[i].itemSprite.gameObject, (i + 1) * FallDelay, iTween.EaseType.easeOutBounce);
			FallTween(targetList[i].itemNum.gameObject, (i + 1) * FallDelay, iTween.EaseType.easeOutBounce);
		}
		FallTween(board.gameObject, 0, iTween.EaseType.easeOutBack);
		FallTween(finger.gameObject, 0, iTween.EaseType.easeOutBack);
		if (catIconSprite != null) {
			FallTween(catIconSprite.transform.parent.gameObject, 0, iTween.EaseType.easeOutBack);
			catIconSprite.ChangeCatCage();
			catIconSprite.SetDefaultScale();
			catIconSprite.ChangeMotion(CatManager.MotionType.Sleep);
		}
		for (int i = 0, max = targetList.Count; i < max; i++) {
			if (targetList[i] == null) {
			continue;
			}
			targetList[i].itemObject.transform.localScale = targetBase.itemObject.transform.localScale;
		}
	}

	void FallTween(GameObject target, float delay, iTween.EaseType easeType) {
		// fallCount counts running tweens; FallTweenEnd unlocks the start button once it is back
		// to zero.
		fallCount++;
		// The current y is the landing point; the object is lifted to FallTop and tweened back
		// down over FallTime.
		float toY = target.transform.localPosition.y;
		pos = target.transform.localPosition;
		pos.y = FallTop;
		target.transform.localPosition = pos;
		iTween.MoveTo(target, 
			iTween.Hash("y", toY, 
			            "islocal", true, 
			            "time", FallTime, 
			            "delay", delay, 
			            "easetype", easeType,
			            "oncompletetarget", this.gameObject, "oncomplete", "FallTweenEnd"));
	}

	void FallTweenEnd() {
		fallCount--;
		if (fallCount <= 0) {
			rouletteOkFlag = true;
		}
	}

	void CatStart() {
		if (catIconSprite != null) {
			catIconSprite.ChangeMotion(CatManager.MotionType.Run);
			catIconSprite.SetDirection(1.0f);
		}
		rotSpeed = 20.0f; //rotSpeedBuffから最初状態に
		rouletteFlag = true;
		RouletteBonusFlag = false;
		// Each spin uses up a play; if any remain, the wait timer is set to 18000 seconds.
		RouletteBonusCount--;
		if (RouletteBonusCount > 0) {
			RouletteTimer = 18000.0f;
		}
		// Picks the prize by weight: a draw from 0 to 100 is checked against cumulative
		// percentages, and the last entry catches the rest. Weights 50, 30, 15, 5 and a draw of 62
		// select index 1.
		randomPercentage = UnityEngine.Random.value * 100;
		float ratio = 0.0f;
		float ratioDistance = GetEqualPercentage(100.0f);
		for (int i = 0, max = categoryList.Count; i < max; i++) {
			if (categoryList[i] == null) {
				continue;
			}
			ratio += categoryList[i].percentage;
			if (i == max - 1) {
				ratio = 100;
			}
			if (randomPercentage < ratio) {
				if (DispPercentageEqualFlag) {
					// Equal mode lands at a random point inside the chosen slice's equal span:
					// index 1 of four covers 25 to 50 percent, which is 90 to 180 degrees.
					// Weighted mode uses the draw itself, so 62 gives 223.2 degrees.
					rotPrizeZ = (i * ratioDistance + UnityEngine.Random.value * ratioDistance) * 3.6f;
				}
				else {
					rotPrizeZ = randomPercentage * 3.6f;
				}
				prizeNo = i;
				break;
			}
		}
		// Adds a fixed 230 degrees and the current angle; slowing starts once rotTotal passes this
		// total.
		rotPrizeZ += 230.0f + board.transform.localEulerAngles.z;
		rotTotal = 0;
		minusStart = false;
	}

	void Change3D() {
		board3DFlag = !board3DFlag;
		// Switches between the tilted and flat board, moving the finger, balloon and cat to
		// matching positions.
		if (board3DFlag) {
			board.transform.eulerAngles = board3DRot;
			finger.transform.localPosition = finger3DPos;
			baloon.transform.localPosition = baloon3DPos;
			if (catIconSprite != null) {
				catIconSprite.transform.parent.transform.localPosition = cat3DPos;
			}
		}
		else {
			board.transform.eulerAngles = Vector3.zero;
			finger.transform.localPosition = finger2DPos;
			baloon.transform.localPosition = baloon2DPos;
			if (catIconSprite != null) {
				catIconSprite.transform.parent.transform.localPosition = cat2DPos;
			}
		}
	}

	void TouchStart() {
		// Needs a play left and no wait; otherwise the window offering to clear the wait by
		// watching a movie opens.
		if (RouletteBonusCount > 0 &&
		    RouletteTimer <= 0.0f) {
			activeFalseObject.SetActive(true);
			activeFalseObject.transform.localScale = Vector3.one;
			fillterPanelObject.SetActive(true);
			board.transform.eulerAngles = Vector3.zero;
			createFlag = false;
			CreateTarget(1);
		}
		else {
			loginWindow.openFlag = true;
		}
	}

	void UnityAdsResult() {
		RouletteTimer = 0.0f;
		// The cleared timer is also written to PlayerPrefs under RouletteTimerKey.
		PlayerPrefs.SetFloat(RouletteTimerKey, RouletteTimer);
		loginWindow.Close();
		rewardsuccessWindow.textMesh.text = MainManager.Japanese() ? "待ち時間が0になりました。" : "The waiting time has become 0.";
		rewardsuccessWindow.Open();
	}

	void TwitterSuccsess() {
		activeFalseObject.SetActive(true);
		activeFalseObject.transform.localScale = Vector3.one;
		fillterPanelObject.SetActive(true);
		board.transform.eulerAngles = Vector3.zero;
		createFlag = false;
		getItemWindowfirst.Close();
		// Opens roulette set 2 without the count or timer check.
		CreateTarget(2);
	}
	public void ReVideoSuccsess() {
		activeFalseObject.SetActive(true);
		activeFalseObject.transform.localScale = Vector3.one;
		fillterPanelObject.SetActive(true);
		board.transform.eulerAngles = Vector3.zero;
		createFlag = false;
		getItemWindowfirst.Close();
		// Opens roulette set 3, again without the count or timer check.
		CreateTarget(3);
	}

	private void EnterItem() {
		// Shows the slice under the pointer and grants any item outside the scene-loading range
		// right away.
		BuyDiamondWindow.SetSpriteName(getItemSprite, categoryList[targetNo].category, categoryList[targetNo].itemId);
		getItemNumLabel.text = "x" + categoryList[targetNo].itemNum;
		getItemWindow.openFlag = true;
		GetItem(false);
	}
}
