/*
 * Drives the hamster in the dress-up scene on top of CatManager. Awake gives each motion its
 * animator by index, and OnEnable initialises the hamster and then puts on the dress equipped in
 * SaveData.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 着せ替えシーンのハムスター
/// 動きはモーションごとのアニメーター、着せ替えは部位ごとのスプライトで見せる
/// </summary>
public class HamsterAnimation : CatManager
{
	// MotionTypeの順に、そのモーションで出すアニメーター
	public List<Animator> animatorList = new List<Animator>();
	// DressUp.Typeの順に、部位のスプライト
	public List<UISprite> dressSpriteList = new List<UISprite>();

	void Awake()
	{
		// Only as many entries as the shorter list holds are paired, so extra animators or motions
		// stay unassigned.
		for (int i = 0, imax = Mathf.Min(animatorList.Count, catMotion.Count); i < imax; i++)
		{
			catMotion[i].animator = animatorList[i];
		}
	}

	void OnEnable()
	{
		InitOnEnable();
		SetDress();
	}

	protected override void ChangeAnimator()
	{
		// Only the current motion's animator object stays active; every other assigned animator is
		// switched off.
		Animator animator = catMotion[(int)motionType].animator;
		for (int i = 0, imax = catMotion.Count; i < imax; i++)
		{
			if (catMotion[i].animator != null && catMotion[i].animator != animator)
			{
				catMotion[i].animator.gameObject.SetActive(false);
			}
		}
		if (animator != null)
		{
			animator.gameObject.SetActive(true);
		}

		// チュートリアルの撫でる所はハムスターを撫でても進む
		if (motionType == MotionType.Stroke && cageManager != null)
		{
			cageManager.HamsterStrokeTutorial();
		}
	}

	// 0は何もつけない
	public void ChangeDressItemNo(DressUp.Type type, int itemNo)
	{
		UISprite sprite = dressSpriteList[(int)type];
		sprite.gameObject.SetActive(itemNo > 0);
		if (itemNo > 0)
		{
			// The sprite name joins the enum name and the number, so clothes with item 3 becomes
			// clothes_3.
			sprite.spriteName = type + "_" + itemNo;
		}
	}

	// 装備しているものを着せる
	public void SetDress()
	{
		for (int i = (int)DressUp.Type.head; i < (int)DressUp.Type.total; i++)
		{
			ChangeDressItemNo((DressUp.Type)i, SaveData.instance.GetUseDress((DressUp.Type)i));
		}
	}
}
