/*
 * Runs a grid puzzle board built from Block objects. It builds the grid and a per-type attribute
 * table from stage data, turns mouse drags or taps into swaps between neighbouring cells, and
 * finds row and column runs of at least blockReleaseCount same-coloured cells. It then clears
 * those runs, pulls the blocks above down and spawns new ones at the top. Each frame Update runs
 * the swap, judge, release, combo, hint, slow and black-hole steps in that order, unless stopFlag
 * is set. The public counters fallTotal, swapTotal, releaseTotal and releaseFinish decide when
 * judging, release finishing and the end-of-chain work may run; ReleaseFinish sets judgeFlag so
 * the board is checked again after every wave. When the board is still, UpdateHint tries every
 * neighbouring swap; if none works, the board is rebuilt and seeded with a move.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Attach this component to the scene object that owns the board. Start calls Init once, and the
/// inspector fields below must be assigned before that happens.
/// </summary>
public class BlockManager : MonoBehaviour
{
	/// <summary>
	/// Stage-mode controller. Reset does nothing once its resultFlag is set, the '色' layout cell
	/// switches it to coloured flowers, and an AddTime start item adds three to its restTouchPlus.
	/// </summary>
	public StageModeManager stageModeManager;
	
	#region 定数
	/// <summary>
	/// Width used in place of blockTotalX when StageData.EndlessEventFlag is set on the first
	/// build; it also feeds the board scale-down.
	/// </summary>
	public static int EventStageWidth = 9;
	/// <summary>
	/// Height used in place of blockTotalY for endless events; the larger of this and
	/// EventStageWidth, divided by 9, is the factor the board scale is divided by.
	/// </summary>
	public static int EventStageHeight = 9;
	
	public const int EventBlockTotal = 9;

	/// <summary>
	/// Block types queued before a stage starts. The next CreateBlocks places each one on a random
	/// Normal cell, or, for AddTime, grants extra moves, and then empties the list, so each entry
	/// is used once.
	/// </summary>
	public static List<Type> startCreateBlocks = new List<Type>();
	#endregion

	//--------------------------------------------------
	#region 外部参照
	public GameObject blockScale;
	/// <summary>
	/// Camera used to turn each block's world position into a screen point, so that Catch and
	/// SwapJudge can compare it with the mouse position.
	/// </summary>
	public Camera eyeCamera;
	/// <summary>
	/// While this window is active, UpdateSwap ignores all input.
	/// </summary>
	public GameObject missionWindowWindow;
	/// <summary>
	/// Receives the seconds added when an AddTime block is cleared.
	/// </summary>
	public TimeGauge timeGauge;

	public TypeChangeEffect typeChangeEffect;
	public ReleaseEffect releaseEffect;
	public LineReleaseEffect lineXReleaseEffect;
	public LineReleaseEffect lineYReleaseEffect;
	public NineReleaseEffect nineReleaseEffect;
	public RainbowBlockEffect rainbowBlockEffect;
	/// <summary>
	/// Creates the hit effect shown when a side-damaged block loses life but still has life left.
	/// </summary>
	public DamageEffect damageEffect;
	/// <summary>
	/// Plays the burst and the rest-touch effect when a time bomb's count reaches zero in
	/// UpdateCombo.
	/// </summary>
	public TimeBombBlockEffect timeBombBlockEffect;

	public const float swapTime = 0.175f; // 時間
	public const float gravity = -3000f; // 重力加速度

	public int lineReleaseBlockProbability; // 光る武器プロバビリティ
	public int sameColorReleaseBlockProbability; // 虹発射プロバビリティ
	public int bombBlockProbability; // 爆弾プロバビリティ
	/// <summary>
	/// Copied into the AddTime attribute's autoCreateProbability while the attribute table is first
	/// built; changing it later does not update the table.
	/// </summary>
	public int addTimeBlockProbability; // ＋３秒ブロックプロバビリティ
	
	/// <summary>
	/// Indexed by colour for every normal-coloured attribute, so it needs at least as many entries
	/// as spriteNames. Index 5 is also read directly for eat blocks, so at least six entries are
	/// required.
	/// </summary>
	public List<Material> particleMaterials;
	public Material sameColorReleaseParticeMaterial;
	public Material plateExplosionMaterial;
	public Material hinderExplosionMaterial;
	public Material hinder2ExplosionMaterial;
	public Material lockExplosionMaterial;
	public Material boxExplosionMaterial;
	public Material autoMoveBlockExplosionMaterial;
	public Material slowBlockExplosionMaterial;
	public Material autoColorChangeBlockExplosionMaterial;
	public Material autoLongSwapBlockExplosionMaterial;
	public Material randomReleaseBlockExplosionMaterial;
	public Material flowerParticeMaterial;
	
	/// <summary>
	/// Scene object for the remaining-touch display; this class only keeps the reference.
	/// </summary>
	public GameObject restTouch;
	
	/// <summary>
	/// Template cloned once per clover layout cell and hidden after the attribute table is built.
	/// If it is null, clover cells in the layout are left as they are.
	/// </summary>
	[SerializeField]
	private Clover _cloverBase;
	#endregion

	//--------------------------------------------------
	#region エディタ参照
	public Block blockBase;
	/// <summary>
	/// Grid of block objects, indexed [y, x]. Row 0 is at the top, because CreateBlocks places a
	/// row at -blockOffsetY × (y - halfY). The Block objects stay in their slots for the whole
	/// game; swaps and falls exchange their contents, not the objects.
	/// </summary>
	[HideInInspector]
	public Block[,] blocks; // ブロック郡
	/// <summary>
	/// Counts plate cells with a life above zero found in the first build's layout, including the
	/// '(', '[' and '岩' cells.
	/// </summary>
	[HideInInspector]
	public int plateTotal; // プレート枚数
	/// <summary>
	/// Clear-block totals start from the stage data and grow by one for each 'a', 'b' or 'c' cell
	/// in the layout; the spawner keeps creating a colour while its total is above its existing
	/// count.
	/// </summary>
	[HideInInspector]
	public int clearBlockATotal;
	[HideInInspector]
	public int clearBlockBTotal;
	[HideInInspector]
	public int clearBlockCTotal;
	/// <summary>
	/// Clear blocks of each colour currently counted on the board; the spawner compares these with
	/// the totals.
	/// </summary>
	[HideInInspector]
	public int clearBlockAExist;
	[HideInInspector]
	public int clearBlockBExist;
	[HideInInspector]
	public int clearBlockCExist;
	/// <summary>
	/// Clear blocks counted on the board over all colours; BlockReleaseAndCreate spawns new ones
	/// only while this is below clearBlockExistMax.
	/// </summary>
	[HideInInspector]
	public int clearBlockExist;
	/// <summary>
	/// Read from stage data and raised to 1 whenever any clear total is positive, so a stage that
	/// asks for clear blocks always allows at least one on the board.
	/// </summary>
	[HideInInspector]
	public int clearBlockExistMax;
	/// <summary>
	/// Raised by one for each enemy-flag cell in the first build and lowered by one in
	/// ReleaseFinish for each released enemy.
	/// </summary>
	[HideInInspector]
	public int enemyTotal;
	/// <summary>
	/// The '花' layout cell counts as already current. Releasing a Sprout (which turns into a
	/// Flower) adds one, and releasing a Flower (which turns back into a Seed) takes one away.
	/// </summary>
	[HideInInspector]
	public int flowerCurrent;
	/// <summary>
	/// Set from the number of seed, sprout, flower and coloured-seed cells in the layout.
	/// </summary>
	[HideInInspector]
	public int flowerNeed;
	/// <summary>
	/// Counts ribbon cells. It drops only when a Ribbon1 is released, because a released Ribbon2
	/// first turns into Ribbon1.
	/// </summary>
	[HideInInspector]
	public int ribbonTotal;
	/// <summary>
	/// Set by any of the loop-plate layout cells ('回', '鎖', '障', '堅'); each of them also adds one
	/// to loopPlateTotal.
	/// </summary>
	[HideInInspector]
	public bool loopPlateExist;
	[HideInInspector]
	public int loopPlateTotal;
	/// <summary>
	/// cloverNeed grows by one per placed clover; this class only resets cloverCurrent to zero.
	/// </summary>
	[HideInInspector]
	public int cloverCurrent;
	[HideInInspector]
	public int cloverNeed;
	/// <summary>
	/// Set when the layout contains an Enemy1_Boss or Enemy2_Boss cell ('o' or 'p').
	/// </summary>
	[HideInInspector]
	public bool bossFlag;
	/// <summary>
	/// Reach endpoints found during colouring. The left and up fields hold the far end of a run one
	/// short of a match, and the right and down fields hold the cell being coloured.
	/// </summary>
	Block sideReachBlockLeft; // リーチ作成可能左その１
	Block sideReachBlockRight; // リーチ作成可能右その１
	Block lengthReachBlockUp; // リーチ作成可能上その１
	Block lengthReachBlockDown; // リーチ作成可能下その１
	/// <summary>
	/// Mouse position when a block was caught; SwapJudge measures the drag direction from here.
	/// </summary>
	Vector3 catchPos; // キャッチ開始位置
	/// <summary>
	/// Phase that UpdateSwap advances by 0.1 each frame and wraps from π to -π. Its sine pulses
	/// both the caught block and the hint blocks.
	/// </summary>
	[HideInInspector]
	public float catchCurve; // スワップのカーブ係数
	/// <summary>
	/// Scratch fields reused by BlockSwap, BlockReleaseAndCreate and the hint code; their values
	/// carry no meaning between calls.
	/// </summary>
	Vector3 vecTemp; // ベクトルテンポラリ
	int intTemp; // 整数テンポラリ
	Block.Status statusTemp; // ステータステンポラリ
	BossGauge bossGaugeTemp;
	/// <summary>
	/// Time judgeFlag has waited for falls and swaps to settle. After 20 seconds UpdateJudge forces
	/// every block back to Wait.
	/// </summary>
	float fallWaitTime;
	/// <summary>
	/// Time a release wave has waited for releaseFinish to reach releaseTotal. After 3 seconds the
	/// wave is treated as finished.
	/// </summary>
	float releaseWaitTime;
	/// <summary>
	/// Adds up frame time until judgeSpan is reached, then forces one refill and slide pass even
	/// when judgeFlag is off.
	/// </summary>
	float judgeTimer;
	/// <summary>
	/// While changeFlag is set, judging waits until this has passed 0.5 seconds after falls and
	/// swaps end.
	/// </summary>
	float changeTime;
	/// <summary>
	/// Delays judging as described for changeTime, and makes LineMove and BlackHoleMove skip their
	/// turn at the end of a chain. UpdateCombo also skips time bombs and eat spreading while it is
	/// set.
	/// </summary>
	public bool changeFlag;
	public List<CallMethod> comboFinishCallMethodList;
	/// <summary>
	/// While true, eat blocks do not spread after a player swap. It is set when an eat block is
	/// destroyed and cleared by CheckEatBlockBreakFlag.
	/// </summary>
	public bool eatBlockBreakFlag;
	/// <summary>
	/// Set to 2 when a rest-touch time bomb goes off. While it is above zero, bomb counts do not
	/// tick and eat blocks do not spread; each chain end lowers it by one.
	/// </summary>
	public int timeBlockBreakFlag;
	
	public UISprite hintMark; // ヒントマーク
	/// <summary>
	/// The pair SwapSuccess accepted last, picked at random among all working swaps. Both are null
	/// when no hint is active.
	/// </summary>
	[HideInInspector]
	public Block hintBlockA; // ヒント用ブロック１
	[HideInInspector]
	public Block hintBlockB; // ヒント用ブロック２
	/// <summary>
	/// Time the board has been still with a hint ready; the mark appears once this reaches
	/// hintTime.
	/// </summary>
	float hintTimer; // ヒント用タイマー
	public MessageWindow stalemateTextWindow;
	/// <summary>
	/// Set by SetReach when no move could be made or seeded. While it is set, UpdateSwap ignores
	/// input and Reset does nothing.
	/// </summary>
	public bool stalemateFlag;

	/// <summary>
	/// When true, Update returns at once and every per-frame step is frozen.
	/// </summary>
	[HideInInspector]
	public bool stopFlag;
	/// <summary>
	/// When true, only input handling in UpdateSwap stops; falls, judging and releases still run.
	/// </summary>
	[HideInInspector]
	public bool swapEndFlag;

	/// <summary>
	/// slowTimer counts down in UpdateSlow and, at zero, restores Time.timeScale to 1. slowTime is
	/// the full length the gauge divides by.
	/// </summary>
	float slowTime;
	float slowTimer;
	bool showSlowGauge;
	public ParticleSystem slowParticle;
	public UISprite slowTimeLogo;
	public GameObject slowGauge;
	public GameObject slowUI;
	Vector3 defSlowGaugeScale;
	
	public GameObject Moves5Left;
	/// <summary>
	/// Keeps SetMoves5Left from restarting its tweens until FinishMoves5Left clears it.
	/// </summary>
	bool moves5LeftFlag;

	public BossGauge bossGaugeOriginal;
	/// <summary>
	/// Spacing between boss gauges along x. UpdateHint also uses it as the 90-degree turn of the
	/// hint mark for side-by-side pairs.
	/// </summary>
	public const float bossGaugeSpanX = 90f;
	
	/// <summary>
	/// Set by a successful player swap and used up by LineMove, so rows, columns and rings rotate
	/// at most once per swap.
	/// </summary>
	bool lineFlag;
	/// <summary>
	/// Marks that the current chain began with a player swap. Time bombs, reborn counters and eat
	/// spreading only advance when it is set.
	/// </summary>
	bool userSwapFlag;
	Vector3 pos;
	/// <summary>
	/// Colour-breathing component from the first line arrow shown; other code can read it to sync
	/// arrows.
	/// </summary>
	public BreathMoveColor lineMoveColor;

	public BlackHole blackHoleSpriteBase;
	/// <summary>
	/// Black-hole drift: each axis picks a new speed every 1 to 10 seconds (1 + 9 × random), in the
	/// range -50 to 50 (random - 0.5 times 100). The sprite turns 2.5 degrees every frame.
	/// </summary>
	const float BlackHoleMoveTimeMin = 1f;
	const float BlackHoleMoveTimeAdd = 9f;
	const float BlackHoleMoveSpeed = 100f;
	const float BlackHoleRotSpeed = 2.5f;
	/// <summary>
	/// Set by a successful player swap; BlackHoleMove uses it up so holes pull blocks once per
	/// swap.
	/// </summary>
	bool blackHoleFlag;
	/// <summary>
	/// Number of holes created by SetBlackHole; while it is zero, both black-hole methods return at
	/// once.
	/// </summary>
	int blackHoleNum;
	/// <summary>
	/// Half-extents of the box the holes bounce inside, in the holes' parent space.
	/// </summary>
	public const float WallX = 240f;
	public const float WallY = 400f;
	/// <summary>
	/// UpdateBlackHole skips every hole whose list index is below this value; BlackHoleMove sets it
	/// back to zero.
	/// </summary>
	public int blackHoleAnimeNum;
	
	const string lockDoorSpriteName = "block_38_2";
	const string lockDoorKeySpriteName = "block_38_3";
	const string scoreLockDoorSpriteName = "block_39_1";
	/// <summary>
	/// Each newly spawned block turns into a LockDoorKey while this is above zero, and each spawn
	/// lowers it by one.
	/// </summary>
	public int keyCreateNum;
	[SerializeField]
	private LockDoor lockDoorBase;
	
	const string stoneSpriteName = "block_40_1";
	const string stoneBreakSpriteName = "block_40_2";
	public Material stoneExplosionMaterial;

	/// <summary>
	/// Seconds added to the time gauge each time an AddTime block is cleared.
	/// </summary>
	public float addTimeBlockBonus = 20f;
	#endregion

	//--------------------------------------------------
	#region 設定
	List<string> spriteNamesValue = new List<string>{"block_1_1", "block_2_1", "block_3_1", "block_4_1", "block_5_1"};
	/// <summary>
	/// One sprite per clear-block colour A, B and C. Their count of three matters: CreateBlocks
	/// treats any type with three or fewer sprites as uncoloured and does not colour-check it.
	/// </summary>
	[HideInInspector]
	public List<string> spriteNamesClearBlock = new List<string>{"block_8_1", "block_9_1", "block_10_1"};
	[HideInInspector]
	public List<string> plateSpriteNames = new List<string>{"block_6_1", "block_6_2"};
	string onSpriteNameLineXRelease = "block_18_1";
	string onSpriteNameLineYRelease = "block_17_1";
	[HideInInspector]
	public string onSpriteNameCrossRelease = "block_14_1";
	[HideInInspector]
	public string onSpriteNamePlusRelease = "block_41_1";
	string onSpriteNameBomb = "block_16_1";
	[HideInInspector]
	public string spriteNameAddTime = "block_15_1";
	[HideInInspector]
	public string spriteNameHinderBlock = "block_11_1";
	[HideInInspector]
	public string spriteNameHinderBlock2 = "block_20_1";
	[HideInInspector]
	public string spriteNameLockBlock = "block_12_1";
	[HideInInspector]
	public string spriteNameHideBlock = "block_7_1";
	[HideInInspector]
	public string spriteNameSameColorRelease = "block_19_1";

	string spriteNameBox = "block_22_1";
	string spriteNameAutoMoveBlock = "block_23_1";
	string spriteNameRandomBox = "block_24_1";
	string spriteNameSlowBlock = "block_21_1";
	string spriteNameSpecialBlockToHinder = "block_25_1";
	string spriteNameAutoLongSwapBlock = "block_26_1";
	string spriteNameCountDown = "num_";
	string spriteNameEatBlock = "block_23_1";
	string spriteNameEatCreateBlock = "block_31_1";
	string spriteNameRandomRelease = "block_30_1";
	string spriteNameSquareLine = "block_32_1";
	string spriteNameSquareLineArrow = "direction_2";
	string spriteNameBlackHole = "block_33_1";
	/// <summary>
	/// Four sprites indexed by RebornLockType; GetSpriteNamesRebornLock hands them to other code.
	/// </summary>
	string[] spriteNamesRebornLock = new string[]{"block_34_3", "block_34_3", "block_34_2", "block_34_1"};
	string[] spriteNamesSeed = new string[]{"block_35_1", "block_35_2", "block_35_3"};
	public string spriteNamesSeedNo = "35";
	public string spriteNamesColorSeedNo = "41";
	string[] spriteNamesRibbon = new string[]{"block_36_1", "block_36_2"};
	public bool plateChangeFlag = true;
	/// <summary>
	/// Eight loop-plate sprites, exposed through LoopPanelSprite.
	/// </summary>
	string[] spriteNamesLoopPlate = new string[]{"block_37_1", "block_37_2", "block_37_3", "block_37_4", "block_37_5", "block_37_6", "block_37_7", "block_37_8"};
	/// <summary>
	/// One enemy sprite per colour; the colour-enemy attribute loops over this array, so its length
	/// sets how many colours that type has.
	/// </summary>
	string[] colorEnemySpriteNames = new string[]{"chara_normal_1", "chara_normal_2", "chara_normal_3", "chara_normal_4", "chara_normal_5"};
	string colorEnemy2SpriteName = "chara_normal2_1";
	string[] colorEnemyBossSpriteNames = new string[]{"chara_3", "chara_1", "chara_2", "chara_5", "chara_4"};
	/// <summary>
	/// Time-bomb sprites per colour. The time-bomb attributes loop over spriteNames.Count but read
	/// this array, so the two must have the same length.
	/// </summary>
	string[] colorRestTouchTimeBombSpriteNames = new string[]{"block_29_1", "block_29_2", "block_29_3", "block_29_4", "block_29_5"};

	/// <summary>
	/// Attribute table indexed by a block's type value. It is filled once, in Type order, with one
	/// entry for each of the 53 members before Total, so a new Type member needs a new entry in the
	/// same position.
	/// </summary>
	public List<Block.Attribute> blockAttributeList = new List<Block.Attribute>();

	/// <summary>
	/// Number of colours in play. The stage data overwrites it; new blocks get a colour from 0 to
	/// this minus one, and reach building is limited to it.
	/// </summary>
	public int blockColorTotal = 5;

	public readonly Vector3 specialBlockScale = new Vector3(67f, 67f, 1f);
	public readonly Vector3 specialBlockScale2 = new Vector3(90f, 90f, 1f);
	public readonly Vector3 specialBlockScale3 = new Vector3(30f, 40f, 1f);
	
	/// <summary>
	/// Index into StageData.tutorialStageData, or -1 when the stage has no tutorial. When set, the
	/// starting colours and the colours that fall next are scripted.
	/// </summary>
	int tutorialIndex = -1;
	/// <summary>
	/// Per-column queue of scripted colours laid out flat. Slot x is the next colour for column x,
	/// and slots x + k × blockTotalX hold the later ones; 9 marks an empty slot.
	/// </summary>
	int[] tutorialNextColor = new int[0];

	/// <summary>
	/// Normal colour sprites. Their Count sets how many colours the normal-like attributes get and
	/// how many entries colorReleaseCounts receives.
	/// </summary>
	public List<string> spriteNames
	{
		get{ return this.spriteNamesValue; }
	}
	
	public string[] GetSpriteNamesRebornLock()
	{
		return this.spriteNamesRebornLock;
	}
	
	public string[] LoopPanelSprite
	{
		get{ return this.spriteNamesLoopPlate; }
	}

	#region 生成枚数
	/// <summary>
	/// Column count: 9 by default, replaced by EventStageWidth in endless events. The blocks array
	/// is created with this size only once.
	/// </summary>
	[HideInInspector]
	public int blockTotalX = 9; // ブロック横列数
	/// <summary>
	/// Row count: 11 by default, or EventStageHeight in endless events.
	/// </summary>
	[HideInInspector]
	public int blockTotalY = 11; // ブロック縦列数
	public float blockOffsetX = 10f; 	// 座標間距離X
	public float blockOffsetY = 10f; 	// 座標間距離Y
	/// <summary>
	/// Extra height above the column top that a newly spawned block starts falling from.
	/// </summary>
	public float blockCreateHeight = 180f; // ブロック生成時のスタート高さ
	/// <summary>
	/// True only until the end of the first CreateBlocks. Later calls, such as from Reset, keep
	/// every cell's type and only recolour it.
	/// </summary>
	[HideInInspector]
	public bool firstCreate = true;
	
	/// <summary>
	/// Parallel lists of cells that could be recoloured to give the board a move, and the colour
	/// each would take; SetReach uses and removes them.
	/// </summary>
	List<Block> reachBlockList = new List<Block>();
	List<int> reachColorList = new List<int>();
	#endregion

	//--------------------------------------------------
	#region スワップ
	public List<CallMethod> swapSuccessCallMethodList = new List<CallMethod>();
	/// <summary>
	/// Callbacks sent with the argument "1" when a rest-touch time bomb or rest-touch enemy reaches
	/// zero.
	/// </summary>
	public List<CallMethod> restTouchTimeBombCallMethodList = new List<CallMethod>();
	#endregion

	#region 判定
	/// <summary>
	/// Minimum run length that clears; most of the scanning code uses this value.
	/// </summary>
	public int blockReleaseCount = 5; // ブロック消す数
	/// <summary>
	/// Callbacks sent after each Judge and at the end of each chain.
	/// </summary>
	public List<CallMethod> judgeTimingCallMethodList = new List<CallMethod>();
	/// <summary>
	/// Seconds between forced refill and slide passes in UpdateJudge.
	/// </summary>
	float judgeSpan = 1f;
	#endregion
	
	/// <summary>
	/// Colour indices CreateBlocks copies for each cell and picks from at random; it is appended to
	/// on every call and never cleared.
	/// </summary>
	List<int> colorList = new List<int>();

	#region ブロック消去
	/// <summary>
	/// Actions run at the end of ReleaseFinish, after the cleared cells have been refilled.
	/// </summary>
	public List<Action> blockReleaseFuncs = new List<Action>();
	public float blockReleaseTime = 0.2f; // ブロック発射時間

	/// <summary>
	///  ブロック消えた数XY
	/// </summary>
	List<int> colorReleaseCountsValue = new List<int>();
	#endregion

	#region ヒント
	public float hintTime = 3f; // ヒント時間
	/// <summary>
	/// When true, UpdateHint scans the board for working swaps again. InitHint sets it whenever
	/// anything on the board is moving.
	/// </summary>
	bool cantSameCheckFlag = true;
	/// <summary>
	/// Parallel lists of hint pairs collected during one scan and cleared after one pair is picked.
	/// </summary>
	List<Block> hintBlockAList = new List<Block>();
	List<Block> hintBlockBList = new List<Block>();
	#endregion
	
	/// <summary>
	/// Boss gauges in creation order; their index sets their x position.
	/// </summary>
	public List<BossGauge> bossGauges = new List<BossGauge>();

	#region 一列回転
	/// <summary>
	/// Rows or columns that shift by one cell after each player-swap chain, registered from the
	/// arrow layout cells.
	/// </summary>
	List<LineBlock> lineBlockList = new List<LineBlock>();
	/// <summary>
	/// Square rings that rotate by one step after each player-swap chain, registered from the
	/// square and diamond layout cells.
	/// </summary>
	List<LineBlock> squareBlockList = new List<LineBlock>();
	#endregion

	#region ブラックホール
	public List<BlackHole> blackHoleList = new List<BlackHole>();
	#endregion

	#region ロックドア
	[SerializeField]
	private List<LockDoor> lockDoorList = new List<LockDoor>();
	/// <summary>
	/// One entry per door cell, counting how many lock doors cover it. A door cell opens only when
	/// its count drops to zero.
	/// </summary>
	[SerializeField]
	private List<DoorBlock> doorBlockAll = new List<DoorBlock>();
	#endregion
	#endregion

	#region 列挙
	/// <summary>
	/// Each value is an index into blockAttributeList. The layout letters 'q' to 'w' map to
	/// ColorEnemy plus an offset, so ColorEnemy through ColorEnemyBoss5 must stay seven consecutive
	/// members.
	/// </summary>
	public enum Type
	{
		Normal,
		Slow,
        SameColorRelease, AutoReleaseSameColorRelease,
        Bomb, AutoReleaseBomb,
        LineXRelease, LineYRelease, AutoReleaseLineXRelease, AutoReleaseLineYRelease,
        CrossRelease, AutoReleaseCrossRelease,
		AddTime,
		Clear,
        Hinder,
        Hinder2,
        Empty,
        Lock,
        Hide,
		Wall,
		SameColorReleaseBox,
		Enemy1,
		RandomBox,
		SpecialBlockToHinder,
		AutoColorChangeBlock,
        Enemy2,
		Enemy1_Boss,
        Enemy2_Boss,
        ColorEnemy,
        ColorEnemy2,
        ColorEnemyBoss1,
        ColorEnemyBoss2,
        ColorEnemyBoss3,
        ColorEnemyBoss4,
        ColorEnemyBoss5,
		EatBlock,
		RandomRelease,
		RestTouchTimeBomb3,
		RestTouchTimeBomb5,
		RestTouchTimeBomb7,
		RestTouchEnemy,
		EatCreateBlock,
		Seed,
		Sprout,
		Flower,
		Ribbon1,
		Ribbon2,
		LockDoor,
		LockDoorKey,
		Stone,
		StoneBreak,
		PlusRelease,
		Clover,

		Total
	}
	/// <summary>
	/// Indexes spriteNamesRibbon.
	/// </summary>
	public enum RibbonType
	{
		Life1,
		Life2,

		Total
	}
	/// <summary>
	/// Indexes spriteNamesSeed.
	/// </summary>
	public enum SeedType
	{
		Seed,
		Sprout,
		Flower,

		Total
	}
	/// <summary>
	/// A cell whose RebornCount equals Normal is skipped by line moves and black holes. Every
	/// player-swap chain raises every cell's RebornCount by one.
	/// </summary>
	public enum RebornLockType
	{
		Break,
		Wait,
		Half,
		Normal,

		Total
	}
	#endregion

	//--------------------------------------------------
	#region イベント
	void Start()
	{
		// ブロックの初期化
        Init();
	}
	/// <summary>
	/// CreateBlocks runs first, because the later steps read the grid and the attribute table.
	/// InitBlockRelease appends one counter per colour, so it is meant to run once.
	/// </summary>
	public void Init()
	{
		// ブロック作成
		CreateBlocks();

		// 演出停止
		InitStop();
		
		// スワップの初期化
		InitSwap();

		// 判定の初期化
		InitJudge();

		// ブロック発射の初期化
		InitBlockRelease();

		// コンボの初期化
		InitCombo();

		// ヒントの初期化
		InitHint();
		
		InitSlow();

		InitBossGauge();
	}
	
	/// <summary>
	/// The order matters: swap input can start a swap, judging may start releases, and the release
	/// step finishes a wave in the same frame that its last block reports done.
	/// </summary>
	void Update()
    {
		if (stopFlag)
		{
			return;
		}

		UpdateSwap();

		UpdateJudge();

		UpdateBlockRelease();

		UpdateCombo();

		UpdateHint();
		
		UpdateSlow();

		UpdateBlackHole();
    }
	#endregion

	//--------------------------------------------------
	#region ブロック
	/// <summary>
	/// ブロック作成
	/// </summary>
	public void CreateBlocks()
	{
		// notice アタッチされてないなら戻る
		if (blockBase == null)
		{
			// Without a template nothing can be cloned, so the whole build stops here.
			Debug.LogError("blockBaseが指定されていません");
			return;
		}
		// Only logged; the build continues even without a sprite.
		if (blockBase.sprite == null)
		{
			Debug.LogError("spriteが指定されていません");
		}

		//----------
		// ブロックの属性作成（初回のみ）
		if (firstCreate)
		{
			// The attribute table is built once per component, in Type order, so each entry's
			// position matches its enum value.
			Block.Attribute attribute;

			// 通常ブロック：０
	        attribute = new Block.Attribute();
			// Normal block: one sprite and particle material per colour. It can be pulled by black
			// holes and can carry a reborn lock.
			for (int n=0; n<this.spriteNames.Count; n++)
			{
                attribute.spriteNames.Add(this.spriteNames[n]);
				attribute.particleMaterialList.Add(this.particleMaterials[n]);
			}
			attribute.inBlackHoleFlag = true;
			attribute.inRebornLockFlag = true;
	        blockAttributeList.Add(attribute);
			
			// スローブロック：１
	        attribute = new Block.Attribute();
			// Slow block: 9999 is compared against run lengths, so no run ever creates it.
			// Swapping it with anything succeeds and releases it.
			attribute.specialCreateSameX = 9999;
			attribute.specialCreateSameY = 9999;
			attribute.sameCheckFlag = false;
			attribute.slowTime = 2f;
			attribute.slowScale = 0.2f;
			attribute.swapPossibleAllFlag = true;
			attribute.swapReleaseFlag = true;
			attribute.spriteNames.Add(this.spriteNameSlowBlock);
			attribute.bonusParticleMaterialList.Add(this.sameColorReleaseParticeMaterial);
			attribute.bigParticleMaterialList.Add(this.slowBlockExplosionMaterial);
	        blockAttributeList.Add(attribute);
			
			// 虹一色消しブロック：２
	        attribute = new Block.Attribute();
			// Rainbow block: made from runs of five. Each swapPossibleTypeList entry lets a swap
			// with that type succeed even without a match, and the release lists choose what the
			// combined swap clears.
			attribute.specialCreateSameX = 5;
			attribute.specialCreateSameY = 5;
			attribute.sameCheckFlag = false;
			attribute.swapPossibleTypeList.Add((int)Type.Normal);
			attribute.swapPossibleTypeList.Add((int)Type.AddTime);
			attribute.swapPossibleTypeList.Add((int)Type.LineXRelease);
			attribute.swapPossibleTypeList.Add((int)Type.LineYRelease);
			attribute.swapPossibleTypeList.Add((int)Type.CrossRelease);
			attribute.swapPossibleTypeList.Add((int)Type.Bomb);
			attribute.swapPossibleTypeList.Add((int)Type.SameColorRelease);
			attribute.swapReleaseTypeSameColorList.Add((int)Type.Normal);
			attribute.swapReleaseTypeSameColorList.Add((int)Type.AddTime);
			attribute.swapReleaseTypeSameColorLineReleaseList.Add((int)Type.LineXRelease);
			attribute.swapReleaseTypeSameColorLineReleaseList.Add((int)Type.LineYRelease);
			attribute.swapReleaseTypeSameColorLineReleaseList.Add((int)Type.CrossRelease);
			attribute.swapReleaseTypeDoubleSameColorReleaseList.Add((int)Type.Bomb);
			attribute.swapReleaseTypeAllReleaseList.Add((int)Type.SameColorRelease);
			attribute.bonusParticleMaterialList.Add(this.sameColorReleaseParticeMaterial);
			attribute.spriteNames.Add(this.spriteNameSameColorRelease);
			attribute.particleMaterialList.Add(this.sameColorReleaseParticeMaterial);
	        blockAttributeList.Add(attribute);
			
			// 虹発射ブロック
	        attribute = new Block.Attribute();
			// Auto rainbow: Judge releases any autoRelease type on every pass, so this version
			// fires on the next judge after it appears.
			attribute.sameColorReleaseFlag = true;
			attribute.sameCheckFlag = false;
			attribute.autoRelease = true;
			attribute.bonusParticleMaterialList.Add(this.sameColorReleaseParticeMaterial);
			attribute.spriteNames.Add(this.spriteNameSameColorRelease);
			attribute.particleMaterialList.Add(this.sameColorReleaseParticeMaterial);
	        blockAttributeList.Add(attribute);
			
	        // 爆弾ブロック
	        attribute = new Block.Attribute();
	        // Bomb: specialCreateCross makes a cell that is in both a row run and a column run
	        // become this type. When released it turns into AutoReleaseBomb, which Judge then
	        // fires on the next pass.
	        attribute.specialCreateCross = true;
	        attribute.nineReleaseFlag = true;
	        attribute.releaseChangeType.Add((int)Type.AutoReleaseBomb);
			attribute.swapPossibleTypeList.Add((int)Type.LineXRelease);
			attribute.swapPossibleTypeList.Add((int)Type.LineYRelease);
			attribute.swapPossibleTypeList.Add((int)Type.Bomb);
	        attribute.swapReleaseTypeNineCrossReleaseList.Add((int)Type.LineXRelease);
	        attribute.swapReleaseTypeNineCrossReleaseList.Add((int)Type.LineYRelease);
	        attribute.swapReleaseTypeNineBombList.Add((int)Type.Bomb);
	        attribute.onSpriteName = this.onSpriteNameBomb;
			for (int n=0; n<this.spriteNames.Count; n++)
			{
                attribute.spriteNames.Add(this.spriteNames[n]);
				attribute.particleMaterialList.Add(this.particleMaterials[n]);
			}
			attribute.inRebornLockFlag = true;
	        blockAttributeList.Add(attribute);
			
	        // 自動爆弾ブロック
	        attribute = new Block.Attribute();
	        // Auto bomb: nine-cell release, fired automatically by Judge.
	        attribute.nineReleaseFlag = true;
	        attribute.autoRelease = true;
	        attribute.onSpriteName = this.onSpriteNameBomb;
			for (int n=0; n<this.spriteNames.Count; n++)
			{
                attribute.spriteNames.Add(this.spriteNames[n]);
				attribute.particleMaterialList.Add(this.particleMaterials[n]);
				attribute.bonusParticleMaterialList.Add(this.particleMaterials[n]);
			}
			attribute.inRebornLockFlag = true;
	        blockAttributeList.Add(attribute);
			
	        // 横光りブロック
	        attribute = new Block.Attribute();
	        // Horizontal laser: made from column runs (specialCreateSameY 4); its release clears
	        // the row. Swapping it with another laser succeeds on its own.
	        attribute.specialCreateSameY = 4;
	        attribute.lineXReleaseFlag = true;
	        attribute.swapPossibleTypeList.Add((int)Type.LineXRelease);
	        attribute.swapPossibleTypeList.Add((int)Type.LineYRelease);
	        attribute.swapReleaseTypeCrossReleaseList.Add((int)Type.LineXRelease);
	        attribute.swapReleaseTypeCrossReleaseList.Add((int)Type.LineYRelease);
	        attribute.onSpriteName = this.onSpriteNameLineXRelease;
			for (int n=0; n<this.spriteNames.Count; n++)
			{
                attribute.spriteNames.Add(this.spriteNames[n]);
				attribute.particleMaterialList.Add(this.particleMaterials[n]);
			}
			attribute.inRebornLockFlag = true;
	        blockAttributeList.Add(attribute);

	        // 縦光りブロック
	        attribute = new Block.Attribute();
	        // Vertical laser: made from row runs (specialCreateSameX 4); its release clears the
	        // column.
	        attribute.specialCreateSameX = 4;
	        attribute.lineYReleaseFlag = true;
			attribute.swapPossibleTypeList.Add((int)Type.LineXRelease);
			attribute.swapPossibleTypeList.Add((int)Type.LineYRelease);
			attribute.swapReleaseTypeCrossReleaseList.Add((int)Type.LineXRelease);
			attribute.swapReleaseTypeCrossReleaseList.Add((int)Type.LineYRelease);
	        attribute.onSpriteName = this.onSpriteNameLineYRelease;
			for (int n=0; n<this.spriteNames.Count; n++)
			{
                attribute.spriteNames.Add(this.spriteNames[n]);
				attribute.particleMaterialList.Add(this.particleMaterials[n]);
			}
			attribute.inRebornLockFlag = true;
	        blockAttributeList.Add(attribute); 
	
	        // 自動横光りブロック
	        attribute = new Block.Attribute();
	        // Auto versions of the lasers release on the next judge pass.
	        attribute.lineXReleaseFlag = true;
	        attribute.autoRelease = true;
	        attribute.onSpriteName = this.onSpriteNameLineXRelease;
			for (int n=0; n<this.spriteNames.Count; n++)
			{
                attribute.spriteNames.Add(this.spriteNames[n]);
				attribute.particleMaterialList.Add(this.particleMaterials[n]);
				attribute.bonusParticleMaterialList.Add(this.particleMaterials[n]);
			}
			attribute.inRebornLockFlag = true;
	        blockAttributeList.Add(attribute);
			
	        // 自動縦光りブロック
	        attribute = new Block.Attribute();
	        attribute.lineYReleaseFlag = true;
	        attribute.autoRelease = true;
	        attribute.onSpriteName = this.onSpriteNameLineYRelease;
			for (int n=0; n<this.spriteNames.Count; n++)
			{
                attribute.spriteNames.Add(this.spriteNames[n]);
				attribute.particleMaterialList.Add(this.particleMaterials[n]);
				attribute.bonusParticleMaterialList.Add(this.particleMaterials[n]);
			}
			attribute.inRebornLockFlag = true;
	        blockAttributeList.Add(attribute);

	        // 十時レーザーブロック
	        attribute = new Block.Attribute();
	        // Cross laser: both line flags set, so its release clears the row and the column.
	        attribute.lineXReleaseFlag = true;
	        attribute.lineYReleaseFlag = true;
	        attribute.onSpriteName = this.onSpriteNameCrossRelease;
			for (int n=0; n<this.spriteNames.Count; n++)
			{
                attribute.spriteNames.Add(this.spriteNames[n]);
				attribute.particleMaterialList.Add(this.particleMaterials[n]);
			}
			attribute.inRebornLockFlag = true;
	        blockAttributeList.Add(attribute);
	
	        // 自動十時レーザーブロック
	        attribute = new Block.Attribute();
	        attribute.lineXReleaseFlag = true;
	        attribute.lineYReleaseFlag = true;
	        attribute.autoRelease = true;
	        attribute.onSpriteName = this.onSpriteNameCrossRelease;
			for (int n=0; n<this.spriteNames.Count; n++)
			{
                attribute.spriteNames.Add(this.spriteNames[n]);
				attribute.particleMaterialList.Add(this.particleMaterials[n]);
				attribute.bonusParticleMaterialList.Add(this.particleMaterials[n]);
			}
			attribute.inRebornLockFlag = true;
	        blockAttributeList.Add(attribute);
			
			// ＋３秒ブロック
			attribute = new Block.Attribute();
			// AddTime block: when it is released, BlockReleaseAndCreate sends the CallMethod,
			// which calls AddTimeBlockBonus on this object.
			attribute.autoCreateProbability = this.addTimeBlockProbability;
			attribute.releaseFinishMethodList.Add(new CallMethod(this.gameObject, "AddTimeBlockBonus", string.Empty));
			attribute.onSpriteName = this.spriteNameAddTime;
			for (int n=0; n<this.spriteNames.Count; n++)
			{
                attribute.spriteNames.Add(this.spriteNames[n]);
				attribute.particleMaterialList.Add(this.particleMaterials[n]);
			}
	        blockAttributeList.Add(attribute);
			
			// ＣＬＥＡＲブロック
			attribute = new Block.Attribute();
	        // Clear block: cannot be released by matching and is not colour-checked; Judge starts
	        // its own clear tween on every pass.
	        attribute.clearBlockFlag = true;
	        attribute.sameCheckFlag = false;
			attribute.releasePossible = false;
			for (int n=0; n<this.spriteNamesClearBlock.Count; n++)
			{
                attribute.spriteNames.Add(this.spriteNamesClearBlock[n]);
			}
	        blockAttributeList.Add(attribute);
			
			// ヒンダーブロック
	        attribute = new Block.Attribute();
	        // Hinder: fixed and not swappable. sideReleaseFlag makes ReleaseFinish take one life
	        // whenever a neighbour is cleared.
	        attribute.sameCheckFlag = false;
	        attribute.fallFlag = false;
	        attribute.swapPossible = false;
			attribute.sideReleaseFlag = true;
			attribute.spriteNames.Add(this.spriteNameHinderBlock);
			attribute.explosionMaterial = this.hinderExplosionMaterial;
	        blockAttributeList.Add(attribute);

			// ヒンダー２ブロック
	        attribute = new Block.Attribute();
	        // Hinder2 turns into a Hinder when it is released, so it takes two clears to remove.
	        attribute.sameCheckFlag = false;
	        attribute.fallFlag = false;
	        attribute.swapPossible = false;
	        attribute.releaseChangeType.Add((int)Type.Hinder);
			attribute.sideReleaseFlag = true;
			attribute.spriteNames.Add(this.spriteNameHinderBlock2);
			attribute.explosionMaterial = this.hinder2ExplosionMaterial;
	        blockAttributeList.Add(attribute);
			
			// 穴ブロック
	        attribute = new Block.Attribute();
	        // Empty cell: emptyFlag makes the refill passes fill it, and throughFlag lets blocks
	        // falling past skip over it.
	        attribute.emptyFlag = true;
	        attribute.throughFlag = true;
	        attribute.sameCheckFlag = false;
	        attribute.fallFlag = false;
	        attribute.swapPossible = false;
	        blockAttributeList.Add(attribute);

	        // 鍵ブロック
	        attribute = new Block.Attribute();
	        // Lock: a released lock turns into a Normal block in place instead of being refilled.
	        attribute.fallFlag = false;
	        attribute.swapPossible = false;
			attribute.releaseChangeType.Add((int)Type.Normal);
			attribute.onSpriteName = this.spriteNameLockBlock;
			attribute.explosionMaterial = this.lockExplosionMaterial;
			for (int n=0; n<this.spriteNames.Count; n++)
			{
                attribute.spriteNames.Add(this.spriteNames[n]);
			}
			attribute.inBlackHoleFlag = true;
	        blockAttributeList.Add(attribute);
			
			// 隠しブロック
			attribute = new Block.Attribute();
			// Hide cell: blocks fall through it and it is never released.
			attribute.sameCheckFlag = false;
			attribute.releasePossible = false;
	        attribute.fallFlag = false;
	        attribute.swapPossible = false;
			attribute.onSpriteName = this.spriteNameHideBlock;
			attribute.throughFlag = true;
	        blockAttributeList.Add(attribute);
			
			// 半透明ブロック
			attribute = new Block.Attribute();
			// Used as the Wall type: fixed, never released, drawn without a background, and passed
			// through by falling blocks.
			attribute.sameCheckFlag = false;
			attribute.releasePossible = false;
	        attribute.fallFlag = false;
	        attribute.swapPossible = false;
	        attribute.backgroundUse = false;
			attribute.throughFlag = true;
	        blockAttributeList.Add(attribute);
			
	        // 箱ブロック
	        attribute = new Block.Attribute();
	        // Box: breaks from neighbour clears and turns into a rainbow block.
	        attribute.fallFlag = false;
	        attribute.swapPossible = false;
			attribute.sameCheckFlag = false;
			attribute.sideReleaseFlag = true;
			attribute.releaseChangeType.Add((int)Type.SameColorRelease);
			attribute.onSpriteName = this.spriteNameBox;
			attribute.explosionMaterial = this.boxExplosionMaterial;
			attribute.spriteNames.Add(this.spriteNameSameColorRelease);
	        blockAttributeList.Add(attribute);
			
			// 自動移動ブロック
			attribute = new Block.Attribute();
	        // Moving enemy: autoMoveFlag makes UpdateCombo swap it with a random neighbour at the
	        // end of each chain.
	        attribute.autoMoveFlag = true;
			attribute.sameCheckFlag = false;
			attribute.swapPossible = false;
			attribute.sideReleaseFlag = true;
			attribute.spriteNames.Add(this.spriteNameAutoMoveBlock);
			attribute.particleMaterialList.Add(this.autoMoveBlockExplosionMaterial);
			attribute.enemyFlag = true;
	        blockAttributeList.Add(attribute);
			
			// 同色消し箱ブロック
	        attribute = new Block.Attribute();
	        // Random box: breaks from neighbour clears and turns into a type picked at random from
	        // six.
	        attribute.fallFlag = false;
	        attribute.swapPossible = false;
			attribute.sameCheckFlag = false;
			attribute.sideReleaseFlag = true;
			attribute.releaseChangeType.Add((int)Type.SameColorRelease);
			attribute.releaseChangeType.Add((int)Type.Bomb);
			attribute.releaseChangeType.Add((int)Type.CrossRelease);
			attribute.releaseChangeType.Add((int)Type.Enemy1);
			attribute.releaseChangeType.Add((int)Type.Hinder2);
			attribute.releaseChangeType.Add((int)Type.Lock);
			attribute.spriteNames.Add(this.spriteNameRandomBox);
			attribute.particleMaterialList.Add(this.sameColorReleaseParticeMaterial);
	        blockAttributeList.Add(attribute);

			// 鎖ブロック
	        attribute = new Block.Attribute();
			// Chain block: because specialBlockToHinderList is not empty, ReleaseFinish does not
			// take its life but starts its release tween after the wave.
			attribute.sameCheckFlag = false;
			attribute.sideReleaseFlag = true;
			attribute.spriteNames.Add(this.spriteNameSpecialBlockToHinder);
			attribute.specialBlockToHinderList.Add((int)Type.LineXRelease);
			attribute.specialBlockToHinderList.Add((int)Type.LineYRelease);
			attribute.specialBlockToHinderList.Add((int)Type.CrossRelease);
			attribute.specialBlockToHinderList.Add((int)Type.Bomb);
			attribute.specialBlockToHinderList.Add((int)Type.SameColorRelease);
			attribute.specialBlockToHinderList.Add((int)Type.SameColorReleaseBox);
			attribute.specialBlockToHinderList.Add((int)Type.Slow);
	        blockAttributeList.Add(attribute);
			
			// 選択時可変ブロック
	        attribute = new Block.Attribute();
			// Colour changer: UpdateCombo gives it a random colour at the end of each chain and
			// asks for a judge.
			attribute.autoColorChangeFlag = true;
			for (int n=0; n<this.spriteNames.Count; n++)
			{
                attribute.spriteNames.Add(this.spriteNames[n]);
				attribute.particleMaterialList.Add(this.particleMaterials[n]);
				attribute.bonusParticleMaterialList.Add(this.autoColorChangeBlockExplosionMaterial);
			}
	        blockAttributeList.Add(attribute);
			
			
			// 消されると移動するブロック
	        attribute = new Block.Attribute();
	        // Jumping enemy: autoLongSwapFlag makes UpdateCombo swap it with a random cell
	        // anywhere on the board. It has two lives from neighbour clears.
	        attribute.autoLongSwapFlag = true;
			attribute.swapPossible = false;
			attribute.sideReleaseFlag = true;
			attribute.sameCheckFlag = false;
			attribute.spriteNames.Add(this.spriteNameAutoLongSwapBlock);
			attribute.particleMaterialList.Add(this.autoLongSwapBlockExplosionMaterial);
			attribute.explosionMaterial = this.autoLongSwapBlockExplosionMaterial;
			attribute.lifePoint = 2;
			attribute.enemyFlag = true;
	        blockAttributeList.Add(attribute);

			// 大きい自動移動ブロック
			attribute = new Block.Attribute();
			// Large moving enemy: same behaviour with five lives and a larger sprite scale.
			attribute.spriteScale = this.specialBlockScale2;
	        attribute.autoMoveFlag = true;
			attribute.sameCheckFlag = false;
			attribute.swapPossible = false;
			attribute.sideReleaseFlag = true;
			attribute.spriteNames.Add(this.spriteNameAutoMoveBlock);
			attribute.particleMaterialList.Add(this.autoMoveBlockExplosionMaterial);
			attribute.lifePoint = 5;
			attribute.enemyFlag = true;
	        blockAttributeList.Add(attribute);

			// 大きい消されると移動するブロック
	        attribute = new Block.Attribute();
			// Large jumping enemy: ten lives.
			attribute.spriteScale = this.specialBlockScale2;
	        attribute.autoLongSwapFlag = true;
			attribute.swapPossible = false;
			attribute.sideReleaseFlag = true;
			attribute.sameCheckFlag = false;
			attribute.spriteNames.Add(this.spriteNameAutoLongSwapBlock);
			attribute.particleMaterialList.Add(this.autoLongSwapBlockExplosionMaterial);
			attribute.explosionMaterial = this.autoLongSwapBlockExplosionMaterial;
			attribute.lifePoint = 10;
			attribute.enemyFlag = true;
	        blockAttributeList.Add(attribute);

			// カラーエネミー
			attribute = new Block.Attribute();
	        // Colour enemy: swappable and colour-checked, so it is cleared by matching its colour,
	        // with three lives.
	        attribute.autoMoveFlag = true;
			attribute.swapPossible = true;
			attribute.sameCheckFlag = true;
			for (int n=0; n<this.colorEnemySpriteNames.Length; n++)
			{
				attribute.spriteNames.Add(this.colorEnemySpriteNames[n]);
				attribute.particleMaterialList.Add(this.autoLongSwapBlockExplosionMaterial);
			}
			attribute.explosionMaterial = this.autoLongSwapBlockExplosionMaterial;
			attribute.lifePoint = 3;
			attribute.enemyFlag = true;
	        blockAttributeList.Add(attribute);
			
			// カラーエネミー2
			attribute = new Block.Attribute();
	        // Second colour enemy: onlyColor stops CreateBlocks from changing its colour. It is
	        // also passed through by falling blocks.
	        attribute.autoMoveFlag = true;
			attribute.swapPossible = true;
			attribute.sameCheckFlag = true;
			attribute.throughFlag = true;
			attribute.onlyColor = 3;
			// The same sprite is added five times so that looking up colours 0 to 4 finds an
			// entry.
			for (int n=0; n<5; n++)
			{
				attribute.spriteNames.Add(this.colorEnemy2SpriteName);
				attribute.particleMaterialList.Add(this.autoLongSwapBlockExplosionMaterial);
			}
			attribute.explosionMaterial = this.autoLongSwapBlockExplosionMaterial;
			attribute.lifePoint = 5;
			attribute.enemyFlag = true;
			attribute.bossFlag = true;
	        blockAttributeList.Add(attribute);
			
			// カラーエネミーボス１
			attribute = new Block.Attribute();
	        // Colour bosses 1 to 5 differ in onlyColor, movement style, swappability, whether they
	        // fall, and life.
	        attribute.autoMoveFlag = true;
			attribute.swapPossible = true;
			attribute.sameCheckFlag = true;
			attribute.onlyColor = 1;
			for (int n=0; n<this.colorEnemyBossSpriteNames.Length; n++)
			{
				attribute.spriteNames.Add(this.colorEnemyBossSpriteNames[n]);
				attribute.particleMaterialList.Add(this.autoLongSwapBlockExplosionMaterial);
			}
			attribute.explosionMaterial = this.autoLongSwapBlockExplosionMaterial;
			attribute.lifePoint = 10;
			attribute.enemyFlag = true;
			attribute.bossFlag = true;
	        blockAttributeList.Add(attribute);
			
			// カラーエネミーボス２
			attribute = new Block.Attribute();
	        attribute.autoMoveFlag = true;
			attribute.swapPossible = true;
			attribute.sameCheckFlag = true;
			attribute.fallFlag = false;
			attribute.onlyColor = 2;
			for (int n=0; n<this.colorEnemyBossSpriteNames.Length; n++)
			{
				attribute.spriteNames.Add(this.colorEnemyBossSpriteNames[n]);
				attribute.particleMaterialList.Add(this.autoLongSwapBlockExplosionMaterial);
			}
            attribute.particleMaterialList.Add(this.autoLongSwapBlockExplosionMaterial);
			attribute.explosionMaterial = this.autoLongSwapBlockExplosionMaterial;
			attribute.lifePoint = 10;
			attribute.enemyFlag = true;
			attribute.bossFlag = true;
	        blockAttributeList.Add(attribute);

			// カラーエネミーボス３
			attribute = new Block.Attribute();
	        attribute.autoMoveFlag = true;
			attribute.swapPossible = false;
			attribute.sameCheckFlag = true;
			attribute.onlyColor = 0;
			for (int n=0; n<this.colorEnemyBossSpriteNames.Length; n++)
			{
				attribute.spriteNames.Add(this.colorEnemyBossSpriteNames[n]);
				attribute.particleMaterialList.Add(this.autoLongSwapBlockExplosionMaterial);
			}
            attribute.particleMaterialList.Add(this.autoLongSwapBlockExplosionMaterial);
			attribute.explosionMaterial = this.autoLongSwapBlockExplosionMaterial;
			attribute.lifePoint = 10;
			attribute.enemyFlag = true;
			attribute.bossFlag = true;
	        blockAttributeList.Add(attribute);
			
			// カラーエネミーボス４
			attribute = new Block.Attribute();
	        attribute.autoLongSwapFlag = true;
			attribute.swapPossible = true;
			attribute.sameCheckFlag = true;
			attribute.onlyColor = 4;
			for (int n=0; n<this.colorEnemyBossSpriteNames.Length; n++)
			{
				attribute.spriteNames.Add(this.colorEnemyBossSpriteNames[n]);
				attribute.particleMaterialList.Add(this.autoLongSwapBlockExplosionMaterial);
			}
            attribute.particleMaterialList.Add(this.autoLongSwapBlockExplosionMaterial);
			attribute.explosionMaterial = this.autoLongSwapBlockExplosionMaterial;
			attribute.lifePoint = 10;
			attribute.enemyFlag = true;
			attribute.bossFlag = true;
	        blockAttributeList.Add(attribute);

			// カラーエネミーボス５
			attribute = new Block.Attribute();
	        attribute.autoLongSwapFlag = true;
			attribute.swapPossible = false;
			attribute.sameCheckFlag = true;
			attribute.fallFlag = false;
			attribute.onlyColor = 3;
			for (int n=0; n<this.colorEnemyBossSpriteNames.Length; n++)
			{
				attribute.spriteNames.Add(this.colorEnemyBossSpriteNames[n]);
				attribute.particleMaterialList.Add(this.autoLongSwapBlockExplosionMaterial);
			}
            attribute.particleMaterialList.Add(this.autoLongSwapBlockExplosionMaterial);
			attribute.explosionMaterial = this.autoLongSwapBlockExplosionMaterial;
			attribute.lifePoint = 15;
			attribute.enemyFlag = true;
			attribute.bossFlag = true;
	        blockAttributeList.Add(attribute);
			
			// イートブロック
			attribute = new Block.Attribute();
			// Eat block: fixed and not swappable. It is hurt by neighbour clears, and its
			// destruction sets eatBlockBreakFlag. At chain ends EatBlockCheck may turn a neighbour
			// into another eat block.
			attribute.sameCheckFlag = false;
			attribute.swapPossible = false;
			attribute.sideReleaseFlag = true;
	        attribute.fallFlag = false;
			attribute.eatFlag = true;
			attribute.spriteNames.Add(this.spriteNameEatBlock);
			attribute.particleMaterialList.Add(this.particleMaterials[5]);
			attribute.explosionMaterial = this.particleMaterials[5];
	        blockAttributeList.Add(attribute);

			// ランダムリリースブロック
	        attribute = new Block.Attribute();
			// Random-release block: when neighbour clears use up its life, sideSpecialReleaseFlag
			// makes it start its own release tween instead of just being marked.
			attribute.sameCheckFlag = false;
			attribute.swapPossible = true;
			attribute.sideReleaseFlag = true;
			attribute.sideSpecialReleaseFlag = true;
			attribute.fallFlag = true;
			attribute.randomReleaseFlag = true;
			attribute.spriteNames.Add(this.spriteNameRandomRelease);
	        blockAttributeList.Add(attribute);

			// リストタイムボムブロック
	        attribute = new Block.Attribute();
	        // Time bomb with a count of 3. The count drops by one at each player-swap chain end;
	        // at zero it fires callbacks and releases itself.
	        attribute.sameCheckFlag = true;
	        attribute.swapPossible = true;
	        attribute.fallFlag = true;
			attribute.restTouchTimeBombFlag = true;
			attribute.timeBombCount = 3;
			// The overlay sprite is "num_" followed by the count, built by GetTimeBombSprite.
			attribute.onSpriteName = this.GetTimeBombSprite(attribute.timeBombCount);
			for (int n=0; n<this.spriteNames.Count; n++)
			{
                attribute.spriteNames.Add(this.colorRestTouchTimeBombSpriteNames[n]);
			}
			attribute.inRebornLockFlag = true;
	        blockAttributeList.Add(attribute);

			// リストタイムボムブロック
	        attribute = new Block.Attribute();
	        attribute.sameCheckFlag = true;
	        attribute.swapPossible = true;
	        attribute.fallFlag = true;
			attribute.restTouchTimeBombFlag = true;
			attribute.timeBombCount = 5;
			attribute.onSpriteName = this.GetTimeBombSprite(attribute.timeBombCount);
			for (int n=0; n<this.spriteNames.Count; n++)
			{
                attribute.spriteNames.Add(this.colorRestTouchTimeBombSpriteNames[n]);
			}
			attribute.inRebornLockFlag = true;
	        blockAttributeList.Add(attribute);

			// リストタイムボムブロック
	        attribute = new Block.Attribute();
	        attribute.sameCheckFlag = true;
	        attribute.swapPossible = true;
	        attribute.fallFlag = true;
			attribute.restTouchTimeBombFlag = true;
			attribute.timeBombCount = 7;
			attribute.onSpriteName = this.GetTimeBombSprite(attribute.timeBombCount);
			for (int n=0; n<this.spriteNames.Count; n++)
			{
                attribute.spriteNames.Add(this.colorRestTouchTimeBombSpriteNames[n]);
			}
			attribute.inRebornLockFlag = true;
	        blockAttributeList.Add(attribute);

			// 特殊エネミーブロック
			attribute = new Block.Attribute();
	        // Rest-touch enemy: when its count hits zero it fires the same callbacks, and its
	        // count is reset to the attribute value instead of it being released.
	        attribute.autoMoveFlag = true;
			attribute.sameCheckFlag = false;
			attribute.swapPossible = true;
			attribute.sideReleaseFlag = true;
	        attribute.fallFlag = true;
			attribute.spriteNames.Add(this.spriteNameAutoMoveBlock);
			attribute.restTouchEnemyFlag = true;
			attribute.timeBombCount = 3;
			attribute.onSpriteName = this.GetTimeBombSprite(attribute.timeBombCount);
			attribute.particleMaterialList.Add(this.randomReleaseBlockExplosionMaterial);
			attribute.explosionMaterial = this.randomReleaseBlockExplosionMaterial;
			attribute.enemyFlag = true;
	        blockAttributeList.Add(attribute);

			// イートクリエイトブロック
			attribute = new Block.Attribute();
			// Eat-create block: counted as an eat block by UpdateCombo but never released or hurt
			// by neighbours.
			attribute.sameCheckFlag = false;
			attribute.swapPossible = false;
			attribute.sideReleaseFlag = false;
	        attribute.fallFlag = false;
			attribute.releasePossible = false;
			attribute.eatFlag = true;
			attribute.spriteNames.Add(this.spriteNameEatCreateBlock);
			attribute.particleMaterialList.Add(this.particleMaterials[5]);
			attribute.explosionMaterial = this.particleMaterials[5];
	        blockAttributeList.Add(attribute);

			// 産み元
			attribute = new Block.Attribute();
			// Seed, sprout and flower form a cycle through releaseChangeType: a Seed becomes a
			// Sprout, a Sprout a Flower, and a Flower a Seed again. The release tween hooks hide
			// and then pop the sprite.
			attribute.sameCheckFlag = false;
	        attribute.fallFlag = false;
			attribute.swapPossible = false;
	        attribute.releaseChangeType.Add((int)Type.Sprout);
			attribute.sideReleaseFlag = true;
			attribute.spriteNames.Add(this.spriteNamesSeed[(int)SeedType.Seed]);
			attribute.explosionParticlePlay = false;
			attribute.explosionMaterial = this.flowerParticeMaterial;
			attribute.releaseTweenStartMethodListBlock = this.FlowerReleaseStart;
			attribute.releaseTweenFinishMethodListBlock = this.FlowerReleaseFinish;
	        blockAttributeList.Add(attribute);

			// 芽
			attribute = new Block.Attribute();
			attribute.sameCheckFlag = false;
	        attribute.fallFlag = false;
			attribute.swapPossible = false;
	        attribute.releaseChangeType.Add((int)Type.Flower);
			attribute.sideReleaseFlag = true;
			attribute.spriteNames.Add(this.spriteNamesSeed[(int)SeedType.Sprout]);
			attribute.explosionParticlePlay = false;
			attribute.explosionMaterial = this.flowerParticeMaterial;
			attribute.releaseTweenStartMethodListBlock = this.FlowerReleaseStart;
			attribute.releaseTweenFinishMethodListBlock = this.FlowerReleaseFinish;
	        blockAttributeList.Add(attribute);

			// 花
			attribute = new Block.Attribute();
			attribute.sameCheckFlag = false;
	        attribute.fallFlag = false;
			attribute.swapPossible = false;
	        attribute.releaseChangeType.Add((int)Type.Seed);
			attribute.sideReleaseFlag = true;
			attribute.spriteNames.Add(this.spriteNamesSeed[(int)SeedType.Flower]);
			attribute.explosionParticlePlay = false;
			attribute.explosionMaterial = this.flowerParticeMaterial;
			attribute.bonusParticleMaterialList.Add(this.flowerParticeMaterial);
			attribute.releaseTweenStartMethodListBlock = this.FlowerReleaseStart;
			attribute.releaseTweenFinishMethodListBlock = this.FlowerReleaseFinish;
	        blockAttributeList.Add(attribute);

			// リボン１
			attribute = new Block.Attribute();
			for (int n=0; n<this.spriteNames.Count; n++)
			{
                attribute.spriteNames.Add(this.spriteNames[n]);
				attribute.particleMaterialList.Add(this.particleMaterials[n]);
			}
			// Ribbons cannot be turned into eat blocks. A Ribbon2 turns into a Ribbon1 when
			// released.
			attribute.inedibleFlag = true;
			attribute.onSpriteName = this.spriteNamesRibbon[(int)RibbonType.Life1];
	        blockAttributeList.Add(attribute);

			// リボン２
			attribute = new Block.Attribute();
			for (int n=0; n<this.spriteNames.Count; n++)
			{
                attribute.spriteNames.Add(this.spriteNames[n]);
				attribute.particleMaterialList.Add(this.particleMaterials[n]);
			}
			attribute.inedibleFlag = true;
			attribute.onSpriteName = this.spriteNamesRibbon[(int)RibbonType.Life2];
	        attribute.releaseChangeType.Add((int)Type.Ribbon1);
	        blockAttributeList.Add(attribute);

			// 鉄格子
			attribute = new Block.Attribute();
	        // Used as the LockDoor type. swapSuccess is false, so SwapSuccess accepts it only with
	        // a type listed here, which is the key.
	        attribute.sameCheckFlag = false;
			attribute.fallFlag = false;
			attribute.releasePossible = false;
			attribute.swapSuccess = false;
			attribute.inedibleFlag = true;
			attribute.spriteNames.Add(string.Empty);
			attribute.swapPossibleTypeList.Add((int)Type.LockDoorKey);
	        blockAttributeList.Add(attribute);
			
			// 鍵ブロック
	        attribute = new Block.Attribute();
	        // Key block: it is only accepted in a swap with a door cell.
	        attribute.sameCheckFlag = false;
			attribute.releasePossible = false;
			attribute.inedibleFlag = true;
			attribute.spriteNames.Add(lockDoorKeySpriteName);
			attribute.swapPossibleTypeList.Add((int)Type.LockDoor);
	        blockAttributeList.Add(attribute);
			
			// 石ブロック
	        attribute = new Block.Attribute();
	        // Stone: not hurt by neighbours and not releasable, so it needs another release path;
	        // when released it turns into StoneBreak.
	        attribute.sameCheckFlag = false;
	        attribute.fallFlag = false;
			attribute.releasePossible = false;
			attribute.swapPossible = false;
	        attribute.releaseChangeType.Add((int)Type.StoneBreak);
			attribute.spriteNames.Add(stoneSpriteName);
			attribute.particleMaterialList.Add(this.stoneExplosionMaterial);
			attribute.explosionMaterial = this.stoneExplosionMaterial;
	        blockAttributeList.Add(attribute);
			
			// こわれる石ブロック
	        attribute = new Block.Attribute();
	        // Breaking stone: hurt by neighbour clears.
	        attribute.sameCheckFlag = false;
			attribute.fallFlag = false;
			attribute.swapPossible = false;
			attribute.sideReleaseFlag = true;
			attribute.spriteNames.Add(stoneBreakSpriteName);
			attribute.particleMaterialList.Add(this.stoneExplosionMaterial);
			attribute.explosionMaterial = this.stoneExplosionMaterial;
	        blockAttributeList.Add(attribute);
			
			// １＋リリース
			attribute = new Block.Attribute();
			// Plus-release block: plusReleaseFlag is handled by Block.
			attribute.plusReleaseFlag = true;
			attribute.onSpriteName = this.onSpriteNamePlusRelease;
			for (int n=0; n<this.spriteNames.Count; n++)
			{
                attribute.spriteNames.Add(this.spriteNames[n]);
				attribute.particleMaterialList.Add(this.particleMaterials[n]);
			}
			attribute.inRebornLockFlag = true;
	        blockAttributeList.Add(attribute);

			// クローバー
			attribute = new Block.Attribute();
	        // Clover: hurt by neighbour clears and turns back into a Clover when released. Whether
	        // a given neighbour counts is decided by the Clover object's colour check.
	        attribute.sameCheckFlag = false;
			attribute.fallFlag = false;
			attribute.swapPossible = false;
			attribute.sideReleaseFlag = true;
	        attribute.releaseChangeType.Add((int)Type.Clover);
			attribute.spriteNames.Add("block_42_7");
	        blockAttributeList.Add(attribute);
			
			// The clover template is hidden so that only the clones placed by SetClover show.
			if (this._cloverBase != null)
			{
				this._cloverBase.gameObject.SetActive(false);
			}
		}

		//----------
		// ゲームシーンから現在のステージ番号を取得
		int stageNumber = WorldManager.GetStageNumber();
        // Each stage takes 17 consecutive entries. Offset 0 is the colour count, 6 the clear-block
        // maximum, 7 to 9 the clear totals, and 16 the layout string; for example, stage 2's
        // layout is entry 33.
        string[] stageData = WorldManager.GetStageData();

		// エンドレスイベント
		if (StageData.EndlessEventFlag && firstCreate)
		{
			blockTotalX = BlockManager.EventStageWidth;
			blockTotalY = BlockManager.EventStageHeight;
			
			Vector3 scaleVector = this.blockScale.transform.localScale;
			float scaleRate = 1f;
			
			int maxScale = 9;
			if (EventStageWidth > EventStageHeight)
			{
				maxScale = EventStageWidth;
			}
			else
			{
				maxScale = EventStageHeight;
			}
			// Scales the board to fit: a 9×9 event gives a factor of 1 and no change, while a
			// 12-wide event divides the scale by 1.33.
			scaleRate = maxScale / 9f;
			
			scaleVector /= scaleRate;
			this.blockScale.transform.localScale = scaleVector;
		}

		//----------
		// ブロック配列作成（作ってなければ）
		if (blocks == null)
		{
			// Created once at the current size, so later calls reuse the same array and the same
			// Block objects.
			blocks = new Block[blockTotalY, blockTotalX];
		}
		// A stage number of -1 means no stage, so stage data and layout decoding are skipped. Both
		// also run only on the first build.
		if (stageNumber != -1 && firstCreate)
		{
			// int.Parse throws FormatException if these entries are not numbers.
			this.blockColorTotal = int.Parse(stageData[(stageNumber - 1) * 17]);
			plateTotal = 0;
			clearBlockAExist = 0;
			clearBlockBExist = 0;
			clearBlockCExist = 0;
			clearBlockExist = 0;
			clearBlockATotal = int.Parse(stageData[(stageNumber - 1) * 17 + 7]);
			clearBlockBTotal = int.Parse(stageData[(stageNumber - 1) * 17 + 8]);
			clearBlockCTotal = int.Parse(stageData[(stageNumber - 1) * 17 + 9]);
			clearBlockExistMax = int.Parse(stageData[(stageNumber - 1) * 17 + 6]);
			if (clearBlockATotal > 0 || clearBlockBTotal > 0 || clearBlockCTotal > 0)
			{
				if (clearBlockExistMax <= 0)
				{
					clearBlockExistMax = 1;
				}
			}
			enemyTotal = 0;
			flowerCurrent = 0;
			flowerNeed = 0;
			ribbonTotal = 0;
			cloverCurrent = 0;
			cloverNeed = 0;
			// Tutorial data is loaded here, so both the colouring and the refill below follow the
			// script whenever tutorialIndex is not -1.
			this.tutorialIndex = StageData.InitTutorialStageData(stageNumber);
			this.tutorialNextColor = StageData.GetTutorialStageData(this.tutorialIndex);
		}

		// Reach candidates are collected again on every build.
		reachBlockList.Clear();
		reachColorList.Clear();

		//----------
		// 生成
		Vector3 localPosition;
		// Centres the grid on the parent. With 9 columns halfX is 4, so column 0 sits at -4 ×
		// blockOffsetX and column 8 at +4 × blockOffsetX.
		float halfX = (blockTotalX - 1) / 2f;
		float halfY = (blockTotalY - 1) / 2f;
		
		// 色の順
		for (int n=0; n<blockColorTotal; n++)
		{
			colorList.Add(n);
		}
		
		// Y列、X列
		for (int y=0; y<blockTotalY; y++)
		{
			// Cells are processed row by row from the top-left, so while a cell is coloured only
			// the cells to its left and above already have final colours.
			for (int x=0; x<blockTotalX; x++)
			{
				//----------
				// Blockを作成（作ってなければ）
				if (blocks[y, x] == null)
				{
					// Each clone is parented beside the template and named "Block" followed by row
					// and column; clones are reused by later builds.
					blocks[y, x] = UnityEngine.GameObject.Instantiate(this.blockBase.gameObject).GetComponent<Block>();
					blocks[y, x].transform.parent = this.blockBase.transform.parent;
					blocks[y, x].name = "Block" + y + "_" + x;
				}
				
				//----------
				localPosition = blocks[y, x].transform.localPosition;
				localPosition.x = blockOffsetX * (x - halfX);
				localPosition.y = -blockOffsetY * (y - halfY);
				blocks[y, x].transform.localPosition = localPosition;
				blocks[y, x].transform.localScale = this.blockBase.transform.localScale;
				blocks[y, x].sprite.transform.localEulerAngles = Vector3.zero;
				blocks[y, x].releaseFlag = false;
				blocks[y, x].status = Block.Status.Wait;
				blocks[y, x].indexX = x;
				blocks[y, x].indexY = y;
				blocks[y, x].blockPos = Vector3.zero;
				if (firstCreate)
				{
					// Only the first build resets the type. Rebuilds from Reset keep special types
					// and only pick new colours.
					blocks[y, x].SetType((int)Type.Normal);
				}

				// A fresh copy for each cell, so a rejected colour is removed and each colour is
				// tried at most once.
				List<int> tempColorList = new List<int>(colorList);

				// 配色の順配列の何番目か
				for (int n=0, nMax=colorList.Count; n<nMax; n++)
				{
					// 配色の順からランダムに取得（tempColorListとcolorListに共通してあり取得に使われるものは除外される）
					int random = UnityEngine.Random.Range(0, tempColorList.Count);
					
					// そのインデックスのColor
					int color = tempColorList[random];
					
					// 取得したランダムな数のインデックスを削除
					tempColorList.RemoveAt(random);
					
					// enemy系とclear系はリーチ作成を行わない
					if (blockAttributeList[blocks[y, x].type].spriteNames.Count <= 3)
					{
						// This check runs before any colour is set, so enemy and clear types keep
						// their current colour.
						break;
					}
					
					// onlyColorが設定されてるならリーチ作成を行わない
					if (blockAttributeList[blocks[y, x].type].onlyColor != -1)
					{
						// Types with a fixed colour also keep their current one.
						break;
					}
					
					int spriteNamesCount = blockAttributeList[blocks[y, x].type].spriteNames.Count;
					if (spriteNamesCount > blockColorTotal)
					{
						spriteNamesCount = blockColorTotal;
					}

					// Scripted first colours are read from the index x + y × blockTotalX. A value
					// below blockColorTotal is used as it is; 8 gives colour 1 as a horizontal
					// laser, 7 colour 0 as a vertical laser, 10 a rainbow block and 11 colour 2 as
					// a bomb; any other value goes to ChangeBlockColor unchanged.
					if (this.tutorialIndex != -1)
					{
						color = StageData.tutorialStageData[this.tutorialIndex].FirstColor[(x + y * blockTotalX)];
						
						if (color < blockColorTotal)
						{
							blocks[y, x].ChangeBlockColor(color);
						}
						else if(color == 8)
						{
							blocks[y, x].ChangeBlockColor(1);
							blocks[y, x].SetType((int)Type.LineXRelease);
						}
                        else if(color == 7)
						{
							blocks[y, x].ChangeBlockColor(0);
							blocks[y, x].SetType((int)Type.LineYRelease);
						}
                        else if(color == 10)
						{
							blocks[y, x].SetType((int)Type.SameColorRelease);
						}
                        else if(color == 11)
						{
							blocks[y, x].ChangeBlockColor(2);
							blocks[y, x].SetType((int)Type.Bomb);
						}
						else
						{
							blocks[y, x].ChangeBlockColor(color);
						}
					}
					else
					{
						blocks[y, x].ChangeBlockColor(color);
					}
					
					// xLoopF means this colour would complete a full run and must be rejected.
					// yLoopF and lengthLoopF mark a run one short of a match, horizontal and
					// vertical.
					bool xLoopF = false;
					bool yLoopF = false;
					bool lengthLoopF = false;
					
					sideReachBlockLeft = null;
					lengthReachBlockUp = null;
					sideReachBlockRight = blocks[y, x];
					// The near end defaults to the current cell, so the reach search below looks
					// beyond it on the right and below.
					lengthReachBlockDown = blocks[y, x];

					// blockReleaseCountの数だけループ（defaultなら５）
					for (int n2=1; n2<blockReleaseCount; n2++)
					{
						//----------
						// Ｘ軸のリーチチェック
						if (x - n2 >= 0 && blocks[y, x].blockColor == blocks[y, (x - n2)].blockColor && blockAttributeList[blocks[y, x - n2].type].spriteNames.Count > 3)
						{
							// 揃ってしまう
							if (n2 >= blockReleaseCount - 1)
							{
								// With blockReleaseCount 5, reaching step 4 means x-4 to x all
								// match, which would already be five in a row.
								xLoopF = true;
							}
							// リーチ手前
							else if (n2 == blockReleaseCount - 2)
							{
								// At step 3, cells x-3 to x match: four in a row with one more
								// needed. The far end is recorded.
								yLoopF = true;
								sideReachBlockLeft = blocks[y, x - n2];
							}
						}
						else
						{
							// リーチ不足ならスワップ可能ならリーチ一列スワップ
							if(n2 == blockReleaseCount - 2 && x - n2 - 1 >= 0 && blockAttributeList[blocks[y, x - n2].type].swapPossible && blocks[y, x - n2].swapPossibleCustom && blockAttributeList[blocks[y, x - n2 - 1].type].spriteNames.Count > 3)
							{
								// Here three cells (x-2 to x) match, x-3 differs but is swappable,
								// and x-4 has the colour. If the cell above or below x-3 had the
								// colour, one vertical swap would make five, so those cells become
								// candidates.
								if(blocks[y, x].blockColor == blocks[y, x - n2 - 1].blockColor)
								{
									CheckSameCheckAndSwapPossibleBlockAdd(blocks[y, x].blockColor, x - n2, y + 1);
									CheckSameCheckAndSwapPossibleBlockAdd(blocks[y, x].blockColor, x - n2, y - 1);
								}
							}
							// The first cell that differs ends the walk left, whether or not a
							// candidate was recorded.
							break;
						}
					}
					
					// 揃ってしまうなら次の色を試す
					if (xLoopF)
					{
						// This colour is dropped and the next one from tempColorList is tried.
						continue;
					}
					
					// １からリーチ作成に必要な数までループ
					for (int n2=1; n2<blockReleaseCount; n2++)
					{
						//----------
						// Ｙ軸のリーチチェック
						if (y - n2 >= 0 && blocks[y, x].blockColor == blocks[(y - n2), x].blockColor && blockAttributeList[blocks[y - n2, x].type].spriteNames.Count > 3)
						{
							// 揃ってしまう
							if (n2 >= blockReleaseCount - 1)
							{
								// The column check mirrors the row check; it sets the same reject
								// flag so both directions share one rejection.
								xLoopF = true;
							}
							// リーチ手前
							else if (n2 == blockReleaseCount - 2)
							{
								lengthLoopF = true;
								lengthReachBlockUp = blocks[y - n2, x];
							}
						}
						else
						{
							// リーチ不足ならスワップ可能ならリーチ一列スワップ
							if(n2 == blockReleaseCount - 2 && y - n2 - 1 >= 0 && blockAttributeList[blocks[y - n2, x].type].swapPossible && blocks[y - n2, x].swapPossibleCustom && blockAttributeList[blocks[y - n2 - 1, x].type].spriteNames.Count > 3)
							{
								// The vertical version of the gap case: the cells beside the gap
								// cell become candidates.
								if(blocks[y, x].blockColor == blocks[y - n2 - 1, x].blockColor)
								{
									CheckSameCheckAndSwapPossibleBlockAdd(blocks[y, x].blockColor, x + 1, y - n2);
									CheckSameCheckAndSwapPossibleBlockAdd(blocks[y, x].blockColor, x - 1, y - n2);
								}
							}
							break;
						}
					}
					
					// 揃ってしまうなら次の色を試す
					if (xLoopF)
					{
						continue;
					}

					// For a four-long row run, the cell past each end must be swappable. The three
					// neighbours of that end cell, not counting the run, then become candidates,
					// because any of them with the colour could be swapped in. For example, with a
					// run at x-3..x, the cells (x+2,y), (x+1,y+1) and (x+1,y-1) are candidates.
					Block checkBlock = null;
					if (yLoopF)
					{
						checkBlock = sideReachBlockLeft;
						if (checkBlock != null && CheckswapPossible(checkBlock.indexX - 1, checkBlock.indexY) != null)
						{
							CheckSameCheckAndSwapPossibleBlockAdd(checkBlock.blockColor, checkBlock.indexX - 2, checkBlock.indexY);
							CheckSameCheckAndSwapPossibleBlockAdd(checkBlock.blockColor, checkBlock.indexX - 1, checkBlock.indexY + 1);
							CheckSameCheckAndSwapPossibleBlockAdd(checkBlock.blockColor, checkBlock.indexX - 1, checkBlock.indexY - 1);
						}

						checkBlock = sideReachBlockRight;
						if (checkBlock != null && CheckswapPossible(checkBlock.indexX + 1, checkBlock.indexY) != null)
						{
							CheckSameCheckAndSwapPossibleBlockAdd(checkBlock.blockColor, checkBlock.indexX + 2, checkBlock.indexY);
							CheckSameCheckAndSwapPossibleBlockAdd(checkBlock.blockColor, checkBlock.indexX + 1, checkBlock.indexY + 1);
							CheckSameCheckAndSwapPossibleBlockAdd(checkBlock.blockColor, checkBlock.indexX + 1, checkBlock.indexY - 1);
						}
					}
					// The same is done for a four-long column run, using the cells above its top
					// and below its bottom.
					if (lengthLoopF)
					{
						checkBlock = lengthReachBlockUp;
						if (checkBlock != null && CheckswapPossible(checkBlock.indexX, checkBlock.indexY - 1) != null)
						{
							CheckSameCheckAndSwapPossibleBlockAdd(checkBlock.blockColor, checkBlock.indexX, checkBlock.indexY - 2);
							CheckSameCheckAndSwapPossibleBlockAdd(checkBlock.blockColor, checkBlock.indexX - 1, checkBlock.indexY - 1);
							CheckSameCheckAndSwapPossibleBlockAdd(checkBlock.blockColor, checkBlock.indexX + 1, checkBlock.indexY - 1);
						}

						checkBlock = lengthReachBlockDown;
						if (checkBlock != null && CheckswapPossible(checkBlock.indexX, checkBlock.indexY + 1) != null)
						{
							CheckSameCheckAndSwapPossibleBlockAdd(checkBlock.blockColor, checkBlock.indexX, checkBlock.indexY + 2);
							CheckSameCheckAndSwapPossibleBlockAdd(checkBlock.blockColor, checkBlock.indexX - 1, checkBlock.indexY + 1);
							CheckSameCheckAndSwapPossibleBlockAdd(checkBlock.blockColor, checkBlock.indexX + 1, checkBlock.indexY + 1);
						}
					}
					// Reaching here means the colour was accepted.
					break;
				}

				//----------
				// BlockTypeをBlock屋にセット
				if (stageNumber != -1 && firstCreate)
				{
					// プレートブロック
					char plateLife;
					// One layout character per cell at index x + y × blockTotalX, so the string
					// must hold at least width × height characters.
					plateLife = stageData[(stageNumber - 1) * 17 + 16][x + y * blockTotalX];
					// Digits '0' to '2' give a plate with 0 to 2 lives. '3' to '5' give the same
					// plate under a Hinder, and '6' to '8' under a Lock; for example, '4' is a
					// one-life plate under a Hinder.
					if (plateLife >= '0' && plateLife <= '2')
					{
						int _life = plateLife - '0' - 0;

						blocks[y, x].SetPlateLife(_life);
						if (_life > 0)
						{
							this.plateTotal++;
						}
					}
					else if (plateLife >= '3' && plateLife <= '5')
					{
						int _life = plateLife - '3' - 0;
						
						// プレートブロック
						blocks[y, x].SetPlateLife(_life);
						if (_life > 0)
						{
							this.plateTotal++;
						}
						
						// 壁ブロック
						blocks[y, x].SetType((int)Type.Hinder);
					}
					else if (plateLife >= '6' && plateLife <= '8')
					{
						int _life = plateLife - '6' - 0;
						
						// プレートブロック
						blocks[y, x].SetPlateLife(_life);
						if (_life > 0)
						{
							this.plateTotal++;
						}
						
						// 鍵ブロック
						blocks[y, x].SetType((int)Type.Lock);
					}
					else if (plateLife >= 'a' && plateLife <= 'c')
					{
						// 'a' to 'c' place a clear block of colour 0 to 2, adding to both that
						// colour's total and its existing count.
						int _life = plateLife - 'a';
						
						// クリアブロック
						blocks[y, x].ChangeBlockColor(_life);
						blocks[y, x].SetType((int)Type.Clear);
						switch (plateLife)
						{
							case 'a':
								clearBlockATotal++;
								clearBlockAExist++;
								break;
							case 'b':
								clearBlockBTotal++;
								clearBlockBExist++;
								break;
							case 'c':
								clearBlockCTotal++;
								clearBlockCExist++;
								break;
						}
						clearBlockExist++;
					}
					else if (plateLife >= 'd' && plateLife <= 'f')
					{
						// 'd' to 'f' give a plate with 0 to 2 lives under a Hinder2.
						int _life = plateLife - 'd' + 0;
						
						// プレートブロック
						blocks[y, x].SetPlateLife(_life);
						if (_life > 0)
						{
							this.plateTotal++;
						}
						
						// 堅ブロック
						blocks[y, x].SetType((int)Type.Hinder2);
					}
					else if (plateLife >= 'q' && plateLife <= 'w')
					{
						// 'q' to 'w' map in order onto ColorEnemy through ColorEnemyBoss5.
						int _life = plateLife - 'q' + (int)Type.ColorEnemy;
						
						blocks[y, x].SetType(_life);
					}
					else
					{
						// The remaining characters each name one cell kind. Any character not
						// listed leaves the cell as it is.
						switch (plateLife)
						{
							case 'g':
							blocks[y, x].SetType((int)Type.Wall);
								break;
							case 'h':
								blocks[y, x].SetType((int)Type.SameColorReleaseBox);
								break;
							case 'i':
							blocks[y, x].SetType((int)Type.Enemy1);
								break;
							case 'j':
							blocks[y, x].SetType((int)Type.RandomBox);
								break;
							case 'k':
								blocks[y, x].SetType((int)Type.Slow);
								break;
							case 'l':
							blocks[y, x].SetType((int)Type.SpecialBlockToHinder);
								break;
							case 'm':
								blocks[y, x].SetType((int)Type.AutoColorChangeBlock);
								break;
							case 'n':
								blocks[y, x].SetType((int)Type.Enemy2);
								break;
							case 'o':
								blocks[y, x].SetType((int)Type.Enemy1_Boss);
								this.bossFlag = true;
								break;
							case 'p':
								blocks[y, x].SetType((int)Type.Enemy2_Boss);
								this.bossFlag = true;
								break;
							
							// 交換ブロック
							case 'x':
								// 'x' and 'y' keep the cell Normal and set the lock2 flags with an
								// axis; Block.Lock2SwapSuccessCheck then restricts swaps for such
								// cells.
								blocks[y, x].SetType((int)Type.Normal);
								blocks[y, x].lock2Flag = true;
								blocks[y, x].lock2IsXFlag = true;
								break;
							case 'y':
								blocks[y, x].SetType((int)Type.Normal);
								blocks[y, x].lock2Flag = true;
								blocks[y, x].lock2IsXFlag = false;
								break;

							// その他ブロック
							case '*':
								blocks[y, x].SetType((int)Type.Hide);
								break;
							case ' ':
								blocks[y, x].SetType((int)Type.Empty);
								break;
							case 'z':
								blocks[y, x].SetType((int)Type.EatBlock);
								break;
							case '&':
								blocks[y, x].SetType((int)Type.RandomRelease);
								break;
							case '!':
								blocks[y, x].SetType((int)Type.RestTouchTimeBomb3);
								break;
							case '#':
								blocks[y, x].SetType((int)Type.RestTouchTimeBomb5);
								break;
							case '$':
								blocks[y, x].SetType((int)Type.RestTouchTimeBomb7);
								break;

							case '↑':
								// Arrows register a moving column (up and down) or row (left and
								// right) with a direction of ±1. AddLineBlock ignores a second
								// line on the same row or column, and lines that cross a ring.
								this.AddLineBlock(blocks[y, x], false, 1);
								break;
							case '↓':
								this.AddLineBlock(blocks[y, x], false, -1);
								break;
							case '←':
								this.AddLineBlock(blocks[y, x], true, 1);
								break;
							case '→':
								this.AddLineBlock(blocks[y, x], true, -1);
								break;
							case '%':
								blocks[y, x].SetType((int)Type.EatCreateBlock);
								break;
							case '■':
								// Square and diamond symbols register rings of radius 1 to 4. The
								// filled symbols use the other traversal direction from the
								// outlined ones.
								this.AddSquareBlock(blocks[y, x], true, 1);
								break;
							case '□':
								this.AddSquareBlock(blocks[y, x], false, 1);
								break;
							case '◆':
								this.AddSquareBlock(blocks[y, x], true, 2);
								break;
							case '◇':
								this.AddSquareBlock(blocks[y, x], false, 2);
								break;
							case '▲':
								this.AddSquareBlock(blocks[y, x], true, 3);
								break;
							case '△':
								this.AddSquareBlock(blocks[y, x], false, 3);
								break;
							case '▼':
								this.AddSquareBlock(blocks[y, x], true, 4);
								break;
							case '▽':
								this.AddSquareBlock(blocks[y, x], false, 4);
								break;
							case '①':
								// Numbered symbols create 1 to 5 black holes, each with the type
								// it turns blocks into and its sprite. The cell itself is left
								// unchanged.
								this.SetBlackHole(1, Type.EatBlock, "block_33_2");
								break;
							case '②':
								this.SetBlackHole(2, Type.EatBlock, "block_33_2");
								break;
							case '③':
								this.SetBlackHole(3, Type.Normal, "block_33_1");
								break;
							case '④':
								this.SetBlackHole(4, Type.Normal, "block_33_1");
								break;
							case '⑤':
								this.SetBlackHole(5, Type.Normal, "block_33_1");
								break;
							case '⑥':
								this.SetBlackHole(1, Type.Hinder, "block_33_4");
								break;
							case '⑦':
								this.SetBlackHole(2, Type.Hinder, "block_33_4");
								break;
							case '⑧':
								this.SetBlackHole(2, Type.RestTouchTimeBomb5, "block_33_3");
								break;

							// 復帰型鍵
							case '=':
								// Reborn locks start with RebornCount at Normal, so the cell is
								// excluded from line moves and black holes. '(' and '[' also add a
								// one-life or two-life plate.
								blocks[y, x].rebornLockFlag = true;
								blocks[y, x].RebornCount = (int)RebornLockType.Normal;
								break;
							case '(':
								blocks[y, x].rebornLockFlag = true;
								blocks[y, x].RebornCount = (int)RebornLockType.Normal;
								blocks[y, x].SetPlateLife(1);
								this.plateTotal++;
								break;
							case '[':
								blocks[y, x].rebornLockFlag = true;
								blocks[y, x].RebornCount = (int)RebornLockType.Normal;
								blocks[y, x].SetPlateLife(2);
								this.plateTotal++;
								break;

							// 芽
							case '種':
								// Seed, sprout and flower cells all count toward flowerNeed.
								blocks[y, x].SetType((int)Type.Seed);
								flowerNeed++;
								break;
							case '芽':
								blocks[y, x].SetType((int)Type.Sprout);
								flowerNeed++;
								break;
							case '花':
								blocks[y, x].SetType((int)Type.Flower);
								flowerNeed++;
								flowerCurrent++;
								break;
							// colorFlower stores colour + 1, so 0 means none. CheckSideRelease
							// then only lets neighbours of colour colorFlower - 1 damage this
							// seed.
							case '色':
								if(this.stageModeManager != null)
								{
									this.stageModeManager.ColorFlower = true;
									this.stageModeManager.flowerSprite.spriteName = "flower_box_3";
								}
								blocks[y, x].colorFlower = UnityEngine.Random.Range(0, blockColorTotal) + 1;
								blocks[y, x].SetType((int)Type.Seed);
								flowerNeed++;
								break;
							
							// リボン
							case 'り':
								// Both ribbon kinds count toward ribbonTotal.
								blocks[y, x].SetType((int)Type.Ribbon1);
								ribbonTotal++;
								break;
							case 'リ':
								blocks[y, x].SetType((int)Type.Ribbon2);
								ribbonTotal++;
								break;

							// 回転プレート
							case '回':
								// Loop plates always have one life. The '鎖', '障' and '堅' variants
								// also put a Lock, Hinder or Hinder2 on top.
								blocks[y, x].loopPlateFlag = true;
								blocks[y, x].SetPlateLife(1); // １固定
								loopPlateTotal++;
								loopPlateExist = true;
								break;

							// 鎖プレート
							case '鎖':
								blocks[y, x].loopPlateFlag = true;
								blocks[y, x].SetPlateLife(1); // １固定
								loopPlateTotal++;
								loopPlateExist = true;
								blocks[y, x].SetType((int)Type.Lock);
								break;

							// 障プレート
							case '障':
								blocks[y, x].loopPlateFlag = true;
								blocks[y, x].SetPlateLife(1); // １固定
								loopPlateTotal++;
								loopPlateExist = true;
								blocks[y, x].SetType((int)Type.Hinder);
								break;

							// 堅プレート
							case '堅':
								blocks[y, x].loopPlateFlag = true;
								blocks[y, x].SetPlateLife(1); // １固定
								loopPlateTotal++;
								loopPlateExist = true;
								blocks[y, x].SetType((int)Type.Hinder2);
								break;

							// 消失型鍵
							case 'し':
								// Lock doors are only recorded here. Their fields are built in
								// SetLockDoorFinish once every cell has its type, because a
								// field's cells are sorted by type.
								this.SetLockDoor(blocks[y, x], x, y, 0, LockDoor.LockType.Key, LockDoor.FieldType.Square2);
								break;
							case 'シ':
								this.SetLockDoor(blocks[y, x], x, y, 0, LockDoor.LockType.Key, LockDoor.FieldType.Square3);
								break;
							case 'ク':
								this.SetLockDoor(blocks[y, x], x, y, 0, LockDoor.LockType.Key, LockDoor.FieldType.Cross3);
								break;
							case 'く':
								this.SetLockDoor(blocks[y, x], x, y, 0, LockDoor.LockType.Key, LockDoor.FieldType.Cross4);
								break;
							case '扉':
								blocks[y, x].SetType((int)Type.LockDoor);
								break;
							case '鍵':
								blocks[y, x].SetType((int)Type.LockDoorKey);
								break;

							// スコア鍵
							case 'ス':
								// Score doors open once a reported score reaches 1500 or 3000.
								this.SetLockDoor(blocks[y, x], x, y, 1500, LockDoor.LockType.Score, LockDoor.FieldType.Cross4);
								break;
							case 'す':
								this.SetLockDoor(blocks[y, x], x, y, 3000, LockDoor.LockType.Score, LockDoor.FieldType.Square2);
								break;

							// 石
							case '石':
								// '岩' is a stone with a one-life plate under it.
								blocks[y, x].SetType((int)Type.Stone);
								break;
							case '岩':
								blocks[y, x].SetType((int)Type.Stone);
								blocks[y, x].SetPlateLife(1);
								this.plateTotal++;
								break;
							
							// クローバー
							case '四':
								// The number is the clover's count; SetClover does nothing without
								// a template.
								this.SetClover(blocks[y, x], 4);
								break;
							case '三':
								this.SetClover(blocks[y, x], 3);
								break;
							case '二':
								this.SetClover(blocks[y, x], 2);
								break;
							case '一':
								this.SetClover(blocks[y, x], 1);
								break;
						}
					}
					
					// Counted after all type changes, so enemies placed by any layout character
					// are included.
					if (blockAttributeList[blocks[y, x].type].enemyFlag)
					{
						enemyTotal++;
					}
				}
				
				((Transform)blocks[y, x].background.transform.Find("Background")).GetComponent<UISprite>().spriteName = ((x + y % 2) % 2) == 0 ? "bg_block" : "bg_block_2";
			}
		}
		// The template is hidden once cloning is done.
		this.blockBase.gameObject.SetActive(false);
		if (startCreateBlocks.Count > 0)
		{
			for (int n=0; n<startCreateBlocks.Count; n++)
			{
				// An AddTime start item uses one saved movePlus and adds three moves. The moves
				// are added to restTouch right away only when the counter is already set up with a
				// positive total.
				if (startCreateBlocks[n] == Type.AddTime)
				{
					SaveData.instance.data.movePlus--;
					this.stageModeManager.restTouchPlus += 3;
					if (this.stageModeManager.restTouchInit && this.stageModeManager.restTouchTotal > 0)
					{
						this.stageModeManager.restTouch += this.stageModeManager.restTouchPlus;
					}
					SaveData.instance.data.itemUseTotal++;
				}
				else
				{
					// Up to 1000 random tries for a Normal cell without a reborn lock. If none is
					// found, the item is not placed and its saved points are not spent.
					for (int n2=0; n2<1000; n2++)
					{
						int x = UnityEngine.Random.Range(0, blockTotalX);
						int y = UnityEngine.Random.Range(0, blockTotalY);
						if (blocks[y, x].type == (int)Type.Normal && !blocks[y, x].rebornLockFlag)
						{
							blocks[y, x].SetType((int)startCreateBlocks[n]);
							
							switch (startCreateBlocks[n])
							{
							case Type.SameColorRelease:
								SaveData.instance.data.rainbowPoint--;
								break;
							case Type.Slow:
							SaveData.instance.data.slowPoint--;
								break;
							case Type.Bomb:
								SaveData.instance.data.bombPoint--;
								break;
							case Type.CrossRelease:
								SaveData.instance.data.crossPoint--;
								break;
							}
							// Every placed item adds one to the saved use total, on top of its own
							// points.
							SaveData.instance.data.itemUseTotal++;
							break;
						}
					}
				}
			}
			// Emptied so that rebuilds from Reset do not place the items again.
			startCreateBlocks.Clear();
		}

		if (firstCreate)
		{
			// Line arrows and lock-door fields are set up on the first build only; rebuilds keep
			// them.
			this.SetLineSprite();
			
			this.SetLockDoorFinish();
		}
		firstCreate = false;

		// リーチ作成
		SetReach();
	}

	/// <summary>
	/// リーチブロックにあったらリストに追加するやつ
	/// </summary>
	void CheckSameCheckAndSwapPossibleBlockAdd(int color, int x, int y)
	{
		// Adds a candidate only if it is on the board, colour-checked, swappable and not listed
		// yet. Out-of-range coordinates are allowed because CheckSameCheckBlock returns null for
		// them.
		if (this.CheckSameCheckBlock(x, y) != null && blockAttributeList[blocks[y, x].type].swapPossible && blocks[y, x].swapPossibleCustom && !this.reachBlockList.Contains(blocks[y, x]))
		{
			this.reachBlockList.Add(blocks[y, x]);
			this.reachColorList.Add(color);
		}
	}

	/// <summary>
	/// 一致するかどうかをくれるやつ
	/// </summary>
	Block CheckSameCheckBlock (int x, int y)
	{
		// Returns the cell only when it is on the board, exists, has a colour-checked type and has
		// not been frozen by a lock door; otherwise it returns null.
		if (x >= 0 && x < blockTotalX && y >= 0 && y < blockTotalY && blocks[y, x] != null && blockAttributeList[blocks[y, x].type].sameCheckFlag && !blocks[y, x].sameCheckFlagStop)
		{
			return blocks[y, x];
		}
		return null;
	}

	/// <summary>
	/// Returns the cell only when it is on the board and both its type and its own flag allow
	/// swapping; otherwise it returns null.
	/// </summary>
	Block CheckswapPossible (int x, int y)
	{
		if (x >= 0 && x < blockTotalX && y >= 0 && y < blockTotalY && blocks[y, x] != null && blockAttributeList[blocks[y, x].type].swapPossible && blocks[y, x].swapPossibleCustom)
		{
			return blocks[y, x];
		}
		return null;
	}
	
	/// <summary>
	/// Called by name through the AddTime attribute's CallMethod when such a block is cleared.
	/// </summary>
	public void AddTimeBlockBonus()
	{
		this.timeGauge.AddTime(this.addTimeBlockBonus, false);
	}
	#endregion

	//--------------------------------------------------
	#region スワップ
	public Block catchBlock { get; private set; } // つかんだブロック
	/// <summary>
	/// Set by a second tap next to the caught block, or by the drag direction in SwapJudge; cleared
	/// by SwapJudgeFinish.
	/// </summary>
	public Block swapBlock { get; private set; } // スワップしようとしているブロック
	/// <summary>
	/// Kept after each swap attempt. BlockReleaseStartX and BlockReleaseStartY use them to put a
	/// special block on the cell the player moved.
	/// </summary>
	public Block catchBlockPrev { get; set; } // つかんだブロック
	public Block swapBlockPrev { get; set; } // スワップしようとしているブロック
	/// <summary>
	/// Number of blocks currently in a swap animation. This class only resets it and compares it
	/// with zero.
	/// </summary>
	public int swapTotal { get; set; } // スワップ中のブロックの数

	void InitSwap()
	{
		catchBlock = null;
		swapBlock = null;
	}

	/// <summary>
	/// No input is taken while input is blocked, while the stalemate message is up, or while the
	/// mission window is shown.
	/// </summary>
	void UpdateSwap()
	{
		if (swapEndFlag)
		{
			return;
		}
		
		if (stalemateFlag)
		{
			return;
		}

		if (missionWindowWindow && missionWindowWindow.activeSelf)
		{
			return;
		}

		// Steps the phase by 0.1 per frame and jumps back to -π after passing π, about 63 frames
		// per pulse. The sine ranges from -1 to 1.
		catchCurve = catchCurve < Mathf.PI ? catchCurve + 0.1f : -Mathf.PI;
		float swing = Mathf.Sin(catchCurve);

		// スワップしたときにマウスを離した場合でも
		if (Input.GetMouseButtonDown(0))
		{
			// A press both catches a block and, when one is already held, can pick the swap
			// target.
			Catch();
		}

		// つかんでたら
		if (catchBlock != null)
		{
			// Pulses the held block between 0.75 and 1.25 times its type's scale.
			catchBlock.sprite.transform.localScale = blockAttributeList[catchBlock.type].spriteScale * (1f + swing * 0.25f);
			// SwapJudge runs while the button is held, or when a tap already chose the target, so
			// a tap-tap swap works after release.
			if (Input.GetMouseButton(0) || swapBlock != null)
			{
				SwapJudge();
			}
		}
	}

	/// <summary>
	/// Finds the block whose screen position is nearest the mouse by checking every cell; the
	/// 1,000,000 start value is larger than any real distance.
	/// </summary>
	void Catch()
	{
		Vector3 mousePos = Input.mousePosition;
		float minDis = 1000000f;
		
		float dis;
		Block minBlock = null;
		for (int x=0; x<blockTotalX; x++)
		{
			for (int y=0; y<blockTotalY; y++)
			{
				dis = Vector2.Distance(this.eyeCamera.WorldToScreenPoint(blocks[y, x].transform.position), mousePos);
				if (dis < minDis)
				{
					minDis = dis;
					minBlock = blocks[y, x];
				}
			}
		}

		// Blocks that cannot be swapped, are frozen by a lock door, or are otherwise held back
		// cannot be caught.
		if (!blockAttributeList[minBlock.type].swapPossible || !minBlock.catchForgive || !minBlock.swapPossibleCustom)
		{
			return;
		}

		// スワップ先を指定
		if (catchBlock != null)
		{
			// Grid distance from the held block: 0 is the same cell, which is ignored; 1 is a
			// neighbour, which becomes the swap target; anything larger drops the held block and
			// catches the new one.
			int sabun = Mathf.Abs(minBlock.indexX - catchBlock.indexX) + Mathf.Abs(minBlock.indexY - catchBlock.indexY);
			if (sabun <= 1)
			{
				if (sabun == 0)
				{
					return;
				}
				else
				{
					swapBlock = minBlock;
					return;
				}
			}
			else
			{
				catchBlock.sprite.transform.localScale = blockAttributeList[catchBlock.type].spriteScale;
			}
		}
		 
		 catchPos = mousePos;
		 catchBlock = minBlock;
		 // The catch is cancelled if the block is moving, being released, or more than
		 // blockOffsetX screen pixels from the mouse.
		 if (catchBlock.status != Block.Status.Wait || catchBlock.releaseFlag || minDis > blockOffsetX)
		 {
		 	catchBlock = null;
		 	return;
		 }
	}

	void SwapJudge()
	{
		// Without a tap-chosen target, the target comes from the drag direction.
		if (swapBlock == null)
		{
			Vector3 mousePos = Input.mousePosition;
			float minDis = 1000000f;
			
			float dis;
			Block minBlock = null;
			for (int x=0; x<blockTotalX; x++)
			{
				for (int y=0; y<blockTotalY; y++)
				{
					dis = Vector2.Distance(this.eyeCamera.WorldToScreenPoint(blocks[y, x].transform.position), mousePos);
					if (dis < minDis)
					{
						minDis = dis;
						minBlock = blocks[y, x];
					}
				}
			}
			// 同じものを選んでたら戻る
			if (minBlock != null)
			{
				// The pointer is still over the held block, so no direction is chosen yet.
				if (minBlock.indexX == catchBlock.indexX && minBlock.indexY == catchBlock.indexY)
				{
					return;
				}
			}

			// ドラッグした方向にスワップを移動する
			Vector3 dragMove = Input.mousePosition - catchPos;
			// The larger drag axis wins. For example, a drag of (-30, 10) picks the cell to the
			// left. Screen y grows upward while row index grows downward, so an upward drag uses
			// indexY - 1.
			if (Mathf.Abs(dragMove.x) > Mathf.Abs(dragMove.y)) // xの変化量が大きいなら
			{ 
				if (dragMove.x < 0) // 左側なら
				{
					// Dragging off the board edge ends the attempt without a swap.
					if (catchBlock.indexX - 1 < 0)
					{
						SwapJudgeFinish();
						return;
					}
					swapBlock = blocks[catchBlock.indexY, catchBlock.indexX - 1]; // ←
				}
				else
				{
					if (catchBlock.indexX + 1 >= blockTotalX)
					{
						SwapJudgeFinish();
						return;
					}
					swapBlock = blocks[catchBlock.indexY, catchBlock.indexX + 1]; // →
				}
			}
			else
			{ 
				if (dragMove.y > 0) // 上側なら
				{
					if (catchBlock.indexY - 1 < 0)
					{
						SwapJudgeFinish();
						return;
					}
					swapBlock = blocks[catchBlock.indexY - 1, catchBlock.indexX]; // ↑
				}
				else
				{
					if (catchBlock.indexY + 1 >= blockTotalY)
					{
						SwapJudgeFinish();
						return;
					}
					swapBlock = blocks[catchBlock.indexY + 1, catchBlock.indexX]; // ↓
				}
			}
		}

		// 消去中は実行しない
		if (releaseFlag)
		{
			// No swap may start while a release wave is running.
			SwapJudgeFinish();
			return;
		}

		// 選ばれていない もしくは動いている途中なら戻る
        if ((swapBlock.releaseFlag || swapBlock.status != Block.Status.Wait) || (catchBlock.releaseFlag || catchBlock.status != Block.Status.Wait))
        {
			// Both cells must be idle and not being released.
			SwapJudgeFinish();
			return;
        }
		
		// The target must pass the same swap checks as the caught block, and the lock2 rule must
		// allow this pair.
		if (!blockAttributeList[swapBlock.type].swapPossible || !swapBlock.catchForgive || !swapBlock.swapPossibleCustom || !Block.Lock2SwapSuccessCheck(catchBlock, swapBlock))
		{
			SwapJudgeFinish();
			return;
		}

		// スワップ後の可能性チェック
		bool swapSuccessFlag = SwapSuccess(catchBlock, swapBlock);

		// スワップ開始
		if (swapSuccessFlag)
		{
			// The cell data is swapped at once so that judging sees the new layout; SwapStart then
			// animates each block from its old place.
			BlockSwap(catchBlock, swapBlock);
			for (int n=0; n<this.swapSuccessCallMethodList.Count; n++)
			{
				this.swapSuccessCallMethodList[n].Send();
			}
			// Only a successful player swap sets these, which allows one line or ring rotation,
			// one black-hole pull and one round of time-bomb ticks at the end of the chain.
			lineFlag = true;
			blackHoleFlag = true;
			userSwapFlag = true;
		}
		// SwapStart is called either way, with the success flag passed on; how a failed swap looks
		// is handled inside Block.
		catchBlock.SwapStart(swapBlock, swapSuccessFlag);
		swapBlock.SwapStart(catchBlock, swapSuccessFlag);
		
		// スワップ音
		MainManager.instance.PlaySound(MainManager.SoundType.BlockSwap);
        
		// Every path through SwapJudge ends in SwapJudgeFinish, which needs catchBlock to be set.
		SwapJudgeFinish();
	}

	// 初期化
	void SwapJudgeFinish()
	{
		// Restores the held block's scale, keeps both blocks as the last pair, and clears the
		// current pair.
		catchBlock.sprite.transform.localScale = blockAttributeList[catchBlock.type].spriteScale;
		catchBlockPrev = catchBlock;
		catchBlock = null;
		swapBlockPrev = swapBlock;
		swapBlock = null;
	}
	
	/// <summary>
	/// The order of checks: both must be swappable and pass lock2. A listed type pairing in either
	/// direction then counts as success. If either type has swapSuccess off, only that pairing
	/// counts (doors and keys). Otherwise swapPossibleAllFlag is accepted, and failing that the
	/// pair is swapped as a trial and checked for a run.
	/// </summary>
	bool SwapSuccess(Block blockA, Block blockB)
	{
		if (!blockAttributeList[blockA.type].swapPossible || !blockAttributeList[blockB.type].swapPossible || !blockA.swapPossibleCustom || !blockB.swapPossibleCustom)
		{
			return false;
		}
		
		if (!Block.Lock2SwapSuccessCheck(blockA, blockB))
		{
			return false;
		}

		bool swapPossibleFlag = false;
		for (int n=0; n<blockAttributeList[blockA.type].swapPossibleTypeList.Count; n++)
		{
			if (blockAttributeList[blockA.type].swapPossibleTypeList[n] == blockB.type)
			{
				swapPossibleFlag = true;
			}
		}
		for (int n=0; n<blockAttributeList[blockB.type].swapPossibleTypeList.Count; n++)
		{
			if (blockAttributeList[blockB.type].swapPossibleTypeList[n] == blockA.type)
			{
				swapPossibleFlag = true;
			}
		}
		if (!blockAttributeList[blockA.type].swapSuccess || !blockAttributeList[blockB.type].swapSuccess)
		{
			return swapPossibleFlag;
		}
		if (swapPossibleFlag)
		{
			return true;
		}
		else if (blockAttributeList[blockA.type].swapPossibleAllFlag || blockAttributeList[blockB.type].swapPossibleAllFlag)
		{
			return true;
		}
		// 入れ替えて判定
		BlockSwap(blockA, blockB, false);
		// Both cells are checked because either moved block may finish a run. The second BlockSwap
		// undoes the trial, which touched data only and no sprites.
		bool success = SameCheck(blockA) || SameCheck(blockB);
		BlockSwap(blockA, blockB, false);
		return success;
	}

	/// <summary>
	/// 真ん中のブロックから揃ってるかチェック
	/// </summary>
	bool SameCheck(Block center)
	{
		// Counts, within blockReleaseCount cells either side of the centre and clipped to the
		// board, the longest stretch of idle, colour-checked cells of the centre's colour along
		// the row and then the column.
		Block nextBlock;
		int totalX = 0;
		int totalY = 0;
		int minX = center.indexX - blockReleaseCount;
		int maxX = center.indexX + blockReleaseCount;
		int minY = center.indexY - blockReleaseCount;
		int maxY = center.indexY + blockReleaseCount;
		if (minX < 0)
		{
			minX = 0;
		}
		if (maxX >= blockTotalX)
		{
			maxX = blockTotalX - 1;
		}
		if (minY < 0)
		{
			minY = 0;
		}
		if (maxY >= blockTotalY)
		{
			maxY = blockTotalY - 1;
		}

		// 横列の色が同じか調べる
		for (int x=minX; x<=maxX; x++)
		{
			nextBlock = blocks[center.indexY, x];

			if (nextBlock.blockColor == center.blockColor && nextBlock.status == Block.Status.Wait && blockAttributeList[nextBlock.type].sameCheckFlag && !nextBlock.sameCheckFlagStop && !nextBlock.releaseFlag)
			{
				totalX++;
			}
			else
			{
				// Once a stretch has reached the required length, the scan stops so that a later
				// different cell cannot reset it.
				if (totalX >= blockReleaseCount)
				{
					break;
				}
				totalX = 0;
			}

		}

		// 縦列の色が同じか調べる
		for (int y=minY; y<=maxY; y++)
		{
			nextBlock = blocks[y, center.indexX];
			if (nextBlock.blockColor == center.blockColor && nextBlock.status == Block.Status.Wait && blockAttributeList[nextBlock.type].sameCheckFlag && !nextBlock.sameCheckFlagStop && !nextBlock.releaseFlag)
			{
				totalY++;
			}
			else
			{
				if (totalY >= blockReleaseCount)
				{
					break;
				}
				totalY = 0;
			}
		}

		// リリース対応かどうか返してる
		if (totalX >= blockReleaseCount || totalY >= blockReleaseCount)
		{
			// True when either direction has a stretch of at least blockReleaseCount. For example,
			// with a count of 5, colours A A A A A B in the window return true.
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 交換処理（見た目を変更する）
	/// </summary>
	public void BlockSwap(Block blockA, Block blockB)
	{
		// Swaps both blocks and updates their sprites.
		BlockSwap(blockA, blockB, true);
	}
	
	/// <summary>
	/// Exchanges the contents of two grid slots: colour, status, release flag, pending change type,
	/// sprite offset, scale, life, bomb count and type. Index, plate life, reborn and lock2 flags
	/// and clover are not swapped here. With spriteChangeFlag false, colour is assigned directly
	/// and SetType gets false, which is how the trial swaps avoid changing any visible sprite.
	/// </summary>
	public void BlockSwap(Block blockA, Block blockB, bool spriteChangeFlag)
	{
		// 色交換
		intTemp = blockA.blockColor;
		// intTemp is a shared scratch field, so nothing else may change it between these
		// assignments.
		if (spriteChangeFlag)
		{
			blockA.ChangeBlockColor(blockB.blockColor);
			blockB.ChangeBlockColor(intTemp);
		}
		else
		{ 
			blockA.blockColor = blockB.blockColor;
			blockB.blockColor = intTemp;
		}

		// ステータス交換
		statusTemp = blockA.status;
		blockA.status = blockB.status;
		blockB.status = statusTemp;
		
		// リリースフラグ交換
		bool releaseFlagTemp = blockA.releaseFlag;
		blockA.releaseFlag = blockB.releaseFlag;
		blockB.releaseFlag = releaseFlagTemp;

		// ChangeType交換
		intTemp = blockA.changeType;
		blockA.changeType = blockB.changeType;
		blockB.changeType = intTemp;
		
		// ブロック座標交換
		vecTemp = blockA.blockPos;
		blockA.blockPos = blockB.blockPos;
		blockB.blockPos = vecTemp;
		
		// スケール変更
		vecTemp = blockA.transform.localScale;
		blockA.transform.localScale = blockB.transform.localScale;
		blockB.transform.localScale = vecTemp;
		
		// ライフ変更
		intTemp = blockA.lifePoint;
		blockA.lifePoint = blockB.lifePoint;
		blockB.lifePoint = intTemp;
		
		// ライフ変更
		intTemp = blockA.timeBombCount;
		blockA.timeBombCount = blockB.timeBombCount;
		blockB.timeBombCount = intTemp;

		// Type交換
		intTemp = blockA.type;
		// Type is exchanged last, after the colour, through SetType.
		blockA.SetType(blockB.type, spriteChangeFlag, false);
		blockB.SetType(intTemp, spriteChangeFlag, false);
	}
	#endregion

	//--------------------------------------------------
	#region 判定
	public bool judgeFlag { get; set; } // 判定開始フラグ
	/// <summary>
	/// This class raises it by one for each block that starts falling from Wait, and sets it back
	/// to zero when judging starts.
	/// </summary>
	public int fallTotal { get; set; } // 落下中のブロックの数

	void InitJudge()
	{
		judgeFlag = false;
		fallTotal = 0;
	}
	/// <summary>
	/// Sets changeFlag so judging waits for a change animation, and blocks eat spreading for the
	/// same chain.
	/// </summary>
	public void SetChangeFlagTrue()
	{
		this.changeFlag = true;
		this.eatBlockBreakFlag = true;
	}
	void UpdateJudge()
	{
		bool judgeStartFlag = false;

		// Every judgeSpan seconds one refill and slide pass runs even without judgeFlag, so empty
		// cells do not stay empty.
		judgeTimer += Time.deltaTime;
		if (judgeTimer >= this.judgeSpan)
		{
			judgeTimer = 0f;
			judgeStartFlag = true;
		}

		// Refill pass: each column is read from the bottom up, and every idle empty cell is
		// released so the blocks above drop into it. Slide paths left from the last pass are
		// cleared.
		if (judgeStartFlag || judgeFlag)
		{
			int x = 0;
			int y = 0;

			// 下のブロックマスが空きならスワップを開始する
			for(x=0; x<blockTotalX; ++x)
			{
			    for(y= (blockTotalY - 1); y>=0; --y)
			    {
			        if(blockAttributeList[blocks[y, x].type].emptyFlag)
			        {
			            if((blocks[y, x].status == Block.Status.Wait))
			            {
			                BlockReleaseAndCreate(x, y);
			            }
			        }
					blocks[y, x].nadareMoveList.Clear();
			    }
			}

			// Slide pass from the bottom row up, so lower blocks slide first and the cells they
			// free can be used by blocks higher up.
			for(y= (blockTotalY - 1); y>=0; --y)
			for(x=0; x<blockTotalX; ++x)
			{
				Nadare(x, y, blocks[y, x]);
			}
		}

		if (judgeFlag)
		{
			if (changeFlag)
			{
				this.changeTime += Time.deltaTime;
			}
			// Judging waits until nothing is falling or swapping and, if changeFlag is set, until
			// more than 0.5 seconds of that waiting have passed.
			if (fallTotal <= 0 && swapTotal <= 0 && ((changeFlag && changeTime > 0.5f) || !changeFlag)) // 判定の開始
			{
				changeTime = 0f;
				changeFlag = false;
				
				// エラーチェック
				if (fallTotal < 0)
				{
					Debug.LogError("fallTotal = " + fallTotal);
				}
				if (swapTotal < 0)
				{
					Debug.LogError("swapTotal = " + swapTotal);
				}

				// Negative counts are logged and then forced to zero, so one wrong count cannot
				// block later waves.
				fallTotal = 0;
				swapTotal = 0;

				fallWaitTime = 0f;
				
				judgeFlag = false;
				// judgeFlag is cleared before Judge, which may start new releases that set it
				// again through ReleaseFinish.
				Judge();

				for (int n=0; n<this.judgeTimingCallMethodList.Count; n++)
				{
					this.judgeTimingCallMethodList[n].Send();
				}
			}
			// エラーチェック
			else
			{
				fallWaitTime += Time.deltaTime;
				float limitTime = 20f;
				// Watchdog: after 20 seconds of waiting, every block's tween is stopped and every
				// block is set to Wait, so play can go on.
				if (fallWaitTime > limitTime)
				{
					Debug.LogError("fallWaitTime > " + limitTime);

					fallTotal = 0;
					swapTotal = 0;
					for (int x=0; x<blockTotalX; x++)
					{
						for (int y=0; y<blockTotalY; y++)
						{
							iTween.Stop(blocks[y, x].gameObject);
							blocks[y, x].status = Block.Status.Wait;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Moves a falling-capable block diagonally into an idle empty cell in the row below. It tries
	/// below-left, then straight below, then below-right; each needs an idle empty cell whose
	/// column cell in this row is not falling. It then recurses from that cell to follow the slide
	/// as far down as it goes, collecting path points, swaps with the last cell and animates along
	/// the path. It returns true when the block moved.
	/// </summary>
	bool Nadare(int x, int y, Block changeBlock)
	{
		Block nadareTarget = null;
		if(blockAttributeList[changeBlock.type].fallFlag && changeBlock.fallFlagCustom && (y < (blockTotalY - 1)))
		{
			bool nadareSuccess = false;
			if(x > 0)
			{
				nadareTarget = blocks[y + 1, x - 1];
				if(blockAttributeList[nadareTarget.type].emptyFlag && (nadareTarget.status == Block.Status.Wait) && blocks[y, x - 1].status != Block.Status.Fall)
				{
					nadareSuccess = true;
				}
			}
			if (!nadareSuccess)
			{
				nadareTarget = blocks[y + 1, x];
				if(blockAttributeList[nadareTarget.type].emptyFlag && (nadareTarget.status == Block.Status.Wait) && blocks[y, x].status != Block.Status.Fall)
				{
					nadareSuccess = true;
				}
			}
			if(!nadareSuccess && x < (blockTotalX - 1))
			{
				nadareTarget = blocks[y + 1, x + 1];
				if(blockAttributeList[nadareTarget.type].emptyFlag && (nadareTarget.status == Block.Status.Wait) && blocks[y, x + 1].status != Block.Status.Fall)
				{
					nadareSuccess = true;
				}
			}

			if (!nadareSuccess)
			{
				return false;
			}

			if(changeBlock.status == Block.Status.Wait && nadareTarget.status == Block.Status.Wait)
			{
				changeBlock.nadareMoveList.Add(nadareTarget.transform.position);
				// If the deeper call already moved the block, this level does not swap again.
				if (Nadare(nadareTarget.indexX, nadareTarget.indexY, changeBlock))
				{
					return true;
				}
				// The swap is made with the lowest cell reached, and the move is shown as a linear
				// tween through the collected positions.
				BlockSwap(changeBlock, nadareTarget);
				nadareTarget.SwapStart(changeBlock, true, iTween.EaseType.linear, false, false, Vector3.zero, true, changeBlock.nadareMoveList.ToArray());
				return true;
			}
		}
		return false;
	}
	/// <summary> 引数の通りの並びになっているかを判定する </summary>
	void Judge()
	{
		// Judge runs in this order: queued type changes and auto-release types first, then row
		// runs, then column runs, then conversions and releases from the row flags, and finally
		// clear-block tweens.
		int sameTotal = 0;
		int sameColor = 0;
		int x = 0;
		int y = 0;

		// タイプ変化処理
		for (y = 0; y < this.blockTotalY; ++y)
		{
	        for (x = 0; x < this.blockTotalX; ++x)
	        {
				if (blocks[y, x].changeTypeTemp != 0)
				{
					blocks[y, x].TypeChangeTweenStart(blocks[y, x].changeTypeTemp);
				}
				
				if (blockAttributeList[blocks[y, x].type].autoRelease)
				{
					// Fires every auto-release type, such as bombs that turned into
					// AutoReleaseBomb when released.
					blocks[y, x].ReleaseTweenStart();
				}
			}
		}
		
		// 横列揃ってるか確認
		for (y = 0; y < this.blockTotalY; ++y)
		{
	        // Row scan: sameTotal counts the current run. When a cell breaks it,
	        // BlockReleaseStartX gets the index just past the run, so the run covers x-1 back to
	        // x-sameTotal. After the row, the call with x equal to blockTotalX handles runs that
	        // end at the edge. For example, in A A A A A B, x=5 with sameTotal 5 flags cells 0 to
	        // 4.
	        for (x = 0; x < this.blockTotalX; ++x)
	        {
				// 初回ループ
				if (sameTotal == 0)
				{
					// A run's colour is only set when the count is zero, at the start of a row or
					// after an uncheckable cell.
					sameColor = blocks[y, x].blockColor;
				}

				// 横の列の色が同じかチェック
				if (blocks[y, x].blockColor == sameColor && blocks[y, x].status == Block.Status.Wait && blockAttributeList[blocks[y, x].type].sameCheckFlag && !blocks[y, x].sameCheckFlagStop)
				{
					sameTotal++;
					continue;
				}
			
				BlockReleaseStartX(x, y, sameTotal);
	
				// The breaking cell starts a new run of 1 only if it can be colour-checked.
				sameTotal = (blockAttributeList[blocks[y, x].type].sameCheckFlag && !blocks[y, x].sameCheckFlagStop) ? 1 : 0;
				sameColor = blocks[y, x].blockColor;
	        }

			// 番外対応
			BlockReleaseStartX(x, y, sameTotal);

	        // リリース対応
	        sameTotal = 0;
		}
		//----------
	
		// 縦列揃ってるか確認
		int x2 = 0;
		// Column scan works the same way, with y just past the run. Unlike the row scan, it
		// releases plain cells at once, and a cell already flagged by a row run can become a cross
		// special here.
		for (x2 = 0; x2 < this.blockTotalX; ++x2)
		{
	        for (y = 0; y < this.blockTotalY; ++y)
	        {
				// 初回ループ
				if (sameTotal == 0)
				{
					sameColor = blocks[y, x2].blockColor;
				}

				// 縦の列の色が同じかチェック
				if (blocks[y, x2].blockColor == sameColor && blocks[y, x2].status == Block.Status.Wait && blockAttributeList[blocks[y, x2].type].sameCheckFlag && !blocks[y, x2].sameCheckFlagStop)
				{
					sameTotal++;
					continue;
				}
				
				BlockReleaseStartY(x2, y, sameTotal);

				sameTotal = (blockAttributeList[blocks[y, x2].type].sameCheckFlag && !blocks[y, x2].sameCheckFlagStop) ? 1 : 0;
				sameColor = blocks[y, x2].blockColor;
	        }

			// 番外対応
			BlockReleaseStartY(x2, y, sameTotal);

	        // リリース対応
	        sameTotal = 0;
		}

		// ブロック各段階
		for (y = 0; y < this.blockTotalY; ++y)
		{
	        for (x = 0; x < this.blockTotalX; ++x)
	        {
				// 専用ブロック生成作成
				if (blocks[y, x].specialCreateSameXType != -1)
				{
					// A cell marked as a special from a row run changes type, and its release flag
					// is cleared so it stays on the board.
					blocks[y, x].TypeChangeTweenStart(blocks[y, x].specialCreateSameXType);
					blocks[y, x].xReleaseFlag = false;
				}
		
				// 縦横ブロック発射
				if (blocks[y, x].xReleaseFlag)
				{
					blocks[y, x].ReleaseTweenStart();
				}
				// Both row-scan marks are cleared so they do not carry into the next judge.
				blocks[y, x].xReleaseFlag = false;
				blocks[y, x].specialCreateSameXType = -1;
			}
		}

		// ブロック各段階
		for (y = 0; y < blockTotalY; y++)
		{
			for (x = 0; x < blockTotalX; x++)
			{
				// クリアブロック
				if (blockAttributeList[blocks[y, x].type].clearBlockFlag)
				{
					// Clear blocks start their tween on every judge; what happens next is up to
					// Block.
					blocks[y, x].ClearBlockTweenStart();
				}
			}
		}

		// ジャッジは終了
		judgeFlag = false;
	}
	/// <summary>
	/// Marks each cell of a row run for release, walking from the cell nearest the break leftward.
	/// The first attribute in table order whose specialCreateSameX is at most the run length is
	/// assigned to one cell: the last swapped or caught cell if it is in the run, otherwise the
	/// leftmost cell. This needs a previous swap to exist, allows at most one special per run, and
	/// skips cells already hit by a bomb.
	/// </summary>
	void BlockReleaseStartX(int x, int y, int same)
	{
		bool specialCreateFlag = false;

		if (same >= blockReleaseCount)
		{
			for (int n=0; n<same; n++)
			{
				bool createFlag = false;

				// 専用ブロック生成
				for (int n2=0; n2<blockAttributeList.Count; n2++)
				{
					// Attributes are tried in list order, so a lower Type value wins when several
					// qualify.
					if (blockAttributeList[n2].specialCreateSameX <= same && !specialCreateFlag && this.swapBlockPrev != null && this.catchBlockPrev != null && !blocks[y, x - n - 1].bombReleaseFlag)
					{
						if((blocks[y, x - n - 1].indexX == this.swapBlockPrev.indexX && blocks[y, x - n - 1].indexY == this.swapBlockPrev.indexY) || (blocks[y, x - n - 1].indexX == this.catchBlockPrev.indexX && blocks[y, x - n - 1].indexY == this.catchBlockPrev.indexY) || (n == same - 1))
						{
							blocks[y, x - n - 1].specialCreateSameXType = n2;
							blocks[y, x - n - 1].xReleaseFlag = true;
							specialCreateFlag = true;
							createFlag = true;
							break;
						}
					}
				}
					
				// 通常の発射
				if (!createFlag)
				{
					// Plain run cells are only marked here; the loop after both scans in Judge
					// releases them.
					blocks[y, x - n - 1].xReleaseFlag = true;
				}
			}
		}
	}
	/// <summary>
	/// Column version. A cell already flagged by a row run becomes the first cross-creating
	/// attribute right away, which is the bomb. Otherwise the specialCreateSameY rule picks one
	/// cell as in the row version. The remaining cells are released at once.
	/// </summary>
	void BlockReleaseStartY(int x, int y, int same)
	{
		bool specialCreateFlag = false;

		if (same >= blockReleaseCount)
		{
			for (int n=0; n<same; n++)
			{
				bool createFlag = false;

				// 専用ブロック生成
				for (int n2=0; n2<blockAttributeList.Count; n2++)
				{
					// Because this branch is tried for each attribute in order, an earlier
					// attribute that meets the length rule at the swapped cell can win before the
					// bomb's cross rule is reached.
					if (blockAttributeList[n2].specialCreateCross && blocks[y - n - 1, x].xReleaseFlag && !blocks[y - n - 1, x].bombReleaseFlag)
					{
						blocks[y - n - 1, x].TypeChangeTweenStart(n2);
						blocks[y - n - 1, x].xReleaseFlag = false;
						specialCreateFlag = true;
						createFlag = true;
						break;
					}
					else if (blockAttributeList[n2].specialCreateSameY <= same && !specialCreateFlag && !blocks[y - n - 1, x].bombReleaseFlag && this.swapBlockPrev != null && this.catchBlockPrev != null)
					{
						if((blocks[y - n - 1, x].indexX == this.swapBlockPrev.indexX && blocks[y - n - 1, x].indexY == this.swapBlockPrev.indexY) || (blocks[y - n - 1, x].indexX == this.catchBlockPrev.indexX && blocks[y - n - 1, x].indexY == this.catchBlockPrev.indexY) || (n == same - 1))
						{
							blocks[y - n - 1, x].TypeChangeTweenStart(n2);
							specialCreateFlag = true;
							createFlag = true;
							break;
						}
					}
				}
					
				// 通常の発射
				if (!createFlag)
				{
					blocks[y - n - 1, x].ReleaseTweenStart();
					blocks[y - n - 1, x].specialCreateSameXType = -1;
				}
			}
		}
	}
	#endregion

	//--------------------------------------------------
	#region ブロック消去
	public bool releaseFlag { get; set; } // 消去中かどうか
	/// <summary>
	/// releaseFinish is compared with releaseTotal to tell when a wave is done; this class only
	/// resets them and forces them equal after a timeout.
	/// </summary>
	public int releaseFinish { get; set; } // リリース完了数
	public int releaseTotal { get; set; } // リリース数
	public int releaseScore { get; set; } // リリースポイント
	public List<int> colorReleaseCounts
	{
		get{ return this.colorReleaseCountsValue; }
	}

	/// <summary>
	/// Appends one zero counter per colour, so colorReleaseCounts is indexed by block colour.
	/// </summary>
	void InitBlockRelease()
	{
		releaseFlag = false;
		releaseFinish = 0;
		releaseTotal = 0;
		releaseScore = 0;
		for (int n=0; n<this.spriteNames.Count; n++)
		{
			colorReleaseCounts.Add(0);
		}
	}

	/// <summary>
	/// A wave finishes once no swap is running and every release has reported done. Each finished
	/// wave adds to comboCount, which UpdateCombo uses to run once per chain.
	/// </summary>
	void UpdateBlockRelease()
	{
		if (swapTotal == 0 && releaseTotal > 0)
		{
			if (releaseFinish >= releaseTotal)
			{
				releaseWaitTime = 0f;
				this.comboCount++;
				ReleaseFinish();
			}
			else
			{
				// エラーチェック
				releaseWaitTime += Time.deltaTime;
				// Watchdog: after 3 seconds the missing releases are treated as done.
				if (releaseWaitTime > 3f)
				{
					Debug.LogError("releaseWaitTime > 3");
					Debug.LogError("releaseFinish = " + releaseFinish);
					Debug.LogError("releaseTotal = " + releaseTotal);
					releaseFinish = releaseTotal;
				}
			}
		}
	}

	/// <summary>
	/// Runs after a wave: it damages side-release neighbours, plays particles and updates goal
	/// counters, refills every released or empty cell, runs the release callbacks and sound, resets
	/// the wave counters, asks for a judge, and finally fires any chain blocks it put off.
	/// </summary>
	void ReleaseFinish()
	{
		// 爆風の生き残ったブロックの耐久値を減らす
		int nx = 0;
		int ny = 0;
		List<Block> specialTypeChange = null;
		for (nx=0; nx<this.blockTotalX; nx++)
		{
	        for (ny=0; ny<this.blockTotalY; ny++)
			{
				// Because of the || checks, a side-release cell loses at most one life per wave
				// however many of its neighbours were cleared.
				if (blockAttributeList[blocks[ny, nx].type].sideReleaseFlag && !blocks[ny, nx].sideReleaseFlagStop)
				{
					// 参照先が発射をする前のブロック1つ手前から参照  「blocks[ny - 1, nx].releaseFlag」とすると　発射したすべてのブロックの周りのブロックが反応してしまう（同時に爆発すると重なった分のライフが減ってしまうバグ）
					if ((ny > 0 && CheckSideRelease(blocks[ny - 1, nx], blocks[ny, nx])) ||
						(ny < this.blockTotalY - 1 && CheckSideRelease(blocks[ny + 1, nx], blocks[ny, nx])) ||
						(nx > 0 && CheckSideRelease(blocks[ny, nx - 1], blocks[ny, nx])) ||
						(nx < this.blockTotalX - 1 && CheckSideRelease(blocks[ny, nx + 1], blocks[ny, nx])))
					{
						// Chain blocks do not lose life; they are collected and released after the
						// refill.
						if (this.blockAttributeList[blocks[ny, nx].type].specialBlockToHinderList.Count > 0)
						{
							if (specialTypeChange == null)
							{
								specialTypeChange = new List<Block>();
							}
							specialTypeChange.Add(blocks[ny, nx]);
						}
						else
						{
							this.blocks[ny, nx].AddLife(-1);
							if (blocks[ny, nx].lifePoint > 0)
							{
								// A block that survives only shows a hit effect.
								this.damageEffect.Create(blocks[ny, nx]);
							}
							else
							{
								if (blockAttributeList[blocks[ny, nx].type].eatFlag)
								{
									this.eatBlockBreakFlag = true;
									MainManager.instance.PlaySound(MainManager.SoundType.MouseBorn);
								}
								// A clover that reports a colour break skips the rest of the
								// handling for this cell.
								if (this.blocks[ny, nx].CloverColorBreak())
								{
									continue;
								}
								if (this.blockAttributeList[blocks[ny, nx].type].sideSpecialReleaseFlag)
								{
									blocks[ny, nx].ReleaseTweenStart();
								}
								else
								{
									// Marking the cell here means the particle and refill loops
									// below treat it like any cleared block.
									blocks[ny, nx].releaseFlag = true;
									
									ReleaseEffect.Create(this.blocks[ny, nx]);
								}
							}
						}
					}
				}
			}
		}
		
		// 消去判定
		nx = 0;
		ny = 0;
		// パーティクル再生
	for (nx = 0; nx < blockTotalX; ++nx)
	{
	    for (ny = 0; ny < blockTotalY; ++ny)
	    {
			// The special and big particles play only when particleFlag was already true on entry.
			// It is set afterwards so later waves play them.
			if (blocks[ny, nx].releaseFlag)
			{
				if (blocks[ny, nx].particleFlag)
				{
					// 専用パーティクル
					if (blockAttributeList[blocks[ny, nx].type].explosionMaterial != null && blockAttributeList[blocks[ny, nx].type].explosionParticlePlay)
					{
						blocks[ny, nx].plateExplosion.GetComponent<Renderer>().material = blockAttributeList[blocks[ny, nx].type].explosionMaterial;
						blocks[ny, nx].plateExplosion.Play();
					}
					
					// ボーナスパーティクル
					if (blockAttributeList[blocks[ny, nx].type].bigParticleMaterialList.Count > 0)
					{
						blocks[ny, nx].bigParticle.GetComponent<Renderer>().material = blockAttributeList[blocks[ny, nx].type].bigParticleMaterialList[blocks[ny, nx].blockColor];
						blocks[ny, nx].bigParticle.Play();
					}
				}

				blocks[ny, nx].particleFlag = true;

				// Goal counters change here, while the released block still has its old type. The
				// refill below then changes or replaces it.
				if (blockAttributeList[blocks[ny, nx].type].enemyFlag)
				{
					enemyTotal--;
					EnemyExplosion.Create(blocks[ny, nx]);
				}

				if (blocks[ny, nx].type == (int)Type.Sprout)
				{
					this.flowerCurrent++;
				}

				if (blocks[ny, nx].type == (int)Type.Flower)
				{
					this.flowerCurrent--;
				}

				if (blocks[ny, nx].type == (int)Type.Ribbon1)
				{
					this.ribbonTotal--;
				}

				if (blocks[ny, nx].type == (int)Type.Lock)
				{
					MainManager.instance.PlaySound(MainManager.SoundType.LockCrush, true);
				}
				else if (blocks[ny, nx].type == (int)Type.Hinder || blocks[ny, nx].type == (int)Type.Hinder2)
				{
					MainManager.instance.PlaySound(MainManager.SoundType.HinderCrush, true);
				}

				if (blockAttributeList[blocks[ny, nx].type].eatFlag)
				{
					this.eatBlockBreakFlag = true;
					MainManager.instance.PlaySound(MainManager.SoundType.MouseBorn);
				}

				// 再生後にフラグが立ってたらoffする
				blocks[ny, nx].specialTypeChange = false;
			}
	    }
	}
		
		for (nx = 0; nx < blockTotalX; ++nx)
		{
		    for (ny = 0; ny < blockTotalY; ++ny)
		    {
				// Empty cells are marked so the refill pass fills them too. Bomb marks last for
				// one wave.
				if (blockAttributeList[blocks[ny, nx].type].emptyFlag)
				{
					blocks[ny, nx].releaseFlag = true;
				}
				
				blocks[ny, nx].bombReleaseFlag = false;
				blocks[ny, nx].nineBombFlag = false;
		    }
		}
		
		for (nx = 0; nx < this.blockTotalX; ++nx)
		{
		    // Each column is filled from the bottom. The while loop repeats because
		    // BlockReleaseAndCreate can pull a block that is also marked for release into this
		    // slot (BlockSwap moves the flag with it), and that block must then be replaced in
		    // turn.
		    for (ny= this.blockTotalY - 1; ny >= 0; --ny)
		    {
				// Block発射＆生成
				if (blocks[ny, nx].releaseFlag)
				{
					BlockReleaseAndCreate(nx, ny);

					while (blocks[ny, nx].releaseFlag)
					{
						BlockReleaseAndCreate(nx, ny);
					}
				}
			}
		}
		
		for (int n=0; n<this.blockReleaseFuncs.Count; n++)
		{
			this.blockReleaseFuncs[n]();
		}

		if (!SaveData.instance.data.muteFlag)
		{
			// The clash sound rises with the chain: 0.7 + 0.1 × comboCount, capped at 1.3. For
			// example, comboCount 1 gives 0.8, and 6 or more gives 1.3.
			float pitch = 1f;
			pitch = 0.7f + 0.1f * this.comboCount;
			if (pitch > 1.3f)
			{
				pitch = 1.3f;
			}
			MainManager.instance.PlayDelaydSound(MainManager.SoundType.BlockClash, pitch, 0.1f);
		}

		releaseFinish = 0;
		releaseTotal = 0;
		releaseScore = 0;
		releaseFlag = false;
		// Setting judgeFlag makes the next UpdateJudge check the refilled board once everything
		// has landed.
		judgeFlag = true;

		if (specialTypeChange != null)
		{
			for (int n=0; n<specialTypeChange.Count; n++)
			{
				// Chain blocks hit in this wave start releasing now, after the board has been
				// refilled.
				specialTypeChange[n].ReleaseTweenStart();
			}
		}
	}
	/// <summary>
	/// Decides whether a cleared neighbour damages this block. A coloured seed only accepts its own
	/// colour. The neighbour must be released and must not itself be a side-release type unless
	/// that is switched off, not a pending type change and not a Lock, so breaking obstacles do not
	/// damage each other. A clover must also accept the neighbour's colour.
	/// </summary>
	bool CheckSideRelease(Block sideBlock, Block myBlock)
	{
		if (myBlock.colorFlower > 0 && myBlock.colorFlower - 1 != sideBlock.blockColor)
		{
			return false;
		}
		bool connectFlag = sideBlock.releaseFlag && (!blockAttributeList[sideBlock.type].sideReleaseFlag || sideBlock.sideReleaseFlagStop) && !sideBlock.specialTypeChange && !(sideBlock.type == (int)Type.Lock);
		if (connectFlag && myBlock.clover != null && !myBlock.CloverColorCheck(sideBlock.blockColor, false, false))
		{
			return false;
		}
		return connectFlag;
	}

	/// <summary>
	/// Empties one slot: runs the type's release callbacks, then either turns the block into
	/// another type in place or pulls the column above down by one step and spawns a new block at
	/// the top.
	/// </summary>
	public void BlockReleaseAndCreate(int idxX, int idxY)
	{
		for (int n=0; n<blockAttributeList[blocks[idxY, idxX].type].releaseFinishMethodList.Count; n++)
        {
			// Callbacks such as the AddTime bonus run before the type is checked, so they fire
			// even when the block only changes type.
			blockAttributeList[blocks[idxY, idxX].type].releaseFinishMethodList[n].Send();
		}
		
		// 何かしらの変化してそのまま止まるブロックならここから下のことに反応しない
		if (blocks[idxY, idxX].changeType != 0)
		{
			blocks[idxY, idxX].releaseFlag = false;
			blocks[idxY, idxX].sprite.transform.localEulerAngles = Vector3.zero;
			blocks[idxY, idxX].sprite.transform.localScale = blockAttributeList[blocks[idxY, idxX].type].spriteScale;
			blocks[idxY, idxX].SetType(blocks[idxY, idxX].changeType);
			blocks[idxY, idxX].changeType = 0;
			return;
		}
		
		// リストからランダムに選ばれた変化タイプになるだけで,下にスワップにならない（止まる）ブロックならここから下のことに反応しない
		if (blockAttributeList[blocks[idxY, idxX].type].releaseChangeType.Count > 0)
		{
			// When several change types are listed, one is picked at random; the block stays in
			// place and nothing falls.
			int randomListNo = UnityEngine.Random.Range(0, blockAttributeList[blocks[idxY, idxX].type].releaseChangeType.Count);
			blocks[idxY, idxX].releaseFlag = false;
			blocks[idxY, idxX].sprite.transform.localEulerAngles = Vector3.zero;
			blocks[idxY, idxX].sprite.transform.localScale = blockAttributeList[blocks[idxY, idxX].type].spriteScale;
			blocks[idxY, idxX].SetType(blockAttributeList[blocks[idxY, idxX].type].releaseChangeType[randomListNo]);
			return;
		}

		// 何色消えたか
		if (blockAttributeList[blocks[idxY, idxX].type].sameCheckFlag && !blocks[idxY, idxX].sameCheckFlagStop)
		{
			// Counts cleared colours for other code, only for colour-checked blocks.
			colorReleaseCounts[blocks[idxY, idxX].blockColor]++;
		}

		// 上から降りてくるブロック
		Block changeBlock = blocks[idxY, idxX];
		int n2 = idxY - 1;
		for (; n2>=0; n2--)
		{
			// 降りない
            if (blockAttributeList[blocks[n2, idxX].type].throughFlag)
            {
                // Cells blocks fall through, such as holes and hidden cells, are skipped, so
                // blocks drop across them.
                continue;
            }
            // A fixed, frozen or swapping cell above stops the column. The slot becomes Empty,
            // with its sprite placed at that cell's offset, and is filled later.
            if (!blockAttributeList[blocks[n2, idxX].type].fallFlag || !blocks[n2, idxX].fallFlagCustom || blocks[n2, idxX].status == Block.Status.Swap)
			{
				changeBlock.SetType((int)Type.Empty);
                changeBlock.releaseFlag = false;
                changeBlock.sprite.transform.localEulerAngles = Vector3.zero;
				changeBlock.sprite.transform.localPosition = blocks[n2, idxX].blockPos;
                changeBlock.sprite.transform.localScale = blockAttributeList[changeBlock.type].spriteScale;
				return;
			}
			BlockSwap(changeBlock, blocks[n2, idxX]);
			
			// 落下中は何かの理由でスワップ停止にしない
			if (changeBlock.status == Block.Status.Wait)
			{
				fallTotal++;
			}
			changeBlock.status = Block.Status.Fall;
			// The sprite is offset upward by the distance moved, so it falls from where it was.
			// For example, from row 2 to row 5 with an offset of 10, 30 is added.
			changeBlock.blockPosY += this.blockOffsetY * (changeBlock.indexY - n2);
			
			changeBlock.sprite.transform.localEulerAngles = Vector3.zero;
			changeBlock.sprite.transform.localScale = blockAttributeList[changeBlock.type].spriteScale;
			changeBlock.sprite.transform.localPosition = changeBlock.blockPos;
			
			// The hide overlay follows the sprite, 2 units closer to the camera.
			vecTemp = changeBlock.hideSprite.transform.localPosition;
			vecTemp = changeBlock.blockPos;
			vecTemp.z -= 2;
			changeBlock.hideSprite.transform.localPosition = vecTemp;

			// Moves up the column: the slot just emptied is the one to fill next.
			changeBlock = blocks[n2, idxX];
		}

		// 落下中は何かの理由でスワップ停止にしない
		if (changeBlock.status == Block.Status.Wait)
		{
			fallTotal++;
		}
			
		// A scripted column takes the next colour from its queue slot, and every later entry in
		// that column moves up one slot. For example, with 9 columns, column 2 uses slot 2, then
		// slot 11 moves into 2, slot 20 into 11, and so on.
		if (this.tutorialIndex != -1 && this.tutorialNextColor.Length > idxX && this.tutorialNextColor[idxX] != 9) // 次に降ってくるブロックのデータがある列なら
		{
			changeBlock.ChangeBlockColor(this.tutorialNextColor[idxX]);
			this.tutorialNextColor[idxX] = 9;

			int myAry = idxX;
			int nextAry = 0;
			
			// この列の個数分ループさせるよその列なら保存した次のチュートリアルブロックを戻して9を代入
			for (int n3=1, nMax=tutorialNextColor.Length / blockTotalX; n3<nMax; n3++)
			{
				nextAry = idxX + n3 * blockTotalX;

				if (this.tutorialNextColor.Length > nextAry && this.tutorialNextColor[nextAry] != 9) // 次に降ってくるブロックのデータがある列なら
				{
					this.tutorialNextColor[myAry] = this.tutorialNextColor[nextAry];
					this.tutorialNextColor[nextAry] = 9;
				}
				myAry = nextAry;
			}

		}
		else
		{
			// Otherwise the colour is random from 0 to blockColorTotal - 1.
			changeBlock.ChangeBlockColor(Mathf.FloorToInt(UnityEngine.Random.Range(0, blockColorTotal)));
		}
		changeBlock.TypeRandom();
		
		changeBlock.status = Block.Status.Fall;
		changeBlock.releaseFlag = false;
		// New blocks start one row plus blockCreateHeight above their slot.
		changeBlock.blockPosY += this.blockOffsetY + this.blockCreateHeight;
		changeBlock.sprite.transform.localEulerAngles = Vector3.zero;
		changeBlock.sprite.transform.localPosition = changeBlock.blockPos;
		changeBlock.sprite.transform.localScale = blockAttributeList[changeBlock.type].spriteScale;
		
		vecTemp = changeBlock.hideSprite.transform.localPosition;
		vecTemp = changeBlock.blockPos;
		vecTemp.z -= 2;
		changeBlock.hideSprite.transform.localPosition = vecTemp;

		// クリアブロック生成
		if (clearBlockExist < clearBlockExistMax)
		{
			// While the board has fewer clear blocks than allowed, a colour that still has clear
			// blocks left is picked at random, and the new block becomes a clear block of that
			// colour.
			List<int> clearList = new List<int>();
			if (clearBlockATotal > clearBlockAExist)
			{
				clearList.Add(0);
			}
			if (clearBlockBTotal > clearBlockBExist)
			{
				clearList.Add(1);
			}
			if (clearBlockCTotal > clearBlockCExist)
			{
				clearList.Add(2);
			}
			if (clearList.Count > 0)
			{
				int index = clearList[UnityEngine.Random.Range(0, clearList.Count)];
				changeBlock.ChangeBlockColor(index);
				changeBlock.SetType((int)Type.Clear);
				switch (index)
				{
					case 0:
						clearBlockAExist++;
						break;
					case 1:
						clearBlockBExist++;
						break;
					case 2:
						clearBlockCExist++;
						break;
				}
			}
			clearBlockExist++;
		}

		// Queued keys replace newly spawned blocks one at a time.
		if (keyCreateNum > 0)
		{
			keyCreateNum--;
			changeBlock.SetType((int)Type.LockDoorKey);
		}
	}

	/// <summary>
	/// Adds to the wave score by block kind: 600 for rainbow, 300 for any laser, 150 for a bomb.
	/// Otherwise the score depends on the run length needed by the special the block is becoming: 4
	/// gives 60, 5 gives 120, 6 gives 200, and anything else 20.
	/// </summary>
	public void AddReleaseScore(Block block)
	{
		if (blockAttributeList[block.type].sameColorReleaseFlag)
		{
			this.releaseScore += 600;
		}
		else if (blockAttributeList[block.type].lineXReleaseFlag || blockAttributeList[block.type].lineYReleaseFlag)
		{
			this.releaseScore += 300;
		}
		else if (blockAttributeList[block.type].nineReleaseFlag)
		{
			this.releaseScore += 150;
		}
		else
		{
			int tempInt = 0;
			if (block.specialCreateSameXType != -1)
			{
				// The row length is used when it is positive and not 100, otherwise the column
				// length under the same rule.
				if (blockAttributeList[block.specialCreateSameXType].specialCreateSameX > 0 && blockAttributeList[block.specialCreateSameXType].specialCreateSameX != 100)
				{
					tempInt = blockAttributeList[block.specialCreateSameXType].specialCreateSameX;
				}
				else if (blockAttributeList[block.specialCreateSameXType].specialCreateSameY > 0 && blockAttributeList[block.specialCreateSameXType].specialCreateSameY != 100)
				{
					tempInt = blockAttributeList[block.specialCreateSameXType].specialCreateSameY;
				}
			}
			switch (tempInt)
			{
				case 4:
					this.releaseScore += 60;
					break;
				case 5:
					this.releaseScore += 120;
					break;
				case 6:
					this.releaseScore += 200;
					break;
				default:
					this.releaseScore += 20;
					break;
			}
		}
	}
	#endregion

	//--------------------------------------------------
	#region コンボ
	public int comboCount { get; set; }

	void InitCombo()
	{
		comboCount = 0;
	}

	/// <summary>
	/// Runs once per chain, when at least one wave has finished and nothing is falling, releasing
	/// or swapping. It moves enemies, recolours colour changers, ticks bombs and reborn counters
	/// after a player swap, spreads eat blocks, rotates lines, feeds black holes and sends the
	/// callbacks.
	/// </summary>
	void UpdateCombo()
	{
		if (comboCount > 0 && fallTotal == 0 && releaseTotal == 0 && swapTotal == 0)
		{
			comboCount = 0;
			
			for (int x=0; x<blockTotalX; x++)
			{
				for (int y=0; y<blockTotalY; y++)
				{
					if (blockAttributeList[blocks[y, x].type].autoMoveFlag && blocks[y, x].status == Block.Status.Wait)
					{
						// Up to ten random directions are tried. A target off the board, busy,
						// unswappable, frozen, or a bomb about to go off is skipped.
						for (int n=0; n<10; n++)
						{
							Block selfBlock = blocks[y, x];
							Block swapBlock = null;
							switch (UnityEngine.Random.Range(0, 4))
							{
								case 0:
									if (y > 0)
									{
										swapBlock = blocks[y - 1, x];
									}
									break;
								case 1:
									if (y < blockTotalY - 1)
									{
										swapBlock = blocks[y + 1, x];
									}
									break;
								case 2:
									if (x > 0)
									{
										swapBlock = blocks[y, x - 1];
									}
									break;
								case 3:
									if (x < blockTotalX - 1)
									{
										swapBlock = blocks[y, x + 1];
									}
									break;
							}
							if (swapBlock == null)
							{
								continue;
							}
							if (swapBlock.status != Block.Status.Wait || !blockAttributeList[swapBlock.type].swapPossible || !swapBlock.swapPossibleCustom || swapBlock.timeBombCount == 1)
							{
								continue;
							}
							// スワップ実行
							BlockSwap(selfBlock, swapBlock);
							selfBlock.SwapStart(swapBlock, true);
							swapBlock.SwapStart(selfBlock, true);
						
							break;
						}
					}
					if (blockAttributeList[blocks[y, x].type].autoColorChangeFlag && blocks[y, x].status == Block.Status.Wait)
					{
						// The new colour is limited to the type's sprites and the colours in play.
						// judgeFlag is set so the new colour is checked for runs.
						blocks[y, x].ChangeBlockColor(UnityEngine.Random.Range(0, Mathf.Min(blockAttributeList[blocks[y, x].type].spriteNames.Count, blockColorTotal)));
						blocks[y, x].UpdateParticle();
						blocks[y, x].bonusParticle.GetComponent<Renderer>().material = blockAttributeList[blocks[y, x].type].bonusParticleMaterialList[blocks[y, x].blockColor];
						blocks[y, x].particle.Play();
						this.judgeFlag = true;
					}					
					if (blockAttributeList[blocks[y, x].type].autoLongSwapFlag && blocks[y, x].status == Block.Status.Wait)
					{
						for (int n=0; n<10; n++)
						{
							Block selfBlock = blocks[y, x];
							// The target can be any cell on the board, with the same checks as the
							// neighbour moves.
							Block swapBlock = blocks[UnityEngine.Random.Range(0, blockTotalY), UnityEngine.Random.Range(0, blockTotalX)];
							if (swapBlock.status != Block.Status.Wait || !blockAttributeList[swapBlock.type].swapPossible || !swapBlock.swapPossibleCustom || swapBlock.timeBombCount == 1)
							{
								continue;
							}
							selfBlock.particle.GetComponent<Renderer>().material = blockAttributeList[selfBlock.type].particleMaterialList[selfBlock.blockColor];
							selfBlock.particle.Play();
							// スワップ実行
							BlockSwap(selfBlock, swapBlock);
							selfBlock.SwapStart(swapBlock, true);
							swapBlock.SwapStart(selfBlock, true);

							break;
						}
					}
				}
			}

			bool restTouchTimeBombFlag = false;
			List<Block> eatBlockList = new List<Block>();

			//----------

			if (this.userSwapFlag && !this.changeFlag)
			{
				for (int x=0; x<blockTotalX; x++)
				{
					for (int y=0; y<blockTotalY; y++)
					{
						// Bombs tick only after a player swap, and not while timeBlockBreakFlag is
						// still set from a bomb that went off recently.
						if (this.timeBlockBreakFlag <= 0 && !this.blocks[y, x].releasePossibleStop && this.blocks[y, x].timeBombCount > 0)
						{
							// For example, a three-count bomb goes off at the third player-swap
							// chain that ticks it.
							this.blocks[y, x].timeBombCount--;
							if (this.blocks[y, x].timeBombCount <= 0)
							{
								// リストタイムボム
								if (this.blockAttributeList[blocks[y, x].type].restTouchTimeBombFlag)
								{
									for (int n=0; n<this.restTouchTimeBombCallMethodList.Count; n++)
									{
										this.restTouchTimeBombCallMethodList[n].Send("1");
									}
									this.timeBombBlockEffect.Create(this.blocks[y, x], this.blocks[y, x]);
									this.timeBombBlockEffect.CreateRestTouch(this.blocks[y, x]);
									this.blocks[y, x].ReleaseTweenStart();
									this.blocks[y, x].hideSprite.gameObject.SetActive(false);
									restTouchTimeBombFlag = true;
								}

								// リスト特殊エネミー
								if (this.blockAttributeList[blocks[y, x].type].restTouchEnemyFlag)
								{
									for (int n=0; n<this.restTouchTimeBombCallMethodList.Count; n++)
									{
										this.restTouchTimeBombCallMethodList[n].Send("1");
									}
									// The rest-touch enemy resets to its attribute count and
									// updates its number sprite instead of being released.
									this.blocks[y, x].timeBombCount = this.blockAttributeList[blocks[y, x].type].timeBombCount;
									this.blocks[y, x].hideSprite.spriteName = this.GetTimeBombSprite(this.blocks[y, x].timeBombCount);
								}
								MainManager.instance.PlaySound(MainManager.SoundType.TimeBomb, true);
							}
							else
							{
								this.blocks[y, x].hideSprite.spriteName = this.GetTimeBombSprite(this.blocks[y, x].timeBombCount);
							}
						}

						if (this.blockAttributeList[this.blocks[y, x].type].eatFlag)
						{
							eatBlockList.Add(this.blocks[y, x]);
						}

						// Every cell's reborn counter goes up by one on each player-swap chain.
						this.blocks[y, x].RebornCount++;
					}
				}
			}

			if (restTouchTimeBombFlag)
			{
				// Stops bombs and eat spreading for the next two chain ends.
				this.timeBlockBreakFlag = 2;
			}

			bool restBreakUserSwapFlagOff = false;

			// イートブロック
			restBreakUserSwapFlagOff |= this.EatBlockCheck(eatBlockList, false);

			if (restBreakUserSwapFlagOff)
			{
				this.userSwapFlag = false;
			}

			// Lowers timeBlockBreakFlag, and keeps or clears the eat block flag to match.
			this.CheckEatBlockBreakFlag();

			// Both return early unless a player swap set their flags and changeFlag is off.
			LineMove();
			BlackHoleMove();

			for (int n=0; n<this.comboFinishCallMethodList.Count; n++)
			{
				this.comboFinishCallMethodList[n].Send();
			}
			for (int n=0; n<this.judgeTimingCallMethodList.Count; n++)
			{
				this.judgeTimingCallMethodList[n].Send();
			}
		}
	}
	/// <summary>
	/// Spreads one eat block after a player swap when no eat block was destroyed. Eat blocks are
	/// taken in random order, and each tries up to ten random neighbours. The first idle, swappable
	/// neighbour that is not an enemy, clear block or inedible becomes an EatBlock, and the method
	/// returns. It returns true whenever spreading was tried, which makes the caller clear
	/// userSwapFlag.
	/// </summary>
	bool EatBlockCheck(List<Block> eatBlockList, bool eatCreateFrag)
	{
		bool restBreakUserSwapFlagOff = false;

		if (!this.eatBlockBreakFlag && !eatCreateFrag && this.userSwapFlag)
		{
			restBreakUserSwapFlagOff = true;
			for (int n=0, nMax=eatBlockList.Count; n<nMax; n++)
			{
				Block selfBlock = eatBlockList[UnityEngine.Random.Range(0, eatBlockList.Count)];
				if (selfBlock != null && !selfBlock.releasePossibleStop)
				{
					int x = selfBlock.indexX;
					int y = selfBlock.indexY;
					for (int n2=0; n2<10; n2++)
					{
						Block swapBlock = null;
						switch (UnityEngine.Random.Range(0, 4))
						{
						case 0:
							if (y > 0)
							{
								swapBlock = blocks[y - 1, x];
							}
							break;
						case 1:
							if (y < blockTotalY - 1)
							{
								swapBlock = blocks[y + 1, x];
							}
							break;
						case 2:
							if (x > 0)
							{
								swapBlock = blocks[y, x - 1];
							}
							break;
						case 3:
							if (x < blockTotalX - 1)
							{
								swapBlock = blocks[y, x + 1];
							}
							break;
						}
						if (swapBlock == null)
						{
							continue;
						}
						if (swapBlock.status != Block.Status.Wait || !blockAttributeList[swapBlock.type].swapPossible || !swapBlock.swapPossibleCustom || blockAttributeList[swapBlock.type].enemyFlag || blockAttributeList[swapBlock.type].clearBlockFlag || blockAttributeList[swapBlock.type].inedibleFlag)
						{
							continue;
						}
						
						swapBlock.SetType((int)Type.EatBlock);
						ReleaseEffect.Create(swapBlock);
						MainManager.instance.PlaySound(MainManager.SoundType.MouseCrush);

						// With eatCreateFrag set, spreading would go on to the next eat block
						// instead of returning after one.
						if (eatCreateFrag)
						{
							break;
						}
						else
						{
							return restBreakUserSwapFlagOff;
						}
					}
				}
				eatBlockList.Remove(selfBlock);
			}
		}
		
		return restBreakUserSwapFlagOff;
	}
	/// <summary>
	/// Lowers timeBlockBreakFlag once per chain end. At zero eat spreading is allowed again, and
	/// while it is above zero eatBlockBreakFlag is held true.
	/// </summary>
	void CheckEatBlockBreakFlag()
	{
		if (this.timeBlockBreakFlag > 0)
		{
			this.timeBlockBreakFlag--;
		}
		if (this.timeBlockBreakFlag <= 0)
		{
			this.eatBlockBreakFlag = false;
		}
		else if (!this.eatBlockBreakFlag)
		{
			this.eatBlockBreakFlag = true;
		}
	}
	#endregion

	//--------------------------------------------------
	#region リセット
	public int resetBlockCount { get; set; }
	#endregion
	
	#region ヒント
	/// <summary>
	/// Clears the hint: restores both hinted blocks' scale, hides the mark, resets the timer and
	/// asks for a new scan. UpdateHint calls it every frame while anything moves.
	/// </summary>
	public void InitHint()
	{
		cantSameCheckFlag = true;
		if (this.hintBlockA != null)
		{
			this.hintBlockA.sprite.transform.localScale = blockAttributeList[this.hintBlockA.type].spriteScale;
			this.hintBlockB.sprite.transform.localScale = blockAttributeList[this.hintBlockB.type].spriteScale;
			this.hintBlockA = null;
			this.hintBlockB = null;
		}

		if (hintMark.gameObject.activeSelf)
		{
			hintMark.gameObject.SetActive(false);
		}
		hintTimer = 0f;
	}
	/// <summary>
	/// Scans only while the board is still and a scan has been requested. Every vertical pair and
	/// then every horizontal pair is passed to SwapSuccess, which changes data only, and one
	/// working pair is kept at random. If none works, Reset rebuilds the board.
	/// </summary>
	public void UpdateHint()
	{
		// ブロックの移動が終わっていて
		if (this.fallTotal == 0 && releaseTotal == 0 && swapTotal == 0)
		{
			// 確認に入る
			if (this.cantSameCheckFlag)
			{
				// This local is set when at least one working swap is found.
				bool stalemateFlag = false;
				this.cantSameCheckFlag = false;
				
				// Y列
				for (int y=1; y<blockTotalY; y++)
				{
					// X列
					for (int x=0; x<blockTotalX; x++)
					{
						if (SwapSuccess(blocks[y, x], blocks[y - 1, x]))
						{
							this.hintBlockAList.Add(blocks[y, x]);
							this.hintBlockBList.Add(blocks[y - 1, x]);
							stalemateFlag = true;
						}
					}
				}
				// Here x walks rows and y columns, so blocks[x, y] and blocks[x, y - 1] are
				// side-by-side neighbours.
				for (int x=0; x<blockTotalY; x++)
				{
					for (int y=1; y<blockTotalX; y++)
					{
						if (SwapSuccess(blocks[x, y], blocks[x, y - 1]))
						{
							this.hintBlockAList.Add(blocks[x, y]);
							this.hintBlockBList.Add(blocks[x, y - 1]);
							stalemateFlag = true;
						}
					}
				}

				if (stalemateFlag)
				{
					int random = UnityEngine.Random.Range(0, this.hintBlockAList.Count);
					this.hintBlockA = this.hintBlockAList[random];
					this.hintBlockB = this.hintBlockBList[random];
					this.hintBlockAList.Clear();
					this.hintBlockBList.Clear();
				}
				else
				{
					Reset();
				}
			}

			if (this.hintBlockA != null)
			{
				hintTimer += Time.deltaTime;
				// After hintTime still seconds the mark appears halfway between the pair and
				// pulses with catchCurve. A side-by-side pair turns it by 90 degrees.
				if (hintTimer >= this.hintTime)
				{
					if (!hintMark.gameObject.activeSelf)
					{
						hintMark.gameObject.SetActive(true);
						vecTemp = hintMark.transform.localPosition;
						vecTemp = (this.hintBlockA.transform.localPosition + this.hintBlockB.transform.localPosition) / 2f;
						vecTemp.z += -10f;
						hintMark.transform.localPosition = vecTemp;
						hintMark.transform.localEulerAngles = this.hintBlockA.indexX - this.hintBlockB.indexX == 0 ? Vector3.zero : Vector3.forward * BlockManager.bossGaugeSpanX;
					}

					float swing = Mathf.Sin(this.catchCurve);
					this.hintBlockA.sprite.transform.localScale = blockAttributeList[this.hintBlockA.type].spriteScale * (1f + swing * 0.25f);
					this.hintBlockB.sprite.transform.localScale = blockAttributeList[this.hintBlockB.type].spriteScale * (1f + swing * 0.25f);
					hintMark.color = new Color(1f, 1f, 1f, 0.5f + swing * 0.5f);
				}
			}	
		}
		else
		{
			// いらなくなればinit
			InitHint();
		}
	}
	#endregion

	//--------------------------------------------------
	#region ブロック
	/// <summary>
	/// リセットＯｎＬＹ－１
	/// </summary>
	public void Reset()
	{
		// Rebuilding is refused while the stalemate message is shown or after the result.
		if (this.stalemateFlag)
		{
			return;
		}
		if (this.stageModeManager != null && this.stageModeManager.resultFlag)
		{
			return;
		}

		int y = 0;
		for (y=0; y<blockTotalY; y++)
		{
			int x = 0;
			for (x=0; x<blockTotalX; x++)
			{
				// プレートブロックや特殊ブロックならばエフェクト生成しない
				if (blocks[y, x].type == (int)Type.Normal)
				{
					// Only Normal cells get the change effect, though the rebuild recolours every
					// coloured cell.
					TypeChangeEffect.Create(blocks[y, x]);
				}
			}
		}

		// With firstCreate false, CreateBlocks keeps every type, picks new colours without runs,
		// and seeds a move through SetReach.
		CreateBlocks();
		this.InitHint();
	}
	
	/// <summary>
	/// Same pair scan as UpdateHint, stopping at the first working swap.
	/// </summary>
	bool SameCheckAll()
	{
		for (int y=1; y<blockTotalY; y++)
		{
			for (int x=0; x<blockTotalX; x++)
			{
				if (SwapSuccess(blocks[y, x], blocks[y - 1, x]))
				{
					return true;
				}
			}
		}
		for (int x=0; x<blockTotalY; x++)
		{
			for (int y=1; y<blockTotalX; y++)
			{
				if (SwapSuccess(blocks[x, y], blocks[x, y - 1]))
				{
					return true;
				}
			}
		}

		return false;
	}
	/// <summary>
	/// リーチ判定
	/// </summary>
	bool SetReach()
	{
		// If the board already has a move, nothing changes. Otherwise the candidates from
		// CreateBlocks are tried in random order; the first one whose new colour does not itself
		// make a run is applied. If none works, SetReachAbsolute tries. If that fails too, the
		// stalemate message is shown and false is returned.
		Block swapBlock = null;
		int tempColor = -1;
		int listNo = -1;
		if (!SameCheckAll())
		{
			DebugBlockColor();
            for (int n=0, nMax=this.reachBlockList.Count; n<nMax; n++)
            {
				listNo = UnityEngine.Random.Range(0, reachBlockList.Count);
				swapBlock = reachBlockList[listNo];
				tempColor = reachColorList[listNo];
				reachBlockList.RemoveAt(listNo);
				reachColorList.RemoveAt(listNo);
				if (swapBlock != null)
				{
					int colorTemporary = swapBlock.blockColor;
					// The colour is tried on the data field only, and ChangeBlockColor is called
					// only when it is kept.
					swapBlock.blockColor = tempColor;
					if (SameCheck(swapBlock))
					{
						swapBlock.blockColor = colorTemporary;
					}
					else
					{
						swapBlock.ChangeBlockColor(tempColor);
						return true;
					}
				}
			}

			if (SetReachAbsolute())
			{
				return true;
			}
		}
		else
		{
			return true;
		}

		if (!this.stalemateFlag)
		{
			this.stalemateTextWindow.text = MainManager.instance.GetLanguageIsJapanese(false) ? "もう移動できません！" : "Impossible!";
			this.stalemateFlag = true;
			this.stalemateTextWindow.openFlag = true;
		}

		// 配置変えられないフラグ
		return false;
	}

	/// <summary>
	/// Picks coloured, swappable cells at random, each at most once, and asks SetReachImmediate to
	/// build a move around each until one succeeds.
	/// </summary>
	bool SetReachAbsolute()
	{
		List<Block> blockListTmp = new List<Block>();
		blockListTmp.Clear();
		for(int y=0; y<this.blockTotalY; ++y)
		{
			for(int x=0; x<this.blockTotalX; ++x)
			{
				if (blockAttributeList[blocks[y, x].type].sameCheckFlag && !blocks[y, x].sameCheckFlagStop && this.CheckswapPossible(x, y) != null)
				{
					blockListTmp.Add(blocks[y, x]);
				}
			}
		}
		
		int randomNo = -1;
        for (int n=0, nMax=blockListTmp.Count; n<nMax; n++)
	    {
			randomNo = UnityEngine.Random.Range(0, blockListTmp.Count);
			if (blockListTmp[randomNo] != null && this.SetReachImmediate(blockListTmp[randomNo].indexX, blockListTmp[randomNo].indexY))
	       	{
	            return true;
	        }
	        blockListTmp.RemoveAt(randomNo);
	    }

		return false;
	}

	/// <summary>
	/// Tries the twelve diagonal patterns in random order, then the four straight ones. Each
	/// pattern names two cells to recolour to this block's colour and the cell that would be
	/// swapped. The diagonal ones pair a diagonal cell with the opposite side; the straight ones
	/// use cells two and three steps away, with the one-step cell as the swap position.
	/// </summary>
	bool SetReachImmediate(int x, int y)
	{
		List<int> checkNoList = new List<int>();
		int type = 0;

		for (int n=0; n<12; n++)
		{
			checkNoList.Add(n);
		}
		while (checkNoList.Count > 0)
		{
			type = checkNoList[UnityEngine.Random.Range(0, checkNoList.Count)];
			checkNoList.Remove(type);
			switch (type)
			{
				case 0:
					if (CheckSlantingAndSide(blocks[y, x], x - 1, y - 1, x + 1, y, x - 1, y))
					{
						return true;
					}
					break;
				case 1:
					if (CheckSlantingAndSide(blocks[y, x], x - 1, y + 1, x + 1, y, x - 1, y))
					{
						return true;
					}
					break;
				case 2:
					if (CheckSlantingAndSide(blocks[y, x], x + 1, y - 1, x - 1, y, x + 1, y))
					{
						return true;
					}
					break;
				case 3:
					if (CheckSlantingAndSide(blocks[y, x], x + 1, y + 1, x - 1, y, x + 1, y))
					{
						return true;
					}
					break;
				case 4:
					if (CheckSlantingAndSide(blocks[y, x], x - 1, y - 1, x, y + 1, x, y - 1))
					{
						return true;
					}
					break;
				case 5:
					if (CheckSlantingAndSide(blocks[y, x], x - 1, y + 1, x, y - 1, x, y + 1))
					{
						return true;
					}
					break;
				case 6:
					if (CheckSlantingAndSide(blocks[y, x], x + 1, y - 1, x, y + 1, x, y - 1))
					{
						return true;
					}
					break;
				case 7:
					if (CheckSlantingAndSide(blocks[y, x], x + 1, y + 1, x, y - 1, x, y + 1))
					{
						return true;
					}
					break;
				case 8:
					if (CheckSlantingAndSide(blocks[y, x], x + 1, y + 1, x - 1, y + 1, x, y + 1))
					{
						return true;
					}
					break;
				case 9:
					if (CheckSlantingAndSide(blocks[y, x], x + 1, y - 1, x - 1, y - 1, x, y - 1))
					{
						return true;
					}
					break;
				case 10:
					if (CheckSlantingAndSide(blocks[y, x], x + 1, y + 1, x + 1, y - 1, x + 1, y))
					{
						return true;
					}
					break;
				case 11:
					if (CheckSlantingAndSide(blocks[y, x], x - 1, y + 1, x - 1, y - 1, x - 1, y))
					{
						return true;
					}
					break;
			}
		}
		
		checkNoList.Clear();
		for (int n=0; n<4; n++)
		{
			checkNoList.Add(n);
		}
		while (checkNoList.Count > 0)
		{
			type = checkNoList[UnityEngine.Random.Range(0, checkNoList.Count)];
			checkNoList.Remove(type);
			switch (type)
			{
				case 0:
					if (CheckSlantingAndSide(blocks[y, x], x + 2, y, x + 3, y, x + 1, y, true))
					{
						return true;
					}
					break;
				case 1:
					if (CheckSlantingAndSide(blocks[y, x], x - 2, y, x - 3, y, x - 1, y, true))
					{
						return true;
					}
					break;
				case 2:
					if (CheckSlantingAndSide(blocks[y, x], x, y + 2, x, y + 3, x, y + 1, true))
					{
						return true;
					}
					break;
				case 3:
					if (CheckSlantingAndSide(blocks[y, x], x, y - 2, x, y - 3, x, y - 1, true))
					{
						return true;
					}
					break;
			}
		}

		return false;
	}

	/// <summary>
	/// Both target cells must be colour-checked and the swap cell swappable. The targets get the
	/// centre colour as a trial. If either now sits in a run, its same-coloured neighbours are
	/// recoloured away. The trial is applied and true returned only when no such neighbour failed
	/// to change; otherwise both colours are restored.
	/// </summary>
	bool CheckSlantingAndSide(Block block, int slantX, int slantY, int changeX, int changeY, int swapX, int swapY, bool exception = false)
	{
		int temp1 = -1;
		int temp2 = -1;
		int colorBkup = block.blockColor;
		Block temp1Block = CheckSameCheckBlock(slantX, slantY);
		Block temp2Block = CheckSameCheckBlock(changeX, changeY);
		Block swapBlock = CheckswapPossible(swapX, swapY);
		bool restFlag = false;
		if (temp1Block != null && temp2Block != null && swapBlock != null)
		{
			temp1 = temp1Block.blockColor;
			temp1Block.blockColor = colorBkup;
			temp2 = temp2Block.blockColor;
			temp2Block.blockColor = colorBkup;
			if (SameCheck(temp1Block))
			{
				// In the straight patterns the other target is excluded, so it is not recoloured
				// away.
				if (CheckNotExplosionColorAll(temp1Block, block, exception ? temp2Block : null))
				{
					restFlag = true;
				}
			}
			if (SameCheck(temp2Block))
			{
				if (CheckNotExplosionColorAll(temp2Block, block, exception ? temp1Block : null))
				{
					restFlag = true;
				}
			}
			if (!restFlag)
			{
				temp1Block.ChangeBlockColor(colorBkup);
				temp2Block.ChangeBlockColor(colorBkup);
				return true;
			}
			temp2Block.blockColor = temp2;
			temp1Block.blockColor = temp1;
		}

		return false;
	}
	
	/// <summary>
	/// Checks the four neighbours of the centre cell. When a neighbour is the main block, the cell
	/// one step beyond it in the same direction is checked instead. Each same-coloured neighbour,
	/// other than the main and the excluded cell, is given to CheckNotExplosionColor. Returns true
	/// if any of them could not be changed.
	/// </summary>
	bool CheckNotExplosionColorAll(Block centerBlock, Block mainBlock, Block exceptionBlock)
	{
		Block blockBuff = null;
		bool successRestFlag = false;
		for (int n3=0; n3<4; n3++)
		{
			switch (n3)
			{
				case 0:
					blockBuff = CheckSameCheckBlock(centerBlock.indexX, centerBlock.indexY - 1);
					break;
				case 1:
					blockBuff = CheckSameCheckBlock(centerBlock.indexX, centerBlock.indexY + 1);
					break;
				case 2:
					blockBuff = CheckSameCheckBlock(centerBlock.indexX + 1, centerBlock.indexY);
					break;
				case 3:
					blockBuff = CheckSameCheckBlock(centerBlock.indexX - 1, centerBlock.indexY);
					break;
			}
			if (blockBuff == mainBlock)
			{
				blockBuff = CheckSameCheckBlock(mainBlock.indexX + (mainBlock.indexX - centerBlock.indexX), mainBlock.indexY + (mainBlock.indexY - centerBlock.indexY));
			}
			if (blockBuff != null && blockBuff != mainBlock && blockBuff != exceptionBlock && blockBuff.blockColor == centerBlock.blockColor && !CheckNotExplosionColor(blockBuff, mainBlock))
			{
				successRestFlag = true;
			}
		}

		return successRestFlag;
    }
	
    /// <summary>
    /// Tries up to blockColorTotal colours in random order. The main block's colour is never
    /// assigned, so the previous trial value stays. The first colour that leaves the cell without a
    /// run is applied with ChangeBlockColor and true is returned. If none works, the original
    /// colour is restored and false is returned.
    /// </summary>
    bool CheckNotExplosionColor(Block blockBuff, Block mainBlock)
    {
		List<int> colorListBkup = new List<int>();
		int color = blockBuff.blockColor;
		for (int n=0; n<blockColorTotal; n++)
		{
			colorListBkup.Add(n);
		}
		for (int n=0; n<blockColorTotal; n++)
		{
			if (colorListBkup.Count > 0)
			{
				int random = UnityEngine.Random.Range(0, colorListBkup.Count);
				if (colorListBkup[random] != mainBlock.blockColor)
				{
					blockBuff.blockColor = colorListBkup[random];
				}
				if (!SameCheck(blockBuff))
				{
					blockBuff.ChangeBlockColor(colorListBkup[random]);
					return true;
				}
				colorListBkup.RemoveAt(random);
			}
			else
			{
				break;
			}
		}
		blockBuff.blockColor = color;
		return false;
    }
    #endregion

	//--------------------------------------------------
	#region エフェクト
	#region 演出停止
	void InitStop()
	{
		stopFlag = false;
		swapEndFlag = false;
	}
	#endregion

	#region スロー演出
	void InitSlow()
	{
		if (this.slowUI.gameObject.activeSelf)
        {
			this.slowUI.gameObject.SetActive(false);
		}

		// The gauge's starting scale is stored when the board starts.
		defSlowGaugeScale = this.slowGauge.transform.localScale;
	}

	/// <summary>
	/// Counts the slow timer down in real frames. The gauge's x scale shows the remaining fraction,
	/// and the logo fades by 3 alpha per second of fixedDeltaTime. At zero, time returns to normal
	/// speed and the slow UI is hidden.
	/// </summary>
	void UpdateSlow()
	{
		if (this.slowTimer > 0f)
		{
			this.slowTimer -= Time.deltaTime;

			if(showSlowGauge)
			{
				this.slowTimeLogo.color -= new Color(0f, 0f, 0f, 3f) * Time.fixedDeltaTime;
				this.slowGauge.transform.localScale = new Vector3(this.slowTimer / this.slowTime, 1f, 1f);
			}

			if (this.slowTimer <= 0f)
			{
				this.slowTimer = 0f;
				this.slowTimeLogo.color = new Color(1f, 1f, 1f, 0f);
				Time.timeScale = 1f;
				this.slowParticle.Stop();
				if (this.slowUI.gameObject.activeSelf)
				{
					this.slowUI.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Same as the three-argument form with showSlowGauge false.
	/// </summary>
	public void SlowStart(float timeScale, float time)
	{
		SlowStart(timeScale, time, false);
	}
	
	/// <summary>
	/// スロックースタート
	/// </summary>
	public void SlowStart(float timeScale, float time, bool showSlowGauge)
	{
	}
    #endregion

	#region ５ムーブぬくい
	/// <summary>
	/// Plays the five-moves warning once, until FinishMoves5Left clears the flag.
	/// </summary>
	public void SetMoves5Left()
	{
		if (this.moves5LeftFlag)
		{
			return;
		}
		this.moves5LeftFlag = true;
		this.Moves5Left.SetActive(true);
		this.Moves5Left.GetComponent<TweenScale>().ResetToBeginning();
		this.Moves5Left.GetComponent<TweenAlpha>().ResetToBeginning();
		this.Moves5Left.GetComponent<TweenScale>().Play(true);
		this.Moves5Left.GetComponent<TweenAlpha>().Play(true);
	}
	public void FinishMoves5Left()
	{
    	this.Moves5Left.SetActive(false);
    	this.moves5LeftFlag = false;
	}
	#endregion
	#region ボスゲージ
	void InitBossGauge()
	{
		bossGaugeOriginal.gameObject.SetActive(false);
	}
	/// <summary>
	/// Clones the gauge template. The first gauge keeps the template position. After that every
	/// existing gauge is moved to index × 90 along x and the new one goes to the end, so the first
	/// gauge also moves once a second one appears. The gauge is stored on the block's type, so all
	/// blocks of that type share it.
	/// </summary>
	public void CreateBossGauge(string faceSpriteName, Block block)
	{
		BossGauge gauge = (BossGauge)UnityEngine.GameObject.Instantiate(bossGaugeOriginal);
		gauge.gameObject.SetActive(true);
		gauge.transform.parent = bossGaugeOriginal.transform.parent;
		gauge.transform.localScale = bossGaugeOriginal.transform.localScale;
		if (bossGauges.Count == 0)
		{
			gauge.transform.localPosition = bossGaugeOriginal.transform.localPosition;
		}
		else
		{
			for (int n=0; n<bossGauges.Count; n++)
			{
				bossGauges[n].transform.localPosition = Vector3.right * n * bossGaugeSpanX;
			}
			gauge.transform.localPosition = Vector3.right * bossGauges.Count * bossGaugeSpanX;
		}
		gauge.face.spriteName = faceSpriteName;
		bossGauges.Add(gauge);
		blockAttributeList[block.type].bossGauge = gauge;
	}
	#endregion

	public string GetTimeBombSprite(int timeBombCount)
	{
		// For example, a count of 3 gives "num_3".
		return spriteNameCountDown + timeBombCount;
	}

	void DebugBlockColor()
	{
	}
	#endregion
	
    #region 特殊な選び方
	/// <summary>
	/// Returns every cell whose type has same-colour swap rules or a laser or bomb flag.
	/// </summary>
	public List<Block> GetNotExplosionSpecialBlock()
	{
		List<Block> blocks = new List<Block>();
		for (int y=0; y<this.blockTotalY; y++)
		{
			for (int x=0; x<this.blockTotalX; x++)
			{
				if (this.blockAttributeList[this.blocks[y, x].type].swapReleaseTypeSameColorList.Count > 0 || this.blockAttributeList[this.blocks[y, x].type].lineXReleaseFlag || this.blockAttributeList[this.blocks[y, x].type].lineYReleaseFlag || this.blockAttributeList[this.blocks[y, x].type].nineReleaseFlag)
				{
					blocks.Add(this.blocks[y, x]);
				}
			}
		}
		return blocks;
	}
	/// <summary>
	/// Returns every cell that can be colour-checked and is not frozen by a lock door.
	/// </summary>
	public List<Block> GetColorBlock()
	{
		List<Block> blocks = new List<Block>();
		for (int y=0; y<this.blockTotalY; y++)
		{
			for (int x=0; x<this.blockTotalX; x++)
			{
				if (this.blockAttributeList[this.blocks[y, x].type].sameCheckFlag && !this.blocks[y, x].sameCheckFlagStop)
				{
					blocks.Add(this.blocks[y, x]);
				}
			}
		}
		return blocks;
	}
	public List<Block> GetNormalBlock()
	{
		List<Block> blocks = new List<Block>();
		for (int y=0; y<this.blockTotalY; y++)
		{
			for (int x=0; x<this.blockTotalX; x++)
			{
				if (this.blocks[y, x].type == (int)Type.Normal)
				{
					blocks.Add(this.blocks[y, x]);
				}
			}
		}
		return blocks;
	}
	/// <summary>
	/// Picks up to num random Normal cells. xCheck and yCheck also require distinct columns or
	/// rows; each candidate looked at is dropped, so fewer than num may come back. Returns null
	/// when the board has no Normal cell.
	/// </summary>
	public List<Block> GetNormalBlock(int num, bool xCheck, bool yCheck)
	{
		List<Block> tempNormalBlock = this.GetNormalBlock();
		Block normalBlock = null;
		List<int> xList = new List<int>();
		List<int> yList = new List<int>();
		bool loopFlag = false;
		if (tempNormalBlock.Count > 0)
		{
			List<Block> blockList = new List<Block>();
			for (int n=0; n<num; n++)
			{
                for (int n2=0, nMax=tempNormalBlock.Count; n2<nMax && tempNormalBlock.Count > 0; n2++)
                {
					normalBlock = tempNormalBlock[UnityEngine.Random.Range(0, tempNormalBlock.Count)];
					tempNormalBlock.Remove(normalBlock);
					if (normalBlock == null)
					{
						continue;
					}
					loopFlag = false;
					if (xCheck)
					{
						for (int n3=0, nMax3=xList.Count; n3<nMax3; n3++)
						{
							if (xList[n3] == normalBlock.indexX)
							{
								loopFlag = true;
							}
						}
					}
					if (yCheck)
					{
						for (int n3=0, nMax3=yList.Count; n3<nMax3; n3++)
						{
							if (yList[n3] == normalBlock.indexY)
							{
								loopFlag = true;
							}
						}
					}
					if (loopFlag)
					{
						continue;
					}
					xList.Add(normalBlock.indexX);
					yList.Add(normalBlock.indexY);
					blockList.Add(normalBlock);
					break;
                }
            }
			return blockList;
		}
		return null;
	}
	
	/// <summary>
	/// Turns one random idle Normal cell into a bomb, horizontal laser, vertical laser or rainbow
	/// block, each with a one-in-four chance. Returns false when no such cell exists.
	/// </summary>
	public bool SetSpecialBlock()
	{
		List<Block> blockListTmp = new List<Block>();
		for(int y=0; y<this.blockTotalY; ++y)
		{
			for(int x=0; x<this.blockTotalX; ++x)
			{
				if (this.blocks[y, x].type == (int)Type.Normal && !this.blocks[y, x].releaseFlag && !this.blocks[y, x].releasePossibleStop)
				{
					blockListTmp.Add(this.blocks[y, x]);
				}
			}
		}
		if (blockListTmp.Count > 0)
		{
			BlockManager.Type blockType = BlockManager.Type.Bomb;
			switch (UnityEngine.Random.Range(0, 4))
			{
				case 0:
					blockType = Type.Bomb;
					break;
				case 1:
					blockType = Type.LineXRelease;
					break;
				case 2:
					blockType = Type.LineYRelease;
					break;
				case 3:
					blockType = Type.SameColorRelease;
					break;
			}
			Block block = blockListTmp[UnityEngine.Random.Range(0, blockListTmp.Count)];
			block.TypeChangeTweenStart((int)blockType, false);

			return true;
		}
		return false;
	}
	#endregion
	
	/// <summary>
	/// True when no release, fall or swap is running; with typeChangeCheck set, no type-change
	/// effect may be active either.
	/// </summary>
	public bool CheckFree(bool typeChangeCheck)
	{
		return !this.releaseFlag && this.fallTotal <= 0 && this.releaseTotal <= 0 && this.swapTotal <= 0 && (!TypeChangeEffect.CheckActive() || !typeChangeCheck);
	}

	public List<Block> GetFlowerBlock()
	{
		List<Block> blockList = new List<Block>();
		for (int y=0; y<this.blockTotalY; y++)
		{
			for (int x=0; x<this.blockTotalX; x++)
			{
				if(this.blocks[y, x].type == (int)Type.Flower)
				{
					blockList.Add(this.blocks[y, x]);
				}
			}
		}
		return blockList;
	}
	
	/// <summary>
	/// Runs once per player swap, after the chain. All registered rows and columns move, then all
	/// rings, and userSwapFlag is cleared here as well.
	/// </summary>
	void LineMove()
	{
		if (!this.lineFlag || this.changeFlag) // 判定中は動かさない
		{
			return;
		}
		this.lineFlag = false;
		this.userSwapFlag = false;

		for (int n=0, nMax=this.lineBlockList.Count; n<nMax; n++)
		{
			LineMove(this.lineBlockList[n].block, this.lineBlockList[n].moveX, this.lineBlockList[n].move);
		}
		for (int n=0, nMax=this.squareBlockList.Count; n<nMax; n++)
		{
			SquareMove(this.squareBlockList[n].block, this.squareBlockList[n].moveX, this.squareBlockList[n].move);
		}
	}
	/// <summary>
	/// Collects the row or column in travel order, from the start or the end depending on the sign
	/// of move. Cells that must stay put are skipped, and the rest are rotated by one through
	/// MoveStart. For example, a row with move &gt; 0 is collected from x 0 to 8.
	/// </summary>
	void LineMove(Block catchBlock, bool movex, int move)
	{
		List<Block> blockList = new List<Block>();
		int x = catchBlock.indexX;
		int y = catchBlock.indexY;
		if (movex)
		{
			if (move > 0)
			{
				for (int n2=0; n2<blockTotalX; n2++)
				{
					this.GetAroundBlock(blockList, n2, y);
				}
			}
			else
			{
				for (int n2=this.blockTotalX - 1; n2 >= 0; n2--)
				{
					this.GetAroundBlock(blockList, n2, y);
				}
			}
		}
		else
		{
			if (move > 0)
			{
				for (int n2=0; n2<blockTotalY; n2++)
				{
					this.GetAroundBlock(blockList, x, n2);
				}
			}
			else
			{
				for (int n2=this.blockTotalY - 1; n2 >= 0; n2--)
				{
					this.GetAroundBlock(blockList, x, n2);
				}
			}
		}
		MoveStart(blockList);
	}
	/// <summary>
	/// Collects the ring of radius move around the centre: four sides of 2 × move cells each, 8 ×
	/// move in all, in one direction or the other depending on movex. For example, move 1 gives the
	/// eight cells around the centre. Cells off the board are skipped.
	/// </summary>
	void SquareMove(Block catchBlock, bool movex, int move)
	{
		List<Block> blockList = new List<Block>();
		int x = catchBlock.indexX;
		int y = catchBlock.indexY;
		if (movex)
		{
			for (int n2=0, nMax=move * 2; n2<nMax; n2++)
			{
				this.GetAroundBlock(blockList, x - move, y - move + n2);
			}
			for (int n2=0, nMax=move * 2; n2<nMax; n2++)
			{
				this.GetAroundBlock(blockList, x - move + n2, y + move);
			}
			for (int n2=0, nMax=move * 2; n2<nMax; n2++)
			{
				this.GetAroundBlock(blockList, x + move, y + move - n2);
			}
			for (int n2=0, nMax=move * 2; n2<nMax; n2++)
			{
				this.GetAroundBlock(blockList, x + move - n2, y - move);
			}
		}
		else
		{
			for (int n2=0, nMax=move * 2; n2<nMax; n2++)
			{
				this.GetAroundBlock(blockList, x - move + n2, y - move);
			}
			for (int n2=0, nMax=move * 2; n2<nMax; n2++)
			{
				this.GetAroundBlock(blockList, x + move, y - move + n2);
			}
			for (int n2=0, nMax=move * 2; n2<nMax; n2++)
			{
				this.GetAroundBlock(blockList, x + move - n2, y + move);
			}
			for (int n2=0, nMax=move * 2; n2<nMax; n2++)
			{
				this.GetAroundBlock(blockList, x - move, y + move - n2);
			}
		}
		MoveStart(blockList);
	}
	/// <summary>
	/// Raises the draw depth of every moving block except the last, so the block that wraps around
	/// is drawn under the others. Then each neighbouring pair in the list is swapped in turn:
	/// list[i] ends up with the content of list[i+1], and the last entry gets list[0]'s content.
	/// firstPos lets that last block animate from the first position.
	/// </summary>
	void MoveStart(List<Block> blockList)
	{
		Block beforeBlock = null;
		Block afterBlock = null;
		Vector3 firstPos = new Vector3();
		if (blockList.Count > 0)
		{
			firstPos = blockList[0].transform.localPosition;
		}
		int n3Max = 0;
		for (int n=0, nMax=blockList.Count; n<nMax; n++)
		{
			if (n == nMax - 1)
			{
				blockList[n].sprite.depth = this.blockBase.lineSprite.depth;
				blockList[n].hideSprite.depth = this.blockBase.lineSprite.depth + 1;
				blockList[n].lineSprite.depth = this.blockBase.lineSprite.depth + 2;
			}
			else
			{
				blockList[n].sprite.depth = this.blockBase.lineSprite.depth + 3;
				blockList[n].hideSprite.depth = this.blockBase.lineSprite.depth + 4;
				blockList[n].lineSprite.depth = this.blockBase.lineSprite.depth + 5;
			}
		}

		n3Max = blockList.Count - 1;
		for (int n2=0; n2<n3Max; n2++)
		{
			beforeBlock = blockList[n2];
			afterBlock = blockList[n2 + 1];
			LineSwap(beforeBlock, afterBlock, (n2 == n3Max - 1), firstPos);
		}

		// Asks for a judge so that runs created by the rotation clear.
		judgeFlag = true;
	}
	/// <summary>
	/// Adds the cell to the list only if it may move, but returns any existing cell on the board so
	/// the sprite setup can still mark it.
	/// </summary>
	Block GetAroundBlock(List<Block> blockList, int x, int y)
	{
		if (x >= 0 && x < blockTotalX && y >= 0 && y < blockTotalY && blocks[y, x] != null)
		{
			if (!CheckNotLineMoveType(blocks[y, x]))
			{
				blockList.Add(blocks[y, x]);
			}
			return blocks[y, x];
		}
		return null;
	}
	void LineSwap(Block catchBlock, Block swapBlock, bool lastFlag, Vector3 firstPos)
	{
		if (catchBlock == null || swapBlock == null)
		{
			return;
		}
		if (catchBlock != swapBlock)
		{
			this.BlockSwap(catchBlock, swapBlock);
			catchBlock.SwapStart(swapBlock, true, iTween.EaseType.easeInOutCubic, true);
			swapBlock.SwapStart(catchBlock, true, iTween.EaseType.easeInOutCubic, true, lastFlag, firstPos);
		}
	}
	
	/// <summary>
	/// A line is rejected if another line of the same kind already uses its row or column, or if it
	/// crosses the band of an existing ring.
	/// </summary>
	void AddLineBlock(Block block, bool moveX, int move)
	{
		for (int n=0, nMax=this.lineBlockList.Count; n<nMax; n++)
		{
			if (this.lineBlockList[n].moveX == moveX && moveX && this.lineBlockList[n].block.indexY == block.indexY)
			{
				return;
			}
			else if (this.lineBlockList[n].moveX == moveX && !moveX && this.lineBlockList[n].block.indexX == block.indexX)
			{
				return;
			}
		}
		if (CheckSquareAndLine(this.squareBlockList, block, moveX, move))
		{
			return;
		}

		BlockManager.LineBlock lineBlock = new BlockManager.LineBlock(block, moveX, move);
		this.lineBlockList.Add(lineBlock);
	}
	/// <summary>
	/// A ring is rejected if its centre is within the sum of both radii of another ring's centre on
	/// both axes, or if a registered line passes within its radius.
	/// </summary>
	void AddSquareBlock(Block block, bool moveX, int move)
	{
		int checkMove = 0;
		for (int n=0, nMax=this.squareBlockList.Count; n<nMax; n++)
		{
			checkMove = move + this.squareBlockList[n].move;
			if (this.squareBlockList[n].block.indexX - block.indexX >= -checkMove && this.squareBlockList[n].block.indexX - block.indexX <= checkMove && this.squareBlockList[n].block.indexY - block.indexY >= -checkMove && this.squareBlockList[n].block.indexY - block.indexY <= checkMove)
			{
				return;
			}
		}
		if (CheckSquareAndLine(this.lineBlockList, block, moveX, move, true))
		{
			return;
		}
		BlockManager.LineBlock squareBlock = new BlockManager.LineBlock(block, moveX, move);
		this.squareBlockList.Add(squareBlock);
	}
	/// <summary>
	/// With square false, the distance allowed is each ring's radius and the axis is the line's.
	/// With square true, it is the new ring's radius and each line's own axis.
	/// </summary>
	bool CheckSquareAndLine(List<LineBlock> lineBlockList, Block block, bool moveX, int move, bool square = false)
	{
		int checkMove = 0;
		for (int n=0, nMax=lineBlockList.Count; n<nMax; n++)
		{
			if (square)
			{
				checkMove = move;
				moveX = lineBlockList[n].moveX;
			}
			else
			{
				checkMove = lineBlockList[n].move;
			}
			if (moveX)
			{
				if (lineBlockList[n].block.indexY - block.indexY >= -checkMove && lineBlockList[n].block.indexY - block.indexY <= checkMove)
				{
					return true;
				}
			}
			else
			{
				if (lineBlockList[n].block.indexX - block.indexX >= -checkMove && lineBlockList[n].block.indexX - block.indexX <= checkMove)
				{
					return true;
				}
			}
		}
		return false;
	}
	void SetLineSprite()
	{
		for (int n=0, nMax=this.lineBlockList.Count; n<nMax; n++)
		{
			if (this.lineBlockList[n].moveX)
			{
				this.SetLineSpriteX(this.lineBlockList[n].block.indexY, this.lineBlockList[n].move > 0);
			}
			else
			{
				// Columns use up arrows when move is negative, because a negative move collects
				// from the bottom and the content travels upward.
				this.SetLineSpriteY(this.lineBlockList[n].block.indexX, this.lineBlockList[n].move < 0);
			}
		}
		for (int n=0, nMax=this.squareBlockList.Count; n<nMax; n++)
		{
			this.SetSquareSprite(this.squareBlockList[n].block, this.squareBlockList[n].moveX, this.squareBlockList[n].move);
		}
	}
	void SetLineSpriteX(int y, bool left)
	{
		for (int x=0; x<this.blockTotalX; x++)
		{
			this.SetLineSpriteLeftRight(left, this.blocks[y, x]);
			this.blocks[y, x].lineFlag = true;
		}
	}
	/// <summary>
	/// Skips the cell at the far edge and flips the arrow's position and x scale for leftward
	/// motion. Because the flip negates, calling it twice on the same cell would undo it. The arrow
	/// is shown only if the cell can move.
	/// </summary>
	void SetLineSpriteLeftRight(bool left, Block block)
	{
		if (left)
		{
			if (block.indexX == 0)
			{
				return;
			}
		}
		else
		{
			if (block.indexX == this.blockTotalX - 1)
			{
				return;
			}
		}
		if (left)
		{
			this.pos = block.lineXSprite.transform.localPosition;
			this.pos.x = -this.pos.x;
			block.lineXSprite.transform.localPosition = this.pos;
			this.pos = block.lineXSprite.transform.localScale;
			this.pos.x = -this.pos.x;
			block.lineXSprite.transform.localScale = this.pos;
		}
		bool flag = !this.CheckNotLineMoveType(block);
		block.lineXSprite.gameObject.SetActive(flag);
		block.lineXFlag = true;
		block.lineDispFlag = flag;
		if (this.lineMoveColor == null && block.lineXSprite.gameObject.activeSelf)
		{
			this.lineMoveColor = block.lineXSprite.GetComponent<BreathMoveColor>();
		}
	}
	void SetLineSpriteY(int x, bool up)
	{
		for (int y=0; y<this.blockTotalY; y++)
		{
			this.SetLineSpriteUpDown(up, this.blocks[y, x]);
			this.blocks[y, x].lineFlag = true;
		}
	}
	/// <summary>
	/// Vertical version: upward arrows skip the bottom row and flip the arrow's y position and x
	/// scale.
	/// </summary>
	void SetLineSpriteUpDown(bool up, Block block)
	{
		if (up)
		{
			if (block.indexY == this.blockTotalY - 1)
			{
				return;
			}
		}
		else
		{
			if (block.indexY == 0)
			{
				return;
			}
		}
		if (up)
		{
			this.pos = block.lineYSprite.transform.localPosition;
			this.pos.y = -this.pos.y;
			block.lineYSprite.transform.localPosition = this.pos;
			this.pos = block.lineYSprite.transform.localScale;
			this.pos.x = -this.pos.x;
			block.lineYSprite.transform.localScale = this.pos;
		}
		bool flag = !this.CheckNotLineMoveType(block);
		block.lineYSprite.gameObject.SetActive(flag);
		block.lineYFlag = true;
		block.lineDispFlag = flag;
		if (this.lineMoveColor == null && block.lineYSprite.gameObject.activeSelf)
		{
			this.lineMoveColor = block.lineYSprite.GetComponent<BreathMoveColor>();
		}
	}
	/// <summary>
	/// Marks a ring's cells with square line sprites and arrows. The side and direction of each
	/// arrow follow the traversal that SquareMove uses for the same movex.
	/// </summary>
	void SetSquareSprite(Block catchBlock, bool movex, int move)
	{
		List<Block> blockList = new List<Block>();
		Block calcBlock = null;
		int x = catchBlock.indexX;
		int y = catchBlock.indexY;
		if (movex)
		{
			for (int n2=0, nMax=move * 2; n2<nMax; n2++)
			{
				calcBlock = this.GetAroundBlock(blockList, x - move + n2, y - move);
				if (calcBlock != null)
				{
					this.SetLineSpriteLeftRight(false, calcBlock);
					this.SetSquareLineSprite(calcBlock);
				}
			}
			for (int n2=0, nMax=move * 2; n2<nMax; n2++)
			{
				calcBlock = this.GetAroundBlock(blockList, x + move, y - move + n2);
				if (calcBlock != null)
				{
					this.SetLineSpriteUpDown(true, calcBlock);
					this.SetSquareLineSprite(calcBlock);
				}
			}
			for (int n2=0, nMax=move * 2; n2<nMax; n2++)
			{
				calcBlock = this.GetAroundBlock(blockList, x + move - n2, y + move);
				if (calcBlock != null)
				{
					this.SetLineSpriteLeftRight(true, calcBlock);
					this.SetSquareLineSprite(calcBlock);
				}
			}
			for (int n2=0, nMax=move * 2; n2<nMax; n2++)
			{
				calcBlock = this.GetAroundBlock(blockList, x - move, y + move - n2);
				if (calcBlock != null)
				{
					this.SetLineSpriteUpDown(false, calcBlock);
					this.SetSquareLineSprite(calcBlock);
				}
			}
		}
		else
		{
			for (int n2=0, nMax=move * 2; n2<nMax; n2++)
			{
				calcBlock = this.GetAroundBlock(blockList, x - move, y - move + n2);
				if (calcBlock != null)
				{
					this.SetLineSpriteUpDown(true, calcBlock);
					this.SetSquareLineSprite(calcBlock);
				}
			}
			for (int n2=0, nMax=move * 2; n2<nMax; n2++)
			{
				calcBlock = this.GetAroundBlock(blockList, x - move + n2, y + move);
				if (calcBlock != null)
				{
					this.SetLineSpriteLeftRight(false, calcBlock);
					this.SetSquareLineSprite(calcBlock);
				}
			}
			for (int n2=0, nMax=move * 2; n2<nMax; n2++)
			{
				calcBlock = this.GetAroundBlock(blockList, x + move, y + move - n2);
				if (calcBlock != null)
				{
					this.SetLineSpriteUpDown(false, calcBlock);
					this.SetSquareLineSprite(calcBlock);
				}
			}
			for (int n2=0, nMax=move * 2; n2<nMax; n2++)
			{
				calcBlock = this.GetAroundBlock(blockList, x + move - n2, y - move);
				if (calcBlock != null)
				{
					this.SetLineSpriteLeftRight(true, calcBlock);
					this.SetSquareLineSprite(calcBlock);
				}
			}
		}
	}
	void SetSquareLineSprite(Block block)
	{
		block.lineFlag = true;
		
		block.lineSprite.spriteName = spriteNameSquareLine;
		block.lineXSprite.spriteName = spriteNameSquareLineArrow;
		block.lineYSprite.spriteName = spriteNameSquareLineArrow;
	}
	
	/// <summary>
	/// Cells that cannot be swapped stay fixed during line moves, except Lock, Hinder, Hinder2 and
	/// EatBlock, which move along. Reborn-locked cells always stay fixed.
	/// </summary>
	public bool CheckNotLineMoveType(Block block)
	{
		if (!blockAttributeList[block.type].swapPossible && block.type != (int)Type.Lock && block.type != (int)Type.Hinder && block.type != (int)Type.Hinder2 && block.type != (int)Type.EatBlock)
        {
            return true;
        }
		if (block.RebornCount == (int)RebornLockType.Normal)
        {
            return true;
        }

		return false;
	}
	
	/// <summary>
	/// Creates num holes from the template at random positions between blockBase's local x and y
	/// and their negatives, each with the type it will turn blocks into. The template is active
	/// only while cloning.
	/// </summary>
	void SetBlackHole(int num, BlockManager.Type changeType, string spriteName)
	{
		if (num <= 0)
		{
			return;
		}
		this.blackHoleSpriteBase.gameObject.SetActive(true);
		BlackHole blackHole = null;
		BlackHole blackHoleSource = null;
		for (int n=0, nMax=num; n<nMax; n++)
		{
			blackHoleSource = new BlackHole();
			blackHole = (BlackHole)UnityEngine.GameObject.Instantiate(this.blackHoleSpriteBase);
			blackHole.transform.parent = this.blackHoleSpriteBase.transform.parent;
			blackHole.transform.localScale = this.blackHoleSpriteBase.transform.localScale;
			blackHole.transform.localEulerAngles = this.blackHoleSpriteBase.transform.localEulerAngles;
			this.pos = this.blackHoleSpriteBase.transform.localPosition;
			this.pos.x = UnityEngine.Random.Range(this.blockBase.transform.localPosition.x, -this.blockBase.transform.localPosition.x);
			this.pos.y = UnityEngine.Random.Range(this.blockBase.transform.localPosition.y, -this.blockBase.transform.localPosition.y);
			blackHole.transform.localPosition = this.pos;
			blackHole.changeType = changeType;
			blackHole.sprite.spriteName = spriteName;
			
			this.blackHoleList.Add(blackHole);
		}
		this.blackHoleSpriteBase.gameObject.SetActive(false);
		this.blackHoleNum += num;
	}
	
	/// <summary>
	/// Drifts each hole. Each axis picks a new speed on its own timer, the speeds are scaled by the
	/// sine and cosine of time, and a hole that hits a wall reverses on that axis.
	/// </summary>
	void UpdateBlackHole()
	{
		if (this.blackHoleNum <= 0)
		{
			return;
		}
		float sine = (float)Math.Sin(Time.time);
		float cosine = (float)Math.Cos(Time.time);
		float scaleHalf = this.blackHoleSpriteBase.sprite.transform.localScale.x / 2f;

        for (int n = 0, nMax = blackHoleList.Count; n < nMax; n++)
        {
            if (blackHoleList[n] == null || this.blackHoleAnimeNum > n)
            {
                continue;
            }

            blackHoleList[n].timerX -= Time.deltaTime;
			blackHoleList[n].timerY -= Time.deltaTime;
			if (blackHoleList[n].timerX <= 0f)
			{
				blackHoleList[n].timerX = BlackHoleMoveTimeMin + BlackHoleMoveTimeAdd * UnityEngine.Random.value;
				this.pos = blackHoleList[n].move;
				this.pos.x = (UnityEngine.Random.value - 0.5f) * BlackHoleMoveSpeed;
				blackHoleList[n].move = this.pos;
			}
			if (blackHoleList[n].timerY <= 0f)
			{
				blackHoleList[n].timerY = BlackHoleMoveTimeMin + BlackHoleMoveTimeAdd * UnityEngine.Random.value;
				this.pos = blackHoleList[n].move;
				this.pos.y = (UnityEngine.Random.value - 0.5f) * BlackHoleMoveSpeed;
				blackHoleList[n].move = this.pos;
			}
			
			// 移動
			this.pos = blackHoleList[n].move;
			this.pos.x *= sine;
			this.pos.y *= cosine;
			blackHoleList[n].transform.localPosition += this.pos * Time.deltaTime;
			
			// 回転
			blackHoleList[n].sprite.transform.localEulerAngles += Vector3.forward * BlackHoleRotSpeed;
			
			// 壁判定
			if (this.CheckCollisionWallX(blackHoleList[n].gameObject, scaleHalf))
			{
				blackHoleList[n].move.x *= -1f;
			}
			if (this.CheckCollisionWallY(blackHoleList[n].gameObject, scaleHalf))
			{
				blackHoleList[n].move.y *= -1f;
			}
		}
	}
	
	/// <summary>
	/// Clamps the x position to within WallX minus half the sprite width and returns true if it was
	/// clamped. For example, with a half width of 30, x stays within ±210.
	/// </summary>
	public bool CheckCollisionWallX(UnityEngine.GameObject gameObject, float scaleHalf)
	{
		bool restBool = false;
		this.pos = gameObject.transform.localPosition;
		if (this.pos.x <= -WallX + scaleHalf) // 超過していたら
		{
			this.pos.x = -WallX + scaleHalf; // 最小値よりは大きいので
			restBool = true;
		}
		else if (this.pos.x >= WallX - scaleHalf) // 超過していたら
		{
			this.pos.x = WallX - scaleHalf; // 最小値よりは大きいので
			restBool = true;
		}
		gameObject.transform.localPosition = this.pos;
		return restBool;
	}
	
	public bool CheckCollisionWallY(UnityEngine.GameObject gameObject, float scaleHalf)
	{
		bool restBool = false;
		this.pos = gameObject.transform.localPosition;
		if (this.pos.y <= -WallY + scaleHalf) // 超過していたら
		{
			this.pos.y = -WallY + scaleHalf; // 最小値よりは大きいので
			restBool = true;
		}
		else if (this.pos.y >= WallY - scaleHalf) // 超過していたら
		{
			this.pos.y = WallY - scaleHalf; // 最小値よりは大きいので
			restBool = true;
		}
		gameObject.transform.localPosition = this.pos;
		return restBool;
	}
	
	/// <summary>
	/// Once per player swap, each hole takes one random idle cell that holes can pull, that has no
	/// reborn lock and is not frozen, and starts the pull tween. Each cell goes to at most one
	/// hole. Lock cells go only to holes that turn blocks Normal.
	/// </summary>
	void BlackHoleMove()
	{
		if (this.blackHoleNum <= 0)
		{
			return;
		}
		if (!this.blackHoleFlag || this.changeFlag) // 判定中は動かさない
		{
			return;
		}
		this.blackHoleFlag = false;

		this.blackHoleAnimeNum = 0;
		List<Block> blockListTemp = new List<Block>();
		List<Block> targetList = new List<Block>();
		List<BlackHole> targetHoleList = new List<BlackHole>();
		int breakNum = this.blackHoleNum;
		for (int y=0; y<this.blockTotalY; y++)
		{
			for (int x=0; x<this.blockTotalX; x++)
			{
				if (this.blocks[y, x] != null && !this.blocks[y, x].blackHoleAnimeFlag && this.blocks[y, x].status == Block.Status.Wait && this.blockAttributeList[this.blocks[y, x].type].inBlackHoleFlag && this.blocks[y, x].RebornCount != (int)RebornLockType.Normal && !this.blocks[y, x].releasePossibleStop)
				{
					blockListTemp.Add(this.blocks[y, x]);
				}
			}
		}
		
		int randomNo = 0;
		for (int n=0, nMax=blackHoleList.Count; n<nMax; n++)
		{
			if (this.blackHoleList[n] == null)
			{
				continue;
			}
			randomNo = 0;
			// Up to as many random picks as there are cells left; an unsuitable pick is skipped
			// but stays in the list.
			for (int n2=0, nMax2=blockListTemp.Count; n2<nMax2; n2++)
			{
				randomNo = UnityEngine.Random.Range(0, blockListTemp.Count);
				if (blockListTemp[randomNo] == null || (blockListTemp[randomNo].type == (int)Type.Lock && this.blackHoleList[n].changeType != Type.Normal))
				{
					continue;
				}
				
				targetList.Add(blockListTemp[randomNo]);
				targetHoleList.Add(this.blackHoleList[n]);
				blockListTemp.RemoveAt(randomNo);
				break;
			}
		}

		for (int n=0, nMax=targetList.Count; n<nMax; n++)
		{
			if (targetList[n] == null || targetHoleList[n] == null)
			{
				continue;
			}

			targetList[n].StartBlackHoleTween(targetHoleList[n].gameObject, targetHoleList[n].changeType);
		}
	}
	
	/// <summary>
	/// At the result, flowers can no longer be cleared or hurt by neighbours, and plate changes
	/// stop; false undoes both.
	/// </summary>
	public void ResultAction(bool resultFlag)
	{
		this.blockAttributeList[(int)BlockManager.Type.Flower].releasePossible = !resultFlag;
		this.blockAttributeList[(int)BlockManager.Type.Flower].sideReleaseFlag = !resultFlag;
		this.plateChangeFlag = !resultFlag;
	}
	void FlowerReleaseStart(Block block)
	{
		if (block == null)
		{
			return;
		}
		block.sprite.enabled = false;
	}
	/// <summary>
	/// Shows the sprite again at scale 0 and pops it to full size over 0.3 seconds.
	/// </summary>
	void FlowerReleaseFinish(Block block)
	{
		if (block == null)
		{
			return;
		}
		block.sprite.enabled = true;
		block.sprite.gameObject.transform.localScale = Vector3.zero;
		iTween.ScaleTo(block.sprite.gameObject, iTween.Hash("islocal", true, "scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
	}
	
	/// <summary>
	/// Clones the door template at the cell's grid position, using the same formula as the blocks,
	/// and records its settings. Its field is built later, in SetLockDoorFinish.
	/// </summary>
	void SetLockDoor(Block startBlock, int x, int y, int needScore, LockDoor.LockType lockType, LockDoor.FieldType fieldType)
	{
		this.lockDoorBase.gameObject.SetActive(true);
		LockDoor lockDoor = null;
		lockDoor = (LockDoor)UnityEngine.GameObject.Instantiate(this.lockDoorBase);
		lockDoor.transform.parent = this.lockDoorBase.transform.parent;
		lockDoor.transform.localScale = this.lockDoorBase.transform.localScale;
		lockDoor.transform.localEulerAngles = this.lockDoorBase.transform.localEulerAngles;
		
		float halfX = (blockTotalX - 1) / 2f;
		float halfY = (blockTotalY - 1) / 2f;
		this.pos = this.lockDoorBase.transform.localPosition;
		this.pos.x = blockOffsetX * (x - halfX);
		this.pos.y = -blockOffsetY * (y - halfY);
		lockDoor.transform.localPosition = this.pos;
		
		lockDoor.x = x;
		lockDoor.y = y;
		lockDoor.needScore = needScore;
		lockDoor.lockType = lockType;
		lockDoor.fieldType = fieldType;
		lockDoor.startBlock = startBlock;
		lockDoor.name = "LockDoor_" + lockType.ToString() + "_" + y + "_" + x + "_" + needScore;
		
		this.lockDoorList.Add(lockDoor);
		
		this.lockDoorBase.gameObject.SetActive(false);
	}
	/// <summary>
	/// Builds every door's field and then merges doors whose cells touch, including diagonally. It
	/// works from the last door backward, folds each into an earlier neighbour and destroys it.
	/// Duplicate field sprites are hidden by name, and all remaining doors are locked.
	/// </summary>
	void SetLockDoorFinish()
	{
		for (int n=0, nMax=this.lockDoorList.Count; n<nMax; n++)
		{
			if (this.lockDoorList[n] == null)
			{
				continue;
			}
			this.CreateLockDoorField(this.lockDoorList[n]);
		}

		List<Block> blockListA = new List<Block>();
		List<Block> blockListB = new List<Block>();
		for (int n=this.lockDoorList.Count - 1; n>=0; n--)
		{
			if (this.lockDoorList[n] == null)
			{
				continue;
			}
			blockListA.Clear();
			blockListA.AddRange(this.lockDoorList[n].effectBlockList);
			blockListA.AddRange(this.lockDoorList[n].doorBlockList);
			
			for (int n2=n-1; n2>=0; n2--)
			{
				if (this.lockDoorList[n2] == null)
				{
					continue;
				}
				blockListB.Clear();
				blockListB.AddRange(this.lockDoorList[n2].effectBlockList);
				blockListB.AddRange(this.lockDoorList[n2].doorBlockList);
				
				if (this.CheckNeighborBlock(blockListA, blockListB))
				{
					this.lockDoorList[n2].effectBlockList = this.AddRangeNoContains(this.lockDoorList[n2].effectBlockList, this.lockDoorList[n].effectBlockList);
					this.lockDoorList[n2].doorBlockList = this.AddRangeNoContains(this.lockDoorList[n2].doorBlockList, this.lockDoorList[n].doorBlockList);
					this.lockDoorList[n2].lockFieldSpriteList = this.AddRangeNoContains(this.lockDoorList[n2].lockFieldSpriteList, this.lockDoorList[n].lockFieldSpriteList);
					
					this.CheckSpriteListParent(this.lockDoorList[n2].transform, this.lockDoorList[n2].lockFieldSpriteList);
					this.lockDoorList[n2].lockFieldSpriteList = this.RemoveContainsName(this.lockDoorList[n2].lockFieldSpriteList);
					
					UnityEngine.Object.Destroy(this.lockDoorList[n].gameObject);
					this.lockDoorList.RemoveAt(n);
					break;
				}
			}
		}

		for (int n=0, nMax=this.lockDoorList.Count; n<nMax; n++)
		{
			if (this.lockDoorList[n] == null)
			{
				continue;
			}
			this.ChangeLockDoorFlag(this.lockDoorList[n], true);
		}
	}
	/// <summary>
	/// Two lists touch when some pair of cells is orthogonally or diagonally adjacent. For example,
	/// (2,3) and (3,4) touch; a shared cell does not count.
	/// </summary>
	bool CheckNeighborBlock(List<Block> blockListA, List<Block> blockListB)
	{
		int sabunX = 0;
		int sabunY = 0;
		for (int n=0, nMax=blockListA.Count; n<nMax; n++)
		{
			if (blockListA[n] == null)
			{
				continue;
			}
			for (int n2=0, nMax2=blockListB.Count; n2<nMax2; n2++)
			{
				if (blockListB[n2] == null)
				{
					continue;
				}
				sabunX = Mathf.Abs(blockListA[n].indexX - blockListB[n2].indexX);
				sabunY = Mathf.Abs(blockListA[n].indexY - blockListB[n2].indexY);
				if (sabunX + sabunY == 1 || (sabunX == 1 && sabunY == 1))
				{
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Changes and returns the first list, adding each non-null item from the second that it does
	/// not already hold.
	/// </summary>
	List<T> AddRangeNoContains<T>(List<T> blockListA, List<T> blockListB)
	{
		for (int n=0, nMax=blockListB.Count; n<nMax; n++)
		{
			if (blockListB[n] == null)
			{
				continue;
			}
			if (!blockListA.Contains(blockListB[n]))
			{
				blockListA.Add(blockListB[n]);
			}
		}
		return blockListA;
	}
	void CheckSpriteListParent(Transform parent, List<UISprite> list)
	{
		for (int n=0, nMax=list.Count; n<nMax; n++)
		{
			if (list[n] == null)
			{
				continue;
			}
			if (list[n].transform.parent != parent)
			{
				list[n].transform.parent = parent;
			}
		}
	}
	/// <summary>
	/// Field sprites are named "row_col", so a shared cell is hidden on all but its first copy.
	/// Hidden sprites stay in the list.
	/// </summary>
	List<UISprite> RemoveContainsName(List<UISprite> spriteList)
	{
		for (int n=spriteList.Count - 1; n>=0; n--)
		{
			if (spriteList[n] == null)
			{
				continue;
			}
			for (int n2=n-1; n2>=0; n2--)
			{
				if (spriteList[n2] == null)
				{
					continue;
				}
				if (spriteList[n].name == spriteList[n2].name)
				{
					spriteList[n].gameObject.SetActive(false);
					break;
				}
			}
		}

		return spriteList;
	}
	/// <summary>
	/// Lays the door's mask from LockDoor.fieldList with the start cell at its top-left, skipping
	/// zero entries and cells off the board. Each cell gets a field sprite offset from the door by
	/// (column × blockOffsetX, -row × blockOffsetY). LockDoor cells join the door list with a
	/// shared reference count; all other cells become frozen effect cells.
	/// </summary>
	void CreateLockDoorField(LockDoor lockDoor)
	{
		UISprite fieldSprite = null;
		int calcFieldNoX = 0;
		int calcFieldNoY = 0;
		for (int n=0, nMax=LockDoor.fieldList[(int)lockDoor.fieldType].GetLength(0); n<nMax; n++)
		{
			calcFieldNoY = lockDoor.startBlock.indexY + n;
			if (calcFieldNoY < 0 || calcFieldNoY >= this.blockTotalY)
			{
				continue;
			}
			for (int n2=0, nMax2=LockDoor.fieldList[(int)lockDoor.fieldType].GetLength(1); n2<nMax2; n2++)
			{
				calcFieldNoX = lockDoor.startBlock.indexX + n2;
				if (calcFieldNoX < 0 || calcFieldNoX >= this.blockTotalX)
				{
					continue;
				}
				if (LockDoor.fieldList[(int)lockDoor.fieldType][n, n2] == 0)
				{
					continue;
				}

				lockDoor.lockFieldSpriteBase.gameObject.SetActive(true);
				fieldSprite = ((GameObject)GameObject.Instantiate(lockDoor.lockFieldSpriteBase.gameObject)).GetComponent<UISprite>();
				if (lockDoor.lockType == LockDoor.LockType.Score)
				{
					fieldSprite.spriteName = scoreLockDoorSpriteName;
				}
				fieldSprite.transform.parent = lockDoor.lockFieldSpriteBase.transform.parent;
				fieldSprite.transform.localPosition = Vector3.zero;
				fieldSprite.transform.localScale = Vector3.one;
				this.pos.x = this.blockOffsetX * n2;
				this.pos.y = -this.blockOffsetY * n;
				fieldSprite.transform.localPosition = this.pos;
				fieldSprite.name = calcFieldNoY + "_" + calcFieldNoX;
				
				lockDoor.lockFieldSpriteList.Add(fieldSprite);
				
				lockDoor.lockFieldSpriteBase.gameObject.SetActive(false);
				
                if (this.blocks[calcFieldNoY, calcFieldNoX].type == (int)Type.LockDoor)
                {
					lockDoor.doorBlockList.Add(this.blocks[calcFieldNoY, calcFieldNoX]);
					
					bool refFlag = false;
					for (int n3=0, nMax3=this.doorBlockAll.Count; n3<nMax3; n3++)
					{
						if (this.doorBlockAll[n3] == null)
						{
							continue;
						}
						if (this.doorBlockAll[n3].block == this.blocks[calcFieldNoY, calcFieldNoX])
						{
							this.doorBlockAll[n3].refNum++;
							refFlag = true;
							break;
						}
					}
					if (!refFlag)
					{
						this.doorBlockAll.Add(new DoorBlock(blocks[calcFieldNoY, calcFieldNoX], 1));
					}
                }
				else
				{
					lockDoor.effectBlockList.Add(this.blocks[calcFieldNoY, calcFieldNoX]);
				}
			}
		}
	}
	/// <summary>
	/// Locking makes effect cells impossible to catch, swap, drop, release, side-damage or
	/// colour-check; unlocking allows all of these again.
	/// </summary>
	void ChangeLockDoorFlag(LockDoor lockDoor, bool lockFlag)
	{
		for (int n=0, nMax=lockDoor.effectBlockList.Count; n<nMax; n++)
		{
			if (lockDoor.effectBlockList[n] == null)
			{
				continue;
			}
			lockDoor.effectBlockList[n].catchForgive = !lockFlag;
			lockDoor.effectBlockList[n].swapPossibleCustom = !lockFlag;
			lockDoor.effectBlockList[n].fallFlagCustom = !lockFlag;
			lockDoor.effectBlockList[n].releasePossibleStop = lockFlag;
			lockDoor.effectBlockList[n].sideReleaseFlagStop = lockFlag;
			lockDoor.effectBlockList[n].sameCheckFlagStop = lockFlag;
		}
		
		this.ChangeLockDoorBlock(lockDoor, lockFlag);
	}
	/// <summary>
	/// Locking sets the door sprite. Unlocking lowers the shared count, and only at zero does it
	/// clear the sprite and release the door cell, so a door shared by several fields opens last.
	/// </summary>
	void ChangeLockDoorBlock(LockDoor lockDoor, bool lockFlag)
	{
		for (int n=0, nMax=lockDoor.doorBlockList.Count; n<nMax; n++)
		{
			if (lockDoor.doorBlockList[n] == null)
			{
				continue;
			}
			if (lockFlag)
			{
				lockDoor.doorBlockList[n].SetLockDoorSprite(lockDoorSpriteName);
			}
			else
			{
				for (int n3=this.doorBlockAll.Count - 1; n3>=0; n3--)
				{
					if (this.doorBlockAll[n3] == null)
					{
						continue;
					}
					if (this.doorBlockAll[n3].block == lockDoor.doorBlockList[n])
					{
						this.doorBlockAll[n3].refNum--;
						if (this.doorBlockAll[n3].refNum <= 0)
						{
							this.doorBlockAll.Remove(doorBlockAll[n3]);
							lockDoor.doorBlockList[n].SetLockDoorSprite(string.Empty);
							lockDoor.doorBlockList[n].ReleaseTweenStart(false, true);
							break;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// A key opens every door whose door cells include keyBlock; a score opens every score door
	/// whose needed score it reaches. After any door opens, all remaining doors lock again, so
	/// cells shared with an opened door stay frozen.
	/// </summary>
	public void BreakDoor(Block keyBlock, int score, LockDoor.LockType lockType)
	{
		if (this.lockDoorList.Count <= 0)
		{
			return;
		}
		bool breakFlag = false;
		for (int n=this.lockDoorList.Count - 1; n>=0; n--)
		{
			if (this.lockDoorList[n] == null || this.lockDoorList[n].lockType != lockType)
			{
				continue;
			}
			if (lockType == LockDoor.LockType.Key)
			{
				for (int n2=0, nMax2=this.lockDoorList[n].doorBlockList.Count; n2<nMax2; n2++)
				{
					if (this.lockDoorList[n].doorBlockList[n2] == null)
					{
						continue;
					}
					if (keyBlock == this.lockDoorList[n].doorBlockList[n2])
					{
						this.ChangeLockDoorFlag(this.lockDoorList[n], false);
						
						this.lockDoorList[n].gameObject.SetActive(false);
						this.lockDoorList.Remove(this.lockDoorList[n]);
						breakFlag = true;
						break;
					}
				}
			}
			else if (lockType == LockDoor.LockType.Score)
			{
				if (score < this.lockDoorList[n].needScore)
				{
					continue;
				}
				
				this.ChangeLockDoorFlag(this.lockDoorList[n], false);
				
				this.lockDoorList[n].gameObject.SetActive(false);
				this.lockDoorList.Remove(this.lockDoorList[n]);
				breakFlag = true;
			}
		}
		if (breakFlag)
		{
			for (int n=0, nMax=this.lockDoorList.Count; n<nMax; n++)
			{
				if (this.lockDoorList[n] == null)
				{
					continue;
				}
				this.ChangeLockDoorFlag(this.lockDoorList[n], true);
			}
		}
	}
	
	/// <summary>
	/// クローバーセット
	/// </summary>
	void SetClover(Block block, int cloverNum)
	{
		// The clover is placed only when a template exists. The cell becomes a Clover type, and
		// the clone sits beside the block's sprite, set up with the count and number of colours.
		if (this._cloverBase != null)
		{
			this.cloverNeed++;
			block.SetType((int)Type.Clover);
			Clover clover = (Clover)UnityEngine.GameObject.Instantiate(this._cloverBase);
			clover.gameObject.SetActive(true);
			clover.transform.parent = block.sprite.transform.parent;
			clover.transform.localPosition = this._cloverBase.transform.localPosition;
			clover.transform.localScale = this._cloverBase.transform.localScale;
			clover.transform.localEulerAngles = this._cloverBase.transform.localEulerAngles;
			clover.InitClover(cloverNum, this.blockColorTotal, block.sprite, this, block);
			block.clover = clover;
		}
	}

	/// <summary>
	/// Door cell plus the number of lock doors covering it.
	/// </summary>
	[Serializable]
	public class DoorBlock
	{
		public Block block;
		public int refNum;
		public DoorBlock(Block block, int refNum)
		{
			this.block = block;
			this.refNum = refNum;
		}
	}
	/// <summary>
	/// A registered row, column or ring. block is its anchor or centre, moveX picks row versus
	/// column (or the ring direction), and move is the direction for lines or the radius for rings.
	/// </summary>
	public class LineBlock
	{
		public Block block;
		public bool moveX;
		public int move = -1;

		public LineBlock (Block block, bool moveX, int move)
		{
			this.block = block;
			this.moveX = moveX;
			this.move = move;
		}
	}
}
