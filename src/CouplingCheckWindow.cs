/*
 * Runs one window through the three phases of a cat mix: confirming the two parents, counting down
 * until the kitten is due, and showing the born kitten. Open stores the mode, sets both parent
 * icons, hides the baby, refreshes the text and buttons, then opens the window. While the window
 * is open, Update refreshes every frame, so the countdown and the switch to the finish button
 * follow SaveData. StartBabyAnimation sets babyFlag, which stops those refreshes, hides every
 * button and scales the baby icon in from zero.
 */
using UnityEngine;

/// <summary>
/// ミックスの確認、子猫が生まれるまでの時間、子猫の誕生のウインドウ
/// ボタンはCatSelectWindowへStartCoupling、FinishCoupling、ReloadSceneを送る(時間短縮は購入後BuySuccessCoupling)
/// </summary>
public class CouplingCheckWindow : MonoBehaviour
{
	public MessageWindow window;
	public CatManager catLeftIcon;
	public CatManager catRightIcon;
	public CatManager babyIcon;
	public GameObject babyObject;
	public UILabel desLabel;
	public UILabel timeLabel;
	public GameObject startButton;
	public GameObject finishButton;
	public GameObject shorteningButton;

	// trueならミックスの確認、falseなら待ち
	private bool checkFlag;
	/// <summary>
	/// Set once the kitten is shown; it keeps Update from overwriting the birth text with the
	/// status text.
	/// </summary>
	private bool babyFlag;

	public void Open(int catNo1, int identityNo1, float scale1, int catNo2, int identityNo2, float scale2, bool checkFlag)
	{
		this.checkFlag = checkFlag;
		babyFlag = false;
		SetIcon(catLeftIcon, catNo1, identityNo1, scale1);
		SetIcon(catRightIcon, catNo2, identityNo2, scale2);
		babyObject.SetActive(false);
		UpdateStatus();
		window.Open();
	}

	void Update()
	{
		if (window.openFlag && !babyFlag)
		{
			UpdateStatus();
		}
	}

	void UpdateStatus()
	{
		bool japanese = MainManager.instance.GetLanguageIsJapanese(false);
		// Exactly one button is shown: start while confirming, finish once SaveData reports the
		// mix done, and the shortening button while still waiting.
		bool finish = !checkFlag && SaveData.instance.couplingFinish;
		startButton.SetActive(checkFlag);
		finishButton.SetActive(finish);
		shorteningButton.SetActive(!checkFlag && !finish);

		if (checkFlag)
		{
			desLabel.text = japanese ? "この2匹をミックスする？\n子猫が生まれるまで12時間かかるよ。" : "Coupling these cats?\nA kitten is born in 12 hours.";
			timeLabel.text = string.Empty;
		}
		else if (finish)
		{
			desLabel.text = japanese ? "子猫が生まれるよ！" : "Kitten is born!";
			timeLabel.text = string.Empty;
		}
		else
		{
			float restTime = SaveData.instance.CalcCouplingRestTime();
			desLabel.text = japanese ? "子猫が生まれるまで" : "Kitten is born in";
			// Seconds are split into two-digit hours, minutes and seconds, so 3725.5 gives
			// 01:02:05; hours are not wrapped, so 12 hours shows 12:00:00.
			timeLabel.text = ((int)(restTime / 60f / 60f)).ToString("00") + ":" + ((int)(restTime / 60f) % 60).ToString("00") + ":" + ((int)restTime % 60).ToString("00");
		}
	}

	public void StartBabyAnimation(int catNo, int identityNo, float scale, CatIcon parent1, CatIcon parent2, bool newCatFlag)
	{
		babyFlag = true;
		startButton.SetActive(false);
		finishButton.SetActive(false);
		shorteningButton.SetActive(false);
		parent1.heartSprite.gameObject.SetActive(false);
		parent2.heartSprite.gameObject.SetActive(false);

		SetIcon(babyIcon, catNo, identityNo, scale);
		babyObject.SetActive(true);
		babyObject.transform.localScale = Vector3.zero;
		iTween.ScaleTo(babyObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "islocal", true));

		bool japanese = MainManager.instance.GetLanguageIsJapanese(false);
		if (newCatFlag)
		{
			desLabel.text = japanese ? "新しいにゃんこが生まれたよ！" : "New cat was born!";
		}
		else
		{
			desLabel.text = japanese ? "子猫が生まれたよ！" : "Kitten was born!";
		}
		timeLabel.text = string.Empty;
	}

	void SetIcon(CatManager icon, int catNo, int identityNo, float scale)
	{
		icon.catNo = catNo;
		icon.identityNo = identityNo;
		icon.scale = scale;
		icon.InitOnEnable();
	}
}
