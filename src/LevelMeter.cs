/*
 * Shows progress toward the next level as a filled sprite and animates it as stars arrive. Init
 * sets the starting fraction from the star totals; AddHaveStar sets a new target and a per-frame
 * step, and Update moves the fill toward it, wrapping past 1.0 on a level gain. callMethod runs
 * when an animation settles or max level is reached.
 */
using UnityEngine;

public class LevelMeter : MonoBehaviour {
	public UILabel levelNumLabel;
	public UILabel levelMaxLabel;
	public UISprite levelMeter;
	public ParticleSystem heartParticle;
	public Cross.CallMethod callMethod;
	public bool notStart;
	public bool maxStart;
	private float ratio;
	private float ratioPlus;
	private float ratioSpeed;
	private int haveStar = -1;
	private int haveStarPlus = -1;
	private int needStar = -1;
	private const int RatioFrame = 45;

	void Start() {
		if (VisitManager.VisitMode) {
			this.gameObject.SetActive(false);
		}
		if (notStart) {
			return ;
		}
		Init();
	}

	public void Init() {
		levelNumLabel.text = SaveData.instance.data.level.ToString();
		ratio = 0.0f;
		maxStart = SaveData.instance.levelMax;
		if (SaveData.instance.levelMax) {
			levelMeter.fillAmount = 1.0f;
			levelMaxLabel.gameObject.SetActive(true);
			levelMaxLabel.text = "MAX";
		}
		else {
			string starNumStr = string.Empty;
			if (SaveData.instance.currentLevel != null &&
			    SaveData.instance.nextLevel != null) {
				// Stars past the current level's threshold over the gap to the next one: 30 stars
				// with thresholds 20 and 40 give haveStar 10, needStar 20 and ratio 0.5.
				haveStar = WorldManager.getStageStarsNumAll() - SaveData.instance.currentLevel.star;
				needStar = SaveData.instance.nextLevel.star - SaveData.instance.currentLevel.star;
				haveStarPlus = haveStar;
				if (needStar > 0) {
					ratio = (float)haveStar / (float)needStar;
				}
			}
			levelMeter.fillAmount = ratio;
			levelMaxLabel.text = starNumStr;
		}
		ratioPlus = ratio;
	}

	void Update () {
		if (ratio != ratioPlus) {
			ratio += ratioSpeed;
			// Crossing 1.0 means a level was gained, so both values drop by one and a target of
			// 1.3 carries on from about 0 up to 0.3; the label re-reads the saved level.
			if (ratio >= 1.0f) {
				ratio--;
				ratioPlus--;
				levelNumLabel.text = SaveData.instance.data.level.ToString();
				heartParticle.gameObject.SetActive(true);
				heartParticle.Play();
				// At max level Init makes the bar full and sets ratioPlus equal to ratio, which
				// stops the animation.
				if (LevelMaxCheck()) {
					return ;
				}
			}
			if (ratio >= ratioPlus) {
				ratio = ratioPlus;
				if (callMethod != null) {
					callMethod.Call();
				}
			}
			levelMeter.fillAmount = ratio;
		}
	}

	private bool LevelMaxCheck() {
		if (SaveData.instance.levelMax)
		{
			Init();
			if (callMethod != null) {
				callMethod.Call();
			}
			return true;
		}
		return false;
	}

	public void AddHaveStar(int add) {
		if (maxStart) {
			if (LevelMaxCheck()) {
				return ;
			}
		}
		else {
			haveStarPlus += add;
			ratioPlus = (float)haveStarPlus / (float)needStar;
			// Spreads the change over RatioFrame frames: going from 0.5 to 0.8 steps by 0.3 / 45,
			// about 0.0067 per frame.
			ratioSpeed = (ratioPlus - ratio) / RatioFrame;
		}
	}
}
