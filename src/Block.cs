/*
 * Each cell plays its own animations in Update: a fall under gravity, a swap along a path of
 * points, the shrink-and-spin of a release, a pop when its type changes, and a black hole flying
 * in. It reports to BlockManager through shared counters (fallTotal, swapTotal, releaseTotal,
 * releaseFinish, blackHoleAnimeNum) and through judgeFlag, which asks for the board to be judged
 * again. What a type does is read from Attribute, found by indexing blockAttributeList with type.
 * A release spreads through Hit, which calls ReleaseTweenStart on other cells, so lines, bombs and
 * colour clears chain across the board within the same call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 盤面の1マス。BlockManagerがblockBaseを複製して並べる.
/// マス（Block）は動かず、中身（色、種類、状態、ライフ…）だけがBlockManager.BlockSwapで入れ替わる。
/// 見た目はspriteをblockPosからずらして、落下・スワップ・発射の演出をする.
/// </summary>
public class Block : MonoBehaviour
{
	public BlockManager blockManager;

	#region 外部参照
	public UISprite sprite;
	/// <summary>
	/// 上乗せ表示（onSpriteName、タイムボムの数字など）.
	/// </summary>
	public UISprite hideSprite;
	public UISprite lineSprite;
	public UISprite lineXSprite;
	public UISprite lineYSprite;
	public UISprite plateSprite;
	/// <summary>
	/// マスにかかる鍵（扉、復帰型鍵）.
	/// </summary>
	public UISprite lockSprite;
	public GameObject background;
	public ParticleSystem particle;
	public ParticleSystem bonusParticle;
	public ParticleSystem bigParticle;
	public ParticleSystem plateExplosion;
	[HideInInspector]
	public Clover clover;
	#endregion

	#region 状態
	public enum Status
	{
		Wait,
		Fall,
		Swap,
	}

	/// <summary>
	/// The setter is private, so only SetType changes the type. Every Attribute lookup uses this
	/// value as an index into blockAttributeList.
	/// </summary>
	public int type { get; private set; }
	[HideInInspector]
	public int blockColor;
	[HideInInspector]
	public Status status;
	[HideInInspector]
	public bool releaseFlag;
	[HideInInspector]
	public int indexX;
	[HideInInspector]
	public int indexY;
	/// <summary>
	/// spriteの位置。落下中は上にずれていて0へ落ちる.
	/// </summary>
	[HideInInspector]
	public Vector3 blockPos;
	public float blockPosY
	{
		get{ return this.blockPos.y; }
		set{ this.blockPos.y = value; }
	}
	[HideInInspector]
	public int lifePoint = 1;
	[HideInInspector]
	public int timeBombCount;
	/// <summary>
	/// 発射後にその場でこの種類になる（0なら無し）.
	/// </summary>
	[HideInInspector]
	public int changeType;
	/// <summary>
	/// 次の判定でこの種類に変わる（0なら無し）.
	/// </summary>
	[HideInInspector]
	public int changeTypeTemp;
	[HideInInspector]
	public List<Vector3> nadareMoveList;
	#endregion

	#region マスの設定
	[HideInInspector]
	public bool swapPossibleCustom = true;
	[HideInInspector]
	public bool catchForgive = true;
	[HideInInspector]
	public bool fallFlagCustom = true;
	[HideInInspector]
	public bool releasePossibleStop;
	[HideInInspector]
	public bool sideReleaseFlagStop;
	[HideInInspector]
	public bool sameCheckFlagStop;
	[HideInInspector]
	public bool lock2Flag;
	[HideInInspector]
	public bool lock2IsXFlag;
	[HideInInspector]
	public bool rebornLockFlag;
	[HideInInspector]
	public int colorFlower;
	[HideInInspector]
	public bool loopPlateFlag;
	[HideInInspector]
	public bool lineFlag;
	[HideInInspector]
	public bool lineXFlag;
	[HideInInspector]
	public bool lineYFlag;
	[HideInInspector]
	public bool lineDispFlag;
	/// <summary>
	/// This counts the hits the plate has left. It goes down by one per release, but only while the
	/// manager's plateChangeFlag is on.
	/// </summary>
	int plateLife;
	int rebornCount;
	#endregion

	#region 判定
	[HideInInspector]
	public int specialCreateSameXType = -1;
	[HideInInspector]
	public bool xReleaseFlag;
	[HideInInspector]
	public bool bombReleaseFlag;
	[HideInInspector]
	public bool nineBombFlag;
	/// <summary>
	/// falseならReleaseTweenStartでパーティクルを再生済み.
	/// </summary>
	[HideInInspector]
	public bool particleFlag = true;
	/// <summary>
	/// 特殊ブロックの変化で消えている（隣にダメージを与えない）.
	/// </summary>
	[HideInInspector]
	public bool specialTypeChange;
	#endregion

	#region 演出
	/// <summary>
	/// These are durations in seconds, for the type-change pop and for the black hole's flight.
	/// </summary>
	const float typeChangeTime = 0.3f;
	const float blackHoleTime = 0.5f;

	/// <summary>
	/// Gravity is added to this every frame, and it is reset to 0 when the block lands.
	/// </summary>
	float fallSpeed;
	bool swapMove;
	float swapTimer;
	/// <summary>
	/// These are the points the sprite passes through, in local offsets, with one segment per
	/// BlockManager.swapTime.
	/// </summary>
	Vector3[] swapPoints;
	iTween.EaseType swapEaseType;
	bool swapSuccessFlag;
	bool swapReleaseCheck;
	Block swapBlock;
	bool releaseTween;
	float releaseTimer;
	bool typeChangeTween;
	float typeChangeTimer;
	[HideInInspector]
	public bool blackHoleAnimeFlag;
	GameObject blackHole;
	BlockManager.Type blackHoleChangeType;
	Vector3 blackHoleStartPos;
	float blackHoleTimer;
	#endregion

	/// <summary>
	/// There is no range check here, so type must be a valid index into blockAttributeList.
	/// </summary>
	Attribute attribute
	{
		get{ return this.blockManager.blockAttributeList[this.type]; }
	}

	//--------------------------------------------------
	#region イベント
	void Update()
	{
		// 落下
		if (this.status == Status.Fall)
		{
			this.UpdateFall();
		}
		// スワップ
		if (this.swapMove)
		{
			this.UpdateSwap();
		}
		// 発射
		if (this.releaseTween)
		{
			this.UpdateRelease();
		}
		// 種類変化
		if (this.typeChangeTween)
		{
			this.typeChangeTimer += Time.deltaTime;
			// rate goes from 0 to 1 over 0.3 s, and the scale shrinks from 1.5× to 1× spriteScale.
			// At 0.15 s, rate is 0.5 and the scale is 1.25×.
			float rate = Mathf.Min(this.typeChangeTimer / typeChangeTime, 1f);
			this.sprite.transform.localScale = this.attribute.spriteScale * (1.5f - rate * 0.5f);
			// The pop stops once rate reaches 1, leaving the sprite at its normal scale.
			this.typeChangeTween = rate < 1f;
		}
		// ブラックホール
		if (this.blackHoleAnimeFlag)
		{
			this.UpdateBlackHole();
		}
		// 回転プレート
		if (this.loopPlateFlag && this.plateLife > 0)
		{
			string[] loopSprite = this.blockManager.LoopPanelSprite;
			// The frame changes ten times a second. For example, with 4 loop sprites at 1.23 s,
			// (int)12.3 is 12, and 12 % 4 gives frame 0.
			this.plateSprite.spriteName = loopSprite[(int)(Time.time * 10f) % loopSprite.Length];
		}
		// Every frame, lineSprite follows lineFlag, whatever else changed it.
		this.lineSprite.enabled = this.lineFlag;
	}
	#endregion

	//--------------------------------------------------
	#region 種類と色
	public void SetType(int type)
	{
		// This is the full form: it redraws the sprites and refills life, the bomb count and
		// changeTypeTemp from the new type.
		this.SetType(type, true, true);
	}

	/// <summary>
	/// spriteChangeがfalseなら見た目は変えない（スワップ判定の仮入れ替え）。resetがfalseならライフとタイマーはそのまま（BlockSwapで持ってきた値）.
	/// </summary>
	public void SetType(int type, bool spriteChange, bool reset)
	{
		this.type = type;
		Attribute attribute = this.attribute;
		if (reset)
		{
			this.lifePoint = attribute.lifePoint;
			this.timeBombCount = attribute.timeBombCount;
			this.changeTypeTemp = 0;
		}
		// 色が決まっている種類、色の数だけ絵のない種類（パーティクルのマテリアルも色で引く）
		if (attribute.onlyColor != -1)
		{
			this.blockColor = attribute.onlyColor;
		}
		else if (this.blockColor >= attribute.spriteNames.Count)
		{
			this.blockColor = 0;
		}
		// A trial change only moves the data. The boss gauge check below is skipped as well.
		if (!spriteChange)
		{
			return;
		}
		this.UpdateSprite();

		// ボスゲージ（種類ごとに１つ）
		if (attribute.bossFlag && attribute.bossGauge == null)
		{
			this.blockManager.CreateBossGauge(this.sprite.spriteName, this);
		}
	}

	public void ChangeBlockColor(int color)
	{
		// The colour is not range-checked here. UpdateSprite shows sprite 0 for an out-of-range
		// colour, but blockColor keeps the value it was given.
		this.blockColor = color;
		this.UpdateSprite();
	}

	void UpdateSprite()
	{
		Attribute attribute = this.attribute;
		string spriteName = string.Empty;
		if (attribute.spriteNames.Count > 0)
		{
			// With no sprite names, the name stays empty, and the sprite is disabled just below.
			spriteName = attribute.spriteNames[this.blockColor >= 0 && this.blockColor < attribute.spriteNames.Count ? this.blockColor : 0];
		}
		// 色付きの種
		if (this.colorFlower > 0 && (this.type == (int)BlockManager.Type.Seed || this.type == (int)BlockManager.Type.Sprout || this.type == (int)BlockManager.Type.Flower))
		{
			// The seed number segment is swapped for the colour-seed number, and the flower colour
			// is appended. For example, with seed number 3, colour-seed number 5 and colorFlower
			// 2, a name "a_3_b" becomes "a_5_b_2".
			spriteName = spriteName.Replace("_" + this.blockManager.spriteNamesSeedNo + "_", "_" + this.blockManager.spriteNamesColorSeedNo + "_") + "_" + this.colorFlower;
		}
		this.sprite.spriteName = spriteName;
		this.sprite.enabled = !string.IsNullOrEmpty(spriteName);
		this.sprite.transform.localScale = attribute.spriteScale;

		// 上乗せ表示
		string onSpriteName = attribute.onSpriteName;
		Vector3 onSpriteScale = attribute.spriteScale;
		if (attribute.restTouchTimeBombFlag || attribute.restTouchEnemyFlag)
		{
			// Time bombs and rest-touch enemies show their count as the overlay, at
			// specialBlockScale3, instead of onSpriteName.
			onSpriteName = this.blockManager.GetTimeBombSprite(this.timeBombCount);
			onSpriteScale = this.blockManager.specialBlockScale3;
		}
		this.hideSprite.spriteName = onSpriteName;
		this.hideSprite.transform.localScale = onSpriteScale;
		// With no overlay name, the whole overlay object is hidden.
		this.hideSprite.gameObject.SetActive(!string.IsNullOrEmpty(onSpriteName));

		this.background.SetActive(attribute.backgroundUse);
		this.UpdateLineSprite();
		this.UpdateParticle();
	}

	/// <summary>
	/// 動く列の矢印は動ける中身のときだけ出す.
	/// </summary>
	void UpdateLineSprite()
	{
		if (!this.lineXFlag && !this.lineYFlag)
		{
			// Cells without arrows return here and leave lineDispFlag as it was.
			return;
		}
		// The arrows show only when the manager's check does not report this content as a type
		// that cannot move with the line.
		this.lineDispFlag = !this.blockManager.CheckNotLineMoveType(this);
		if (this.lineXFlag)
		{
			this.lineXSprite.gameObject.SetActive(this.lineDispFlag);
		}
		if (this.lineYFlag)
		{
			this.lineYSprite.gameObject.SetActive(this.lineDispFlag);
		}
	}

	/// <summary>
	/// 色に合わせてパーティクルのマテリアルを変える。ボーナスパーティクルは特殊ブロックの間だけ出す.
	/// </summary>
	public void UpdateParticle()
	{
		Attribute attribute = this.attribute;
		// The material is changed only when the list has an entry for this colour. Otherwise the
		// previous material stays.
		if (attribute.particleMaterialList.Count > this.blockColor)
		{
			this.particle.GetComponent<Renderer>().material = attribute.particleMaterialList[this.blockColor];
		}
		if (attribute.bonusParticleMaterialList.Count > 0)
		{
			// Colours past the end of the bonus list use its first material. Types with no bonus
			// materials stop the bonus glow.
			this.bonusParticle.GetComponent<Renderer>().material = attribute.bonusParticleMaterialList[this.blockColor < attribute.bonusParticleMaterialList.Count ? this.blockColor : 0];
			this.bonusParticle.Play();
		}
		else
		{
			this.bonusParticle.Stop();
		}
	}

	/// <summary>
	/// 補充されたブロックの種類を決める。確率はパーセント.
	/// </summary>
	public void TypeRandom()
	{
		int type = (int)BlockManager.Type.Normal;
		if (UnityEngine.Random.Range(0, 100) < this.blockManager.lineReleaseBlockProbability)
		{
			// Horizontal and vertical lines each come half the time.
			type = UnityEngine.Random.Range(0, 2) == 0 ? (int)BlockManager.Type.LineXRelease : (int)BlockManager.Type.LineYRelease;
		}
		else if (UnityEngine.Random.Range(0, 100) < this.blockManager.sameColorReleaseBlockProbability)
		{
			type = (int)BlockManager.Type.SameColorRelease;
		}
		else if (UnityEngine.Random.Range(0, 100) < this.blockManager.bombBlockProbability)
		{
			type = (int)BlockManager.Type.Bomb;
		}
		else
		{
			// Each type gets a fresh roll in list order, and the first type that passes wins.
			// Later types therefore come less often than their own percentage, and if none passes,
			// the block stays Normal.
			for (int n=0; n<this.blockManager.blockAttributeList.Count; n++)
			{
				if (this.blockManager.blockAttributeList[n].autoCreateProbability > 0 && UnityEngine.Random.Range(0, 100) < this.blockManager.blockAttributeList[n].autoCreateProbability)
				{
					type = n;
					break;
				}
			}
		}
		this.SetType(type);
	}

	public void TypeChangeTweenStart(int type)
	{
		this.TypeChangeTweenStart(type, true);
	}

	/// <summary>
	/// その場で別の種類に変わる。scoreFlagなら作った分の点が入る（そろって特殊ブロックができたとき）.
	/// </summary>
	public void TypeChangeTweenStart(int type, bool scoreFlag)
	{
		if (scoreFlag)
		{
			// The score is added before SetType, so AddReleaseScore still sees the type the block
			// had before it changed.
			this.blockManager.AddReleaseScore(this);
		}
		this.changeTypeTemp = 0;
		TypeChangeEffect.Create(this);
		this.SetType(type);
		// Types with a non-empty all-release list get the RainbowBlockCreate sound. All other
		// types get SpecialBlockCreate.
		MainManager.instance.PlaySound(this.blockManager.blockAttributeList[type].swapReleaseTypeAllReleaseList.Count > 0 ? MainManager.SoundType.RainbowBlockCreate : MainManager.SoundType.SpecialBlockCreate, true);
		this.typeChangeTimer = 0f;
		this.typeChangeTween = true;
		// 変化を見せてから次の判定
		this.blockManager.SetChangeFlagTrue();
		this.blockManager.judgeFlag = true;
	}

	public void AddLife(int add)
	{
		this.lifePoint += add;
		Attribute attribute = this.attribute;
		if (attribute.bossGauge != null)
		{
			// The gauge fill is life divided by the type's starting life. For example, a boss with
			// 10 life at 4 shows 0.4, and negative life shows 0.
			attribute.bossGauge.gauge.fillAmount = Mathf.Max(this.lifePoint, 0) / (float)attribute.lifePoint;
		}
	}

	public void SetPlateLife(int life)
	{
		this.plateLife = life;
		this.plateSprite.enabled = life > 0;
		if (life > 0)
		{
			// The sprite index is min(life, count) − 1. With 3 plate names, life 5 uses index 2
			// and life 1 uses index 0. A loop plate starts at its first frame, and then Update
			// animates it.
			this.plateSprite.spriteName = this.loopPlateFlag ? this.blockManager.LoopPanelSprite[0] : this.blockManager.plateSpriteNames[Mathf.Min(life, this.blockManager.plateSpriteNames.Count) - 1];
		}
	}

	/// <summary>
	/// 復帰型鍵の段階（BlockManager.RebornLockType）。Normalで鍵がかかり、壊れると手数ごとに戻る.
	/// </summary>
	public int RebornCount
	{
		// Cells without a reborn lock report Break, so checks for Normal never match them.
		get{ return this.rebornLockFlag ? this.rebornCount : (int)BlockManager.RebornLockType.Break; }
		set
		{
			if (!this.rebornLockFlag)
			{
				return;
			}
			// Values above Normal are capped to Normal, so any larger value also locks the cell.
			int count = Mathf.Min(value, (int)BlockManager.RebornLockType.Normal);
			// 鍵をかけられない中身なら手前で待つ
			if (count == (int)BlockManager.RebornLockType.Normal && !this.attribute.inRebornLockFlag)
			{
				count = (int)BlockManager.RebornLockType.Half;
			}
			this.rebornCount = count;
			bool lockFlag = count == (int)BlockManager.RebornLockType.Normal;
			// While locked, the cell cannot be caught, swapped or fall. Any other stage sets all
			// three back to true, whatever they were before.
			this.catchForgive = !lockFlag;
			this.swapPossibleCustom = !lockFlag;
			this.fallFlagCustom = !lockFlag;
			// count indexes the reborn-lock sprite list directly, so it must be a valid index
			// there.
			this.lockSprite.spriteName = this.blockManager.GetSpriteNamesRebornLock()[count];
			this.lockSprite.enabled = true;
			this.UpdateLineSprite();
		}
	}

	public void SetLockDoorSprite(string spriteName)
	{
		this.lockSprite.spriteName = spriteName;
		// An empty or null name hides the lock sprite.
		this.lockSprite.enabled = !string.IsNullOrEmpty(spriteName);
	}
	#endregion

	//--------------------------------------------------
	#region スワップ
	/// <summary>
	/// 交換X（'x'）は横、交換Y（'y'）は縦にしか入れ替えられない.
	/// </summary>
	public static bool Lock2SwapSuccessCheck(Block blockA, Block blockB)
	{
		// An X lock allows only partners in the same row (the same indexY), and a Y lock only
		// partners in the same column. For example, an X-locked A at (2,3) may swap with (3,3) but
		// not with (2,4).
		if (blockA.lock2Flag && (blockA.lock2IsXFlag ? blockA.indexY != blockB.indexY : blockA.indexX != blockB.indexX))
		{
			return false;
		}
		if (blockB.lock2Flag && (blockB.lock2IsXFlag ? blockB.indexY != blockA.indexY : blockB.indexX != blockA.indexX))
		{
			return false;
		}
		return true;
	}

	public void SwapStart(Block swapBlock, bool success)
	{
		this.SwapStart(swapBlock, success, iTween.EaseType.linear, false);
	}

	public void SwapStart(Block swapBlock, bool success, iTween.EaseType easeType, bool lineMove)
	{
		this.SwapStart(swapBlock, success, easeType, lineMove, false, Vector3.zero);
	}

	/// <summary>
	/// lastFlagなら列の先頭（firstPos）から動いてくる（動く列の最後のマス）.
	/// </summary>
	public void SwapStart(Block swapBlock, bool success, iTween.EaseType easeType, bool lineMove, bool lastFlag, Vector3 firstPos)
	{
		this.SwapStart(swapBlock, success, easeType, lineMove, lastFlag, firstPos, false, null);
	}

	/// <summary>
	/// 中身はもう入れ替わっている（successのとき）ので、相手の位置から自分の位置へspriteを動かす.
	/// 失敗なら相手の位置まで行って戻る。nadareならpath（ワールド座標）を通って滑り落ちる.
	/// 終わるまでstatusはSwapで、BlockManager.swapTotalに数える.
	/// </summary>
	public void SwapStart(Block swapBlock, bool success, iTween.EaseType easeType, bool lineMove, bool lastFlag, Vector3 firstPos, bool nadare, Vector3[] path)
	{
		// The swap is counted only once, so calling SwapStart again on a moving block does not
		// raise swapTotal twice.
		if (this.status != Status.Swap)
		{
			this.status = Status.Swap;
			this.blockManager.swapTotal++;
		}
		// This is the other cell's position seen from this cell, plus the current offset. For
		// example, with this cell at (60,0), the other cell at (0,0) and blockPos zero, the result
		// is (−60,0), so the sprite starts over the other cell.
		Vector3 swapPos = (lastFlag ? firstPos : swapBlock.transform.localPosition) - this.transform.localPosition + this.blockPos;
		if (!success)
		{
			// A failed swap goes out and back over two segments, so it takes twice swapTime.
			this.swapPoints = new Vector3[]{ this.blockPos, swapPos, this.blockPos };
		}
		else if (nadare)
		{
			this.swapPoints = new Vector3[path.Length + 1];
			this.swapPoints[0] = swapPos;
			for (int n=0; n<path.Length; n++)
			{
				// The path is in world space, so each point is turned into this cell's local space
				// before the offset is added.
				this.swapPoints[n + 1] = this.transform.InverseTransformPoint(path[n]) + this.blockPos;
			}
		}
		else
		{
			this.swapPoints = new Vector3[]{ swapPos, this.blockPos };
		}
		this.swapEaseType = easeType;
		this.swapSuccessFlag = success;
		// プレイヤーのスワップだけ特殊ブロックの組み合わせが発動する
		this.swapReleaseCheck = !lineMove && !nadare;
		this.swapBlock = swapBlock;
		this.swapTimer = 0f;
		this.swapMove = true;
		// The sprite jumps to the first point at once, so there is no frame where it shows at its
		// resting place.
		this.SetSpritePosition(this.swapPoints[0]);
	}

	void UpdateSwap()
	{
		this.swapTimer += Time.deltaTime;
		float time = this.swapTimer / BlockManager.swapTime;
		// time counts in segments, and point is the current segment. With swapTime 0.2 and a timer
		// of 0.3, time is 1.5, which is halfway along segment 1. The move finishes once point
		// reaches the last index.
		int point = (int)time;
		if (point >= this.swapPoints.Length - 1)
		{
			this.SwapFinish();
			return;
		}
		float rate = time - point;
		if (this.swapEaseType == iTween.EaseType.easeInOutCubic)
		{
			// Each segment is eased on its own. A rate of 0.25 becomes 0.0625, 0.5 stays 0.5, and
			// 0.75 becomes 0.9375.
			rate = rate < 0.5f ? 4f * rate * rate * rate : 1f - Mathf.Pow(2f - 2f * rate, 3f) / 2f;
		}
		this.SetSpritePosition(Vector3.Lerp(this.swapPoints[point], this.swapPoints[point + 1], rate));
	}

	void SwapFinish()
	{
		this.swapMove = false;
		this.SetSpritePosition(this.blockPos);
		// 途中で止められた（BlockManagerの20秒チェック）
		if (this.status != Status.Swap)
		{
			return;
		}
		this.status = Status.Wait;
		this.blockManager.swapTotal--;
		if (!this.swapSuccessFlag)
		{
			return;
		}
		// Only a successful swap asks for the board to be judged again.
		this.blockManager.judgeFlag = true;
		// The combination fires only for the pair that matches the manager's last caught and
		// swapped blocks, in either order. Both blocks finish separately and may each reach
		// SwapRelease. Once the first call has started this block's release, releaseFlag makes the
		// second call return early.
		if (this.swapReleaseCheck && ((this.blockManager.catchBlockPrev == this && this.blockManager.swapBlockPrev == this.swapBlock) || (this.blockManager.swapBlockPrev == this && this.blockManager.catchBlockPrev == this.swapBlock)))
		{
			this.SwapRelease(this.swapBlock);
		}
	}

	/// <summary>
	/// スワップで発動するブロック（スロー、鍵と扉、虹・爆弾・光りの組み合わせ）.
	/// </summary>
	void SwapRelease(Block swapBlock)
	{
		if (this.releaseFlag)
		{
			return;
		}
		Attribute attribute = this.attribute;
		if (attribute.swapReleaseFlag)
		{
			// Types that release on a swap release only themselves, with no combination effect.
			this.ReleaseTweenStart();
			return;
		}
		// 鍵を扉に入れた（中身が入れ替わったので、扉のマスに鍵がいる）
		if (this.type == (int)BlockManager.Type.LockDoorKey && swapBlock.type == (int)BlockManager.Type.LockDoor)
		{
			this.blockManager.BreakDoor(this, 0, LockDoor.LockType.Key);
			return;
		}
		if (this.type == (int)BlockManager.Type.LockDoor && swapBlock.type == (int)BlockManager.Type.LockDoorKey)
		{
			// The door side is released by force and without score.
			this.ReleaseTweenStart(false, true);
			return;
		}

		// The lists are tested against the partner's type in this order, and the first one that
		// matches decides the combination.
		if (attribute.swapReleaseTypeAllReleaseList.Contains(swapBlock.type))
		{
			// 虹と虹で全部
			this.blockManager.rainbowBlockEffect.Create(this);
			for (int y=0; y<this.blockManager.blockTotalY; y++)
			{
				for (int x=0; x<this.blockManager.blockTotalX; x++)
				{
					// Hit skips this block and any cell that is not Wait. The two swapped blocks
					// are released by the ReleaseTweenStart calls at the end.
					this.Hit(x, y);
				}
			}
		}
		else if (attribute.swapReleaseTypeSameColorList.Contains(swapBlock.type))
		{
			this.ReleaseColor(swapBlock.blockColor);
		}
		else if (attribute.swapReleaseTypeSameColorLineReleaseList.Contains(swapBlock.type))
		{
			// 相手の色が全部光りブロックになって次の判定で発射
			this.blockManager.rainbowBlockEffect.Create(this);
			for (int y=0; y<this.blockManager.blockTotalY; y++)
			{
				for (int x=0; x<this.blockManager.blockTotalX; x++)
				{
					Block block = this.blockManager.blocks[y, x];
					if (block.type == (int)BlockManager.Type.Normal && block.blockColor == swapBlock.blockColor && !block.sameCheckFlagStop)
					{
						block.changeTypeTemp = UnityEngine.Random.Range(0, 2) == 0 ? (int)BlockManager.Type.AutoReleaseLineXRelease : (int)BlockManager.Type.AutoReleaseLineYRelease;
					}
				}
			}
			MainManager.instance.PlaySound(MainManager.SoundType.SpecialMixLine, true);
		}
		else if (attribute.swapReleaseTypeDoubleSameColorReleaseList.Contains(swapBlock.type))
		{
			// 相手の色ともう１色
			this.ReleaseColor(swapBlock.blockColor);
			if (this.blockManager.blockColorTotal > 1)
			{
				// The second colour is drawn from every colour except the partner's. With 5
				// colours and partner colour 2, the draw gives 0–3, then 2 becomes 3 and 3 becomes
				// 4, so 0, 1, 3 and 4 are equally likely.
				int color = UnityEngine.Random.Range(0, this.blockManager.blockColorTotal - 1);
				this.ReleaseColor(color >= swapBlock.blockColor ? color + 1 : color);
			}
		}
		else if (attribute.swapReleaseTypeNineCrossReleaseList.Contains(swapBlock.type))
		{
			// 爆弾と光りで３列ずつ縦横
			for (int n=-1; n<=1; n++)
			{
				// This releases three rows and three columns centred on this cell. Rows or columns
				// past the board's edge fall out in Hit.
				this.ReleaseLine(true, this.indexY + n);
				this.ReleaseLine(false, this.indexX + n);
			}
			MainManager.instance.PlaySound(MainManager.SoundType.SpecialMixLine, true);
		}
		else if (attribute.swapReleaseTypeNineBombList.Contains(swapBlock.type))
		{
			// 爆弾と爆弾で大きい爆発
			this.nineBombFlag = true;
			// Both blocks are marked, so each one uses ReleaseNine with range 2 when it is
			// released.
			swapBlock.nineBombFlag = true;
			MainManager.instance.PlaySound(MainManager.SoundType.SpecialMixBomb, true);
		}
		else if (attribute.swapReleaseTypeCrossReleaseList.Contains(swapBlock.type))
		{
			// 光りと光りで十字
			this.ReleaseLine(true, this.indexY);
			this.ReleaseLine(false, this.indexX);
		}
		else
		{
			// With no combination, nothing is released and both blocks stay as they are.
			return;
		}
		this.ReleaseTweenStart();
		swapBlock.ReleaseTweenStart();
	}

	void SetSpritePosition(Vector3 position)
	{
		this.sprite.transform.localPosition = position;
		position.z -= 2f;
		this.hideSprite.transform.localPosition = position;
	}
	#endregion

	//--------------------------------------------------
	#region 落下
	/// <summary>
	/// BlockManagerがstatusをFallにしてblockPosを上にずらしたら、重力で0まで落ちる.
	/// </summary>
	void UpdateFall()
	{
		this.fallSpeed += BlockManager.gravity * Time.deltaTime;
		// A landing that overshoots below 0 is clamped back to 0 just below.
		this.blockPos.y += this.fallSpeed * Time.deltaTime;
		if (this.blockPos.y <= 0f)
		{
			this.blockPos.y = 0f;
			this.fallSpeed = 0f;
			this.status = Status.Wait;
			// The landing takes the block out of fallTotal and asks for the board to be judged
			// again.
			this.blockManager.fallTotal--;
			this.blockManager.judgeFlag = true;
			MainManager.instance.PlaySound(MainManager.SoundType.FallFinish, true);
		}
		this.SetSpritePosition(this.blockPos);
	}
	#endregion

	//--------------------------------------------------
	#region 発射
	public void ReleaseTweenStart()
	{
		this.ReleaseTweenStart(true, false);
	}

	/// <summary>
	/// ブロックを消す。blockReleaseTimeの演出のあとBlockManager.releaseFinishに数え、全部そろうとBlockManager.ReleaseFinishで落下と補充になる.
	/// scoreFlagなら点を入れる。forceFlagなら消せない種類や扉の中でも消す（扉が開いた、ブラックホール、クリアブロック）.
	/// </summary>
	public void ReleaseTweenStart(bool scoreFlag, bool forceFlag)
	{
		if (this.releaseFlag)
		{
			return;
		}
		Attribute attribute = this.attribute;
		// Force bypasses only this check. A reborn lock or remaining life still stops a forced
		// release below.
		if (!forceFlag && (!attribute.releasePossible || this.releasePossibleStop))
		{
			return;
		}
		// 復帰型鍵が壊れるだけ
		if (this.RebornCount == (int)BlockManager.RebornLockType.Normal)
		{
			// The lock breaks in place of the release, and the content stays where it is.
			this.RebornCount = (int)BlockManager.RebornLockType.Break;
			ReleaseEffect.Create(this);
			MainManager.instance.PlaySound(MainManager.SoundType.LockCrush, true);
			return;
		}
		// ライフが残る
		if (this.lifePoint > 1)
		{
			this.AddLife(-1);
			this.blockManager.damageEffect.Create(this);
			return;
		}

		this.releaseFlag = true;
		this.blockManager.releaseFlag = true;
		// releaseTotal counts releases that have started. UpdateRelease raises releaseFinish when
		// each one ends, so the two counts match once all are done.
		this.blockManager.releaseTotal++;
		this.releaseTimer = 0f;
		this.releaseTween = true;
		if (scoreFlag)
		{
			this.blockManager.AddReleaseScore(this);
		}

		// パーティクル
		this.particleFlag = false;
		// A colour with no material in the list plays no release particle.
		if (attribute.particleMaterialList.Count > this.blockColor)
		{
			this.particle.GetComponent<Renderer>().material = attribute.particleMaterialList[this.blockColor];
			this.particle.Play();
		}
		if (attribute.bigParticleMaterialList.Count > this.blockColor)
		{
			this.bigParticle.GetComponent<Renderer>().material = attribute.bigParticleMaterialList[this.blockColor];
			this.bigParticle.Play();
		}
		if (attribute.explosionMaterial != null && attribute.explosionParticlePlay)
		{
			this.plateExplosion.GetComponent<Renderer>().material = attribute.explosionMaterial;
			this.plateExplosion.Play();
		}

		// プレート
		if (this.plateLife > 0 && this.blockManager.plateChangeFlag)
		{
			this.SetPlateLife(this.plateLife - 1);
			// When the last plate hit is used up, the manager's plate counter for that kind drops,
			// and loopPlateExist is worked out again.
			if (this.plateLife == 0)
			{
				if (this.loopPlateFlag)
				{
					this.blockManager.loopPlateTotal--;
					this.blockManager.loopPlateExist = this.blockManager.loopPlateTotal > 0;
				}
				else
				{
					this.blockManager.plateTotal--;
				}
			}
			this.plateExplosion.GetComponent<Renderer>().material = this.blockManager.plateExplosionMaterial;
			this.plateExplosion.Play();
		}

		if (attribute.releaseTweenStartMethodListBlock != null)
		{
			// This is a per-type hook. A null value means the type has none.
			attribute.releaseTweenStartMethodListBlock(this);
		}

		// 特殊ブロックの発射
		if (attribute.lineXReleaseFlag)
		{
			this.blockManager.lineXReleaseEffect.Create(this);
			this.ReleaseLine(true, this.indexY);
		}
		if (attribute.lineYReleaseFlag)
		{
			this.blockManager.lineYReleaseEffect.Create(this);
			this.ReleaseLine(false, this.indexX);
		}
		if (attribute.nineReleaseFlag)
		{
			// 爆弾同士なら５×５
			this.ReleaseNine(this.nineBombFlag ? 2 : 1);
		}
		if (attribute.sameColorReleaseFlag)
		{
			this.ReleaseColor(this.blockColor);
		}
		if (attribute.plusReleaseFlag)
		{
			this.Hit(this.indexX - 1, this.indexY);
			this.Hit(this.indexX + 1, this.indexY);
			this.Hit(this.indexX, this.indexY - 1);
			this.Hit(this.indexX, this.indexY + 1);
		}
		if (attribute.randomReleaseFlag)
		{
			// Range(0, 3) gives 0, 1 or 2, so a horizontal line, a vertical line and a 3×3 blast
			// are equally likely.
			switch (UnityEngine.Random.Range(0, 3))
			{
				case 0:
					this.blockManager.lineXReleaseEffect.Create(this);
					this.ReleaseLine(true, this.indexY);
					break;
				case 1:
					this.blockManager.lineYReleaseEffect.Create(this);
					this.ReleaseLine(false, this.indexX);
					break;
				case 2:
					this.ReleaseNine(1);
					break;
			}
		}
		if (attribute.specialBlockToHinderList.Count > 0)
		{
			this.SpecialBlockToHinder(attribute.specialBlockToHinderList);
		}
		if (attribute.slowTime > 0f)
		{
			// A type with a positive slowTime slows the game by slowScale for that long.
			this.blockManager.SlowStart(attribute.slowScale, attribute.slowTime, true);
		}
	}

	void UpdateRelease()
	{
		this.releaseTimer += Time.deltaTime;
		// Over blockReleaseTime, the sprite shrinks linearly and turns once. Halfway through, it
		// is at half scale and rotated 180°.
		float rate = this.releaseTimer / this.blockManager.blockReleaseTime;
		if (rate < 1f)
		{
			this.sprite.transform.localScale = this.attribute.spriteScale * (1f - rate);
			this.sprite.transform.localEulerAngles = Vector3.forward * 360f * rate;
			return;
		}
		this.releaseTween = false;
		this.sprite.transform.localScale = Vector3.zero;
		// The finished release is counted, so the manager can tell when every started release has
		// ended.
		this.blockManager.releaseFinish++;
		if (this.attribute.releaseTweenFinishMethodListBlock != null)
		{
			this.attribute.releaseTweenFinishMethodListBlock(this);
		}
	}

	/// <summary>
	/// 爆風などで(x, y)のブロックを消す。消せない種類でも変化先があれば変化させる（石→こわれる石）.
	/// </summary>
	void Hit(int x, int y)
	{
		// Coordinates off the board are ignored, so callers can pass neighbours and whole lines
		// without checking bounds.
		if (x < 0 || x >= this.blockManager.blockTotalX || y < 0 || y >= this.blockManager.blockTotalY)
		{
			return;
		}
		Block block = this.blockManager.blocks[y, x];
		Attribute attribute = this.blockManager.blockAttributeList[block.type];
		// Hit never affects the block itself, moving cells, protected cells or empty cells.
		if (block == this || block.status != Status.Wait || block.releasePossibleStop || attribute.emptyFlag)
		{
			return;
		}
		block.bombReleaseFlag = true;
		// Force is used only for types that cannot be released but have a releaseChangeType, so
		// those get past the releasePossible check. Other types that cannot be released stay.
		block.ReleaseTweenStart(true, !attribute.releasePossible && attribute.releaseChangeType.Count > 0);
	}

	/// <summary>
	/// xLineなら横一列（y）、でなければ縦一列（x）.
	/// </summary>
	void ReleaseLine(bool xLine, int index)
	{
		// A horizontal line walks x along row index. A vertical line walks y down column index.
		int total = xLine ? this.blockManager.blockTotalX : this.blockManager.blockTotalY;
		for (int n=0; n<total; n++)
		{
			if (xLine)
			{
				this.Hit(n, index);
			}
			else
			{
				this.Hit(index, n);
			}
		}
	}

	void ReleaseNine(int range)
	{
		this.blockManager.nineReleaseEffect.Create(this);
		// Range 1 covers 3×3 cells and range 2 covers 5×5, always centred on this cell.
		for (int y=-range; y<=range; y++)
		{
			for (int x=-range; x<=range; x++)
			{
				this.Hit(this.indexX + x, this.indexY + y);
			}
		}
	}

	void ReleaseColor(int color)
	{
		this.blockManager.rainbowBlockEffect.Create(this);
		for (int y=0; y<this.blockManager.blockTotalY; y++)
		{
			for (int x=0; x<this.blockManager.blockTotalX; x++)
			{
				Block block = this.blockManager.blocks[y, x];
				// A cell is hit only when it has the same colour, its type takes part in
				// same-colour checks, and it is not stopped from them.
				if (block.blockColor == color && this.blockManager.blockAttributeList[block.type].sameCheckFlag && !block.sameCheckFlagStop)
				{
					this.Hit(x, y);
				}
			}
		}
	}

	/// <summary>
	/// 鎖ブロックが消えると、盤面の特殊ブロックがヒンダーになる.
	/// </summary>
	void SpecialBlockToHinder(List<int> typeList)
	{
		for (int y=0; y<this.blockManager.blockTotalY; y++)
		{
			for (int x=0; x<this.blockManager.blockTotalX; x++)
			{
				Block block = this.blockManager.blocks[y, x];
				// These cells are marked as released with Hinder as their changeType, but without
				// ReleaseTweenStart. They therefore add nothing to releaseTotal and score nothing.
				if (!block.releaseFlag && block.status == Status.Wait && typeList.Contains(block.type))
				{
					block.changeType = (int)BlockManager.Type.Hinder;
					block.releaseFlag = true;
					block.specialTypeChange = true;
					TypeChangeEffect.Create(block);
				}
			}
		}
	}

	/// <summary>
	/// クリアブロックは下に落ちる先がなくなったら（一番下、または下が全部すり抜けるマス）集まる.
	/// </summary>
	public void ClearBlockTweenStart()
	{
		if (this.releaseFlag || this.status != Status.Wait)
		{
			return;
		}
		// On the bottom row this loop is empty, so the block is always gathered there.
		for (int y=this.indexY + 1; y<this.blockManager.blockTotalY; y++)
		{
			Attribute attribute = this.blockManager.blockAttributeList[this.blockManager.blocks[y, this.indexX].type];
			// Any cell below that is solid or empty stops the gathering.
			if (!attribute.throughFlag || attribute.emptyFlag)
			{
				return;
			}
		}
		this.blockManager.clearBlockExist--;
		// Colours 0–2 each have their own total and existing counts. Other colours lower only
		// clearBlockExist.
		switch (this.blockColor)
		{
			case 0:
				this.blockManager.clearBlockATotal--;
				this.blockManager.clearBlockAExist--;
				break;
			case 1:
				this.blockManager.clearBlockBTotal--;
				this.blockManager.clearBlockBExist--;
				break;
			case 2:
				this.blockManager.clearBlockCTotal--;
				this.blockManager.clearBlockCExist--;
				break;
		}
		MainManager.instance.PlaySound(MainManager.SoundType.ClearBlock, true);
		// The gathered block is released by force, with score.
		this.ReleaseTweenStart(true, true);
	}
	#endregion

	//--------------------------------------------------
	#region クローバー
	public bool CloverColorCheck(int color, bool breakFlag, bool allFlag)
	{
		// A cell without a clover always answers false.
		return this.clover != null && this.clover.ColorCheck(color, breakFlag, allFlag);
	}

	/// <summary>
	/// 隣で消えて葉が落ちた。残っていればtrue（消えない）。集め終わったクローバーは何も起きないのでtrue.
	/// </summary>
	public bool CloverColorBreak()
	{
		if (this.clover == null)
		{
			return this.type == (int)BlockManager.Type.Clover;
		}
		return this.clover.ColorBreak();
	}
	#endregion

	//--------------------------------------------------
	#region ブラックホール
	/// <summary>
	/// ブラックホールが吸い込みに来て、中身はchangeTypeになる（Normalなら消えて補充）.
	/// </summary>
	public void StartBlackHoleTween(GameObject blackHole, BlockManager.Type changeType)
	{
		this.blackHoleAnimeFlag = true;
		this.blockManager.blackHoleAnimeNum++;
		this.blackHole = blackHole;
		this.blackHoleChangeType = changeType;
		// The start point is taken in world space, and UpdateBlackHole moves the black hole from
		// there to this cell. At 0.25 s it is halfway.
		this.blackHoleStartPos = blackHole.transform.position;
		this.blackHoleTimer = 0f;
	}

	void UpdateBlackHole()
	{
		this.blackHoleTimer += Time.deltaTime;
		float rate = Mathf.Min(this.blackHoleTimer / blackHoleTime, 1f);
		this.blackHole.transform.position = Vector3.Lerp(this.blackHoleStartPos, this.transform.position, rate);
		if (rate < 1f)
		{
			return;
		}
		this.blackHoleAnimeFlag = false;
		this.blockManager.blackHoleAnimeNum--;
		// The change happens only if the cell is still waiting and unreleased when the black hole
		// arrives. Otherwise it just arrives and stops counting.
		if (this.status == Status.Wait && !this.releaseFlag)
		{
			this.changeType = (int)this.blackHoleChangeType;
			// The black hole's change is released by force and scores nothing.
			this.ReleaseTweenStart(false, true);
		}
	}
	#endregion

	//--------------------------------------------------
	#region 属性
	/// <summary>
	/// ブロックの種類ごとの性質。BlockManager.blockAttributeListにBlockManager.Typeの順で並ぶ.
	/// </summary>
	public class Attribute
	{
		public List<string> spriteNames = new List<string>();
		/// <summary>
		/// The default sprite scale is 67 × 67 units.
		/// </summary>
		public Vector3 spriteScale = new Vector3(67f, 67f, 1f);
		/// <summary>
		/// 上乗せ表示.
		/// </summary>
		public string onSpriteName;
		/// <summary>
		/// -1以外ならその色だけ.
		/// </summary>
		public int onlyColor = -1;
		public int lifePoint = 1;
		public int timeBombCount;
		/// <summary>
		/// 補充されるときにこの種類になる確率（パーセント）.
		/// </summary>
		public int autoCreateProbability;
		/// <summary>
		/// When slowTime is above 0, a release of this type starts SlowStart with slowScale.
		/// </summary>
		public float slowTime;
		public float slowScale;
		public BossGauge bossGauge;

		#region パーティクル
		public List<Material> particleMaterialList = new List<Material>();
		public List<Material> bonusParticleMaterialList = new List<Material>();
		public List<Material> bigParticleMaterialList = new List<Material>();
		public Material explosionMaterial;
		public bool explosionParticlePlay = true;
		#endregion

		#region 判定
		public bool sameCheckFlag = true;
		/// <summary>
		/// この長さ以上そろうとこの種類ができる（100はできない）.
		/// </summary>
		public int specialCreateSameX = 100;
		public int specialCreateSameY = 100;
		/// <summary>
		/// 縦横の交差でできる.
		/// </summary>
		public bool specialCreateCross;
		#endregion

		#region スワップ
		public bool swapPossible = true;
		/// <summary>
		/// falseなら並ばなくてもswapPossibleTypeListの相手とだけ入れ替わる.
		/// </summary>
		public bool swapSuccess = true;
		public bool swapPossibleAllFlag;
		public List<int> swapPossibleTypeList = new List<int>();
		/// <summary>
		/// スワップすると発射.
		/// </summary>
		public bool swapReleaseFlag;
		public List<int> swapReleaseTypeSameColorList = new List<int>();
		public List<int> swapReleaseTypeSameColorLineReleaseList = new List<int>();
		public List<int> swapReleaseTypeDoubleSameColorReleaseList = new List<int>();
		public List<int> swapReleaseTypeAllReleaseList = new List<int>();
		public List<int> swapReleaseTypeNineCrossReleaseList = new List<int>();
		public List<int> swapReleaseTypeNineBombList = new List<int>();
		public List<int> swapReleaseTypeCrossReleaseList = new List<int>();
		#endregion

		#region 発射
		public bool releasePossible = true;
		public bool autoRelease;
		public bool sameColorReleaseFlag;
		public bool nineReleaseFlag;
		public bool lineXReleaseFlag;
		public bool lineYReleaseFlag;
		public bool plusReleaseFlag;
		public bool randomReleaseFlag;
		/// <summary>
		/// 発射されるとこの中のどれかになってその場に残る.
		/// </summary>
		public List<int> releaseChangeType = new List<int>();
		public List<int> specialBlockToHinderList = new List<int>();
		public List<CallMethod> releaseFinishMethodList = new List<CallMethod>();
		/// <summary>
		/// These hooks run when a release starts and when its animation ends. A null value means
		/// the type has no hook.
		/// </summary>
		public Action<Block> releaseTweenStartMethodListBlock;
		public Action<Block> releaseTweenFinishMethodListBlock;
		#endregion

		#region 隣で消えたとき
		public bool sideReleaseFlag;
		public bool sideSpecialReleaseFlag;
		#endregion

		#region 盤面
		public bool fallFlag = true;
		public bool emptyFlag;
		public bool throughFlag;
		public bool backgroundUse = true;
		public bool clearBlockFlag;
		public bool inBlackHoleFlag;
		public bool inRebornLockFlag;
		public bool inedibleFlag;
		#endregion

		#region 敵
		public bool enemyFlag;
		public bool bossFlag;
		public bool autoMoveFlag;
		public bool autoColorChangeFlag;
		public bool autoLongSwapFlag;
		public bool eatFlag;
		public bool restTouchTimeBombFlag;
		public bool restTouchEnemyFlag;
		#endregion
	}
	#endregion
}
