/*
 * Drives one sprite cat through a chain of motions. The catMotion table, indexed by MotionType,
 * gives each motion its frames, frame interval, duration, looping and follow-up. SetMoveAction
 * attaches a per-frame delegate for the active motion. Update cycles frames, runs that delegate,
 * item updates and the heart effect, or follows the touch while the cat is held. When a motion
 * ends its follow-up starts; from None the cat tries food, bed, board, dangle toy, ball, slide,
 * stand and sofa in turn, otherwise a random idle motion. Taps stroke the cat and a held press
 * catches it; strokes and meals feed saved counters, achievements and love state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CatManager : MonoBehaviour
{
    /// <summary>
    /// Stroke total shared by every cat instance. SetStroke increments it before passing it to the
    /// stroke achievement check.
    /// </summary>
    public static int StrokeNum = -1;
    /// <summary>
    /// Meal total shared by every instance. CheckEat increments it before passing it to the eat
    /// achievement check.
    /// </summary>
    public static int EatNum = -1;
    public CageManager cageManager;
    public UIPanel panel;
    public UISprite catSprite;
    public UISprite heartSprite;
    public BoxCollider boxCollider;
    public Camera camera;
    [SerializeField]
    private GameObject catScale;
    /// <summary>
    /// Object that receives the uniform scale. It falls back to this cat's own GameObject when
    /// nothing was assigned in the inspector.
    /// </summary>
    public GameObject CatScale {
        get {
            if (catScale == null) {
                catScale = gameObject;
            }
            return catScale;
        }
    }
    public const int CatMax = 39;
    /// <summary>
    /// catNo selects the atlas and the sprite name prefix; catNo together with identityNo
    /// identifies the saved cat record in the data and item calls.
    /// </summary>
    public int catNo = 3;
    public int identityNo = 3;
    /// <summary>
    /// When set, the instance acts as an icon: Start returns at once, Update only cycles sprite
    /// frames, and a completed hold opens the status window instead of catching the cat.
    /// </summary>
    public bool iconFlag = false;
    /// <summary>
    /// Skips the scale and motion setup in Start and InitOnEnable, and the height-based depth
    /// adjustment in UpdateMove.
    /// </summary>
    public bool moveIconFlag = false;
    /// <summary>
    /// Update puts the cat back at the position captured at the start of the frame, cancelling that
    /// frame's movement. UpdateMotionTime also skips all item checks and goes straight to a random
    /// motion.
    /// </summary>
    public bool posStopFlag = false;
    /// <summary>
    /// Marks a cat whose look is driven by animator objects. Frame cycling and the dangle hop are
    /// skipped, SetDirection flips animationScaleObject instead of the sprite, and strokes and
    /// meals are not counted.
    /// </summary>
    public bool animationFlag = false;
    public GameObject animationScaleObject;
    public GameObject animationNormalObject;

    // 愛情度がMAXになったねこちゃんの数
    public static int LoveMaxNum;
    // ねこちゃんの愛情度、撫での最大撫で数
    public const int StrokeLoveNum = 10000;
    // ねこちゃんの愛情度、食事の最大食事数
    public const int EatLoveNum = 500;
    // ユーザーが疲れるまでの撫で数
    public const int StrokeTiredNum = 500;
    // ねこちゃんの撫で総数
    public int thisStrokeNum = 0;
    // ねこちゃんの食事総数
    public int thisEatNum = 0;
    // ねこちゃん愛情度MAXフラグ
    public bool loveMax = false;

    /// <summary>
    /// The integer value of each member is its index into catMotion, so order matters. The members
    /// from None up to Max form the pool for ChangeMotionRandom and ChangeMotionNext. RandomType
    /// only serves as a nextMotionType marker that means "pick a new motion" in UpdateMotionTime.
    /// </summary>
    public enum MotionType
    {
        Stroke,
        //なでなで
        Eat,
        //餌を食べる
        WakeUp,
        //寝てるネコにタッチした時、起きる
        Tail,
        //尻尾を振り振り
        UnderJump,
        //下ジャンプ
        TopJump,
        //上ジャンプ
        NailWall,
        //壁に爪とぎ
        Back,
        //ネコ後ろ向き
        Down,
        //ばたんきゅー
        Angry,
        //爪とぎ途中にタッチされた時
        NailBoard,
        //ボードに爪とぎ
        TouchWalk,
        //タッチした場所へ歩く
        TouchRun,
        //タッチした場所へ走る
        Ball,
        // ボールをなでなで
        SeeBall,
        // ボールを見る
        ChaseBall,
        //ボールを追いかける
        Slide,
        //滑り台を滑る
        Stand,
        //スタンドで遊ぶ
        Sofa,
        //ソファで遊ぶ
        Catch,
        //摘まれてる
        None,
        //立ってるだけ
        Look,
        //きょろきょろ
        Walk,
        //歩く
        Run,
        //走る
        Sleep,
        //寝る
        Licking,//舐める
        /// <summary>
        /// Count of real motions. A new motion must go before it, with a catMotion entry at the
        /// same position.
        /// </summary>
        Max,
        RandomType,
    }
    /// <summary>
    /// The current motion. It selects the catMotion entry that every update, sprite and timing
    /// method reads.
    /// </summary>
    [HideInInspector]
    public MotionType motionType = MotionType.None;

    /// <summary>
    /// Entries are read by position, so they must stay in step with MotionType: 26 entries, Stroke
    /// first and Licking last. Each instance builds its own list. The MoveAction delegates, and the
    /// motionTime values that CheckDangleToy and SetTouchVelocityBall overwrite, therefore affect
    /// only this cat.
    /// </summary>
    protected List<Motion> catMotion = new List<Motion>() {
        new Motion() {
            motionName = "なでなで",
            changeTime = 0.25f,
            motionTime = 1f,
            motionTimeRandom = false,
            loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"_4", "_5"}
        },
        new Motion() {
            motionName = "食べる",
            changeTime = 0.25f,
            motionTime = 2.5f,
            motionTimeRandom = true,
            loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"_8", "_9"}
        },
        new Motion() {
            motionName = "起きる",
            changeTime = 0.5f,
            motionTime = 0.5f,
            motionTimeRandom = true,
            loop = false,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"_12" }
        },
        new Motion() {
            motionName = "尻尾ふりふり",
            changeTime = 0.5f,
            motionTime = 2f,
            motionTimeRandom = true,
            loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"_13", "_14"}
        },
        new Motion() {
            motionName = "下ジャンプ",
            changeTime = 0.5f,
            motionTime = 1f,
            motionTimeRandom = true,
            loop = false,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"_15" }
        },
        new Motion() {
            motionName = "上ジャンプ",
            changeTime = 0.5f,
            motionTime = 1f,
            motionTimeRandom = true,
            loop = false,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"_16" }
        },
        new Motion() {
            motionName = "壁に爪とぎ",
            changeTime = 0.25f,
            motionTime = 2f,
            motionTimeRandom = false,
            loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"_17", "_18" }
        },
        new Motion() {
            motionName = "後ろ向き",
            changeTime = 1f,
            motionTime = 2f,
            motionTimeRandom = true,
            loop = false,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"_19" }
        },
        new Motion() {
            motionName = "ばたんきゅー",
            changeTime = 0.5f,
            motionTime = 1f,
            motionTimeRandom = true,
            loop = false,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"_20" }
        },
        new Motion() {
            motionName = "怒る",
            changeTime = 0.5f,
            motionTime = 1f,
            motionTimeRandom = true,
            loop = false,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"_21" }
        },
        new Motion() {
            motionName = "ボードに爪とぎ",
            changeTime = 0.4f,
            motionTime = 2f,
            motionTimeRandom = true,
            loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"_25", "_26" }
        },
        new Motion() {
            motionName = "タッチされた場所へ歩く",
            changeTime = 0.5f,
            motionTime = 1.5f,
            motionTimeRandom = false,
            loop = true,
            nextMotionType = MotionType.Stroke,
            spriteNameList = new List<string>() {"_2", "_3"}
        },
        new Motion() {
            motionName = "タッチされた場所へ走る",
            changeTime = 0.125f,
            motionTime = 1.5f,
            motionTimeRandom = false,
            loop = true,
            nextMotionType = MotionType.Stroke,
            spriteNameList = new List<string>() {"_6", "_7"}
        },
        new Motion() {
            motionName = "ボールをなでなで",
            changeTime = 0.25f,
            motionTime = 2f,
            motionTimeRandom = false,
            loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"_25", "_26" }
        },
        new Motion() {
            motionName = "ボールを見てる",
            changeTime = 0.5f,
            motionTime = 2f,
            motionTimeRandom = false,
            loop = true,
            nextMotionType = MotionType.SeeBall,
            spriteNameList = new List<string>() {"_4", "_5"}
        },
        new Motion() {
            motionName = "ボールを追いかける",
            changeTime = 0.125f,
            motionTime = 1.5f,
            motionTimeRandom = false,
            loop = true,
            nextMotionType = MotionType.Ball,
            spriteNameList = new List<string>() {"_6", "_7"}
        },
        new Motion() {
            motionName = "滑り台を滑る",
            changeTime = 4f,
            motionTime = 4f,
            motionTimeRandom = false,
            loop = false,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"" }
        },
        new Motion() {
            motionName = "スタンドで遊ぶ",
            changeTime = 1f,
            motionTime = 2f,
            motionTimeRandom = false,
            loop = false,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"" }
        },
        new Motion() {
            motionName = "ソファで遊ぶ",
            changeTime = 1f,
            motionTime = 5f,
            motionTimeRandom = false,
            loop = false,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"" }
        },

        new Motion() { //Catch
            motionName = "掴まれとる",
            changeTime = 1f,
            motionTime = 0f,
            motionTimeRandom = false,
            loop = false,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"_22" }
        },
        new Motion() { //None
            motionName = "立ち姿",
            changeTime = 1f,
            motionTime = 2f,
            motionTimeRandom = true,
            loop = false,
            nextMotionType = MotionType.RandomType,
            spriteNameList = new List<string>() {"_1" }
        },
        new Motion() { //Look
            motionName = "きょろきょろ",
            changeTime = 1f,
            motionTime = 2f,
            motionTimeRandom = true,
            loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"_2" }
        },
        new Motion() { //Walk
            motionName = "歩く",
            changeTime = 0.5f,
            motionTime = 1f,
            motionTimeRandom = true,
            loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"_2", "_3" }
        },
        new Motion() { //Run
            motionName = "走る",
            changeTime = 0.125f,
            motionTime = 1f,
            motionTimeRandom = true,
            loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"_6", "_7" }
        },
        new Motion()  {//Sleep
            motionName = "眠る",
            changeTime = 0.75f,
            motionTime = 9f,
            motionTimeRandom = true,
            loop = true,
            nextMotionType = MotionType.WakeUp,
            spriteNameList = new List<string>() {"_10", "_11" }
        },
        new Motion()  {//Licking
            motionName = "ぺろぺろ",
            changeTime = 0.5f,
            motionTime = 2f,
            motionTimeRandom = true,
            loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {"_23", "_24" }
        },
    };
    /// <summary>
    /// Exposes the same list object, not a copy, so changes through it alter this cat's motions.
    /// </summary>
    public List<Motion> CatMotion {
        get {
            return catMotion;
        }
    }
    /// <summary>
    /// Builds a numbered image name; for example, catNo 3 and imageNo 1 give "cat3_1".
    /// </summary>
    public static string GetImageName(int catNo, int imageNo) {
        return ImageName + catNo + "_" + imageNo;
    }
    public const string ImageName = "cat";
    /// <summary>
    /// Frame position within the current motion's spriteNameList. ChangeSprite indexes with it, so
    /// it must stay below that list's count.
    /// </summary>
    public int spriteIndex = 0;
    /// <summary>
    /// Duration of the current motion after SetMoveAction has added any random extension.
    /// </summary>
    public float motionTime = 0f;
    /// <summary>
    /// Seconds spent in the current motion. UpdateMove advances it only while a MoveAction is set,
    /// and Init resets it.
    /// </summary>
    public float motionTimer = 0f;
    /// <summary>
    /// Sub-interval timer for the periodic steps in UpdateLook, UpdateEat and UpdateBoardNail.
    /// </summary>
    public float motionDeltaTimer = 0f;
    /// <summary>
    /// motionTimer as it was before this frame's increment. UpdateWalkRun uses it to shorten the
    /// final step.
    /// </summary>
    public float prevMotionTimer = 0f;
    /// <summary>
    /// Time since the last frame change. It is set equal to changeTime to freeze a non-looping
    /// motion on its last frame.
    /// </summary>
    public float changeTimer = 0f;
    /// <summary>
    /// Units per second used by UpdateWalkRun. SetRandomVelocity, SetTouchVelocity or
    /// SetTouchVelocityBall set it before the moving motion starts.
    /// </summary>
    public Vector3 velocity;
    /// <summary>
    /// True while the cat is held. Update then follows the touch instead of running motions.
    /// </summary>
    public bool catchFlag = false;
    /// <summary>
    /// These flags mirror the current motion and are set in SetMoveAction, so the cage and other
    /// cats can see what this cat is doing. bedSleepFlag is the exception: only CheckSleep sets it,
    /// and it is cleared once the motion leaves Sleep and WakeUp.
    /// </summary>
    public bool bedSleepFlag = false;
    public bool boardNailFlag = false;
    public bool dangleToyFlag = false;
    public bool ballFlag = false;
    public bool ballSeeFlag = false;
    public bool slideFlag = false;
    public bool standFlag = false;
    public bool sofaFlag = false;
    /// <summary>
    /// Elapsed time of the hop on the dangle toy, clamped to the toy's shakeTime in
    /// UpdateDangleJump.
    /// </summary>
    public float dangleJumpTimer = 0;
    /// <summary>
    /// Base depth. UpdateMove adds a height-dependent offset to it every frame.
    /// </summary>
    public float catPosZ = 0;
    private float catScaleX;
    private float catDefaultScaleX;
    private Vector3 pos;
    private Vector3 scl;
    private Vector3 beforePos;
    /// <summary>
    /// Largest random extension of a motion, as a fraction of its table duration.
    /// </summary>
    private const float RandomMotionTimeRatio = 0.5f;
    private const float MaxSpeedX = 25f;
    private const float MaxSpeedY = 25f;
    /// <summary>
    /// Minimum speed per axis for random walks. SetRandomVelocity pushes each random component away
    /// from zero by this amount.
    /// </summary>
    private const float MinSpeedX = 25f;
    private const float MinSpeedY = 25f;
    /// <summary>
    /// Touch targets farther than this distance make the cat run instead of walk.
    /// </summary>
    private const float DistanceRun = 300f;
    /// <summary>
    /// Number of facing flips UpdateLook aims for within one Look motion.
    /// </summary>
    private const float LookNum = 4f;
    /// <summary>
    /// Depth range that UpdateMove spreads across the cage height.
    /// </summary>
    public const float DepthMax = 100f;
    private Touch touch;

    /// <summary>
    /// Uniform size factor. Assign it through the scale property so the transform, half-width and
    /// collider are recomputed; writing this field directly does none of that.
    /// </summary>
    public float Scale = 1f;
    public float scale {
        set {
            Scale = value;
            SetDefaultScale();
        }
        get {
            return Scale;
        }
    }

    /// <summary>
    /// Half-width of the cage used by InitWall. UpdateSlide also uses it as the speed of the last
    /// slide phase, in units per second.
    /// </summary>
    public const float WallX = 240f;

    /// <summary>
    /// Half-height of the cage used by InitWall and by the depth formula in UpdateMove.
    /// </summary>
    public const float WallY = 400f;

    /// <summary>
    /// Margin below the top wall. InitWall adds 16 to it for cats smaller than scale 1.
    /// </summary>
    public const float WallYTopGap = 100f;
    /// <summary>
    /// The only wall margin that is not constant, so it can be set per instance before InitWall
    /// reads it.
    /// </summary>
    [HideInInspector]
    public float WallYUnderGap = 100f;

    /// <summary>
    /// Wall values that CheckCollisionWall actually uses. They keep their current values until an
    /// InitWall overload assigns them.
    /// </summary>
    private float wallX;
    private float wallY;
    private float wallYTopGap;
    private float wallYUnderGap;
    /// <summary>
    /// Half of the scaled sprite width, the distance kept between the cat's centre and the side
    /// walls.
    /// </summary>
    public float catScaleHalf = 0;
    /// <summary>
    /// Turns off all wall clamping in CheckCollisionWall.
    /// </summary>
    public bool nonWall = false;

    private void Awake()
    {
    }

    // Use this for initialization
    private void Start()
    {
        // Icons skip the cage setup; InitOnEnable already prepared them.
        if (iconFlag) {
            return;
        }

        // Start runs after the first OnEnable, where a cage cat was reset to None. Here it is
        // rolled into a random motion and then clamped inside the walls.
        ChangeAtlas(catNo, identityNo);
        if (!moveIconFlag) {
            SetDefaultScale();
            motionType = MotionType.None;
            ChangeMotionRandom();
        }
        // The parameterless InitWall assigns walls only in the Cage scene. The clamp below uses
        // whatever wall values are present.
        InitWall();
        CheckCollisionWall();
    }

    private void OnEnable()
    {
        InitOnEnable();
    }

    /// <summary>
    /// Runs on every enable. Icons reload their atlas and scale, then start in None (animator mode)
    /// or a random motion. Cage cats are released from any catch and reset to None. Both kinds then
    /// take their base depth.
    /// </summary>
    public void InitOnEnable()
    {
        if (iconFlag) {
            ChangeAtlas(catNo, identityNo);
            if (!moveIconFlag) {
                SetDefaultScale();

                if (animationFlag) {
                    ChangeMotion(MotionType.None);
                } else {
                    ChangeMotionRandom();
                }
            }
        } else {
            if (!moveIconFlag) {
                InitStationary();
            }
        }
        SetDefaultPosZ();
    }

    /// <summary>
    /// The base depth comes from the cage's catBase when a cage is linked, otherwise from the cat's
    /// own local z.
    /// </summary>
    private void SetDefaultPosZ() {
        if (cageManager != null) {
            catPosZ = cageManager.catBase.transform.localPosition.z;
        } else {
            catPosZ = gameObject.transform.localPosition.z;
        }
    }

    /// <summary>
    /// The sprite width is cached on the first call only, while the field is still zero, so later
    /// width changes do not shift the base. Example: width 100 at scale 0.8 gives catScaleHalf 40.
    /// </summary>
    public void SetDefaultScale()
    {
        if (catDefaultScaleX == 0f) {
            catDefaultScaleX = catSprite.width;
        }
        catScaleX = catDefaultScaleX;
        scl = Vector3.one * scale;
        CatScale.transform.localScale = scl;
        catScaleHalf = (catDefaultScaleX * scale) * 0.5f;

        // For icons the collider side is the base width divided by scale. Width 100 at scale 0.5
        // gives a 200 by 200 box with zero depth, which the 0.5 scale on CatScale brings back to
        // 100 when the collider sits under it.
        if (boxCollider != null && iconFlag) {
            scl = Vector3.one * (catDefaultScaleX / scale);        
            scl.z = 0f;
            boxCollider.size = scl;
        }
    }

    /// <summary>
    /// Restarting the same motion keeps the current frame and frame timer, so the animation does
    /// not jump; only a different motion starts at frame 0. SetMoveAction runs last because it
    /// reads the new motionType.
    /// </summary>
    private void Init(bool differentMotion)
    {
        motionTimer = 0f;

        if (differentMotion) {
            spriteIndex = 0;
            changeTimer = 0f;
        }
        ChangeSprite();

        SetMoveAction();
    }

    public UISprite exclamationSprite;
    public TweenPosition exclamationTweenPosition;

    public void Update()
    {
        // Keeps animationNormalObject at unit scale with the same horizontal sign as
        // animationScaleObject, which SetDirection may have flipped.
        if (animationFlag) {
            if (animationNormalObject != null && animationScaleObject != null) {
                scl = Vector3.one;
                if (animationScaleObject.transform.localScale.x < 0) {
                    scl.x = -scl.x;
                }
                animationNormalObject.transform.localScale = scl;
            }
        }

        // Captured before any movement, so posStopFlag can undo this frame's moves at the end of
        // Update.
        beforePos = gameObject.transform.localPosition;
        if (iconFlag) {
            UpdateMotion();
            return;
        } else {
            if (catchFlag) {
                UpdateCatch();
                // A held cat is never shown rotated, so any tilt left from the slide is cleared.
                gameObject.transform.localEulerAngles = Vector3.zero;
                return;
            } else {
                // UpdateMove advances the timer and runs the delegate first. UpdateSlide and
                // UpdateStand then see this frame's progress and may replace the motion before
                // frames are cycled.
                UpdateMove();
                UpdateSlide();
                UpdateStand();
                UpdateHeart();
                if (!animationFlag) {
                    UpdateMotion();
                    UpdateDangleJump();
                }

            }
        }

        if (posStopFlag) {
            gameObject.transform.localPosition = beforePos;
        }
    }

    /// <summary>
    /// Frame cycling. For Sleep (changeTime 0.75, two frames, looping), the frame alternates every
    /// 0.75 seconds. For WakeUp (one frame, not looping), after 0.5 seconds the index is clamped
    /// back to 0 and the timer freezes.
    /// </summary>
    private void UpdateMotion()
    {
        int mt = (int)motionType;
        if (changeTimer < catMotion[mt].changeTime) {
            changeTimer += Time.deltaTime;
            if (changeTimer >= catMotion[mt].changeTime) {
                spriteIndex++;
                changeTimer = 0f;
                if (spriteIndex >= catMotion[mt].spriteNameList.Count) {
                    if (catMotion[mt].loop) {
                        spriteIndex = 0;
                    } else {
                        // Holding changeTimer at changeTime makes the outer check fail, so no
                        // further frames are counted until Init resets it.
                        spriteIndex = catMotion[mt].spriteNameList.Count - 1;
                        changeTimer = catMotion[mt].changeTime;
                    }
                }
                ChangeSprite();
            }
        }
    }

    /// <summary>
    /// Restarts the current motion without resetting its frame, which re-rolls its duration and
    /// reattaches its delegate.
    /// </summary>
    public void ChangeMotion()
    {
        Init(false);
    }

    /// <summary>
    /// The motion is assigned before Init so that SetMoveAction sees it. ChangeAnimator then lets
    /// derived classes react.
    /// </summary>
    public void ChangeMotion(MotionType motionType)
    {
        bool differentMotion = (this.motionType != motionType);

        this.motionType = motionType;
        Init(differentMotion);
        ChangeAnimator();
    }

    /// <summary>
    /// Empty here; derived classes can override it to drive an animator after each motion change.
    /// </summary>
    protected virtual void ChangeAnimator() {
    }

    /// <summary>
    /// Sets the atlas for catNo from the main manager's atlas list, then redraws so the current
    /// frame uses the new atlas.
    /// </summary>
    public void ChangeAtlas(int catNo, int identityNo)
    {
        this.catNo = catNo;
        this.identityNo = identityNo;
        catSprite.atlas = MainManager.instance.catAtlasList.GetAtlas(catNo);
        ChangeSprite();
    }

    /// <summary>
    /// Takes saved stroke and meal totals and recomputes loveMax from them without touching the
    /// static counters.
    /// </summary>
    public void ChangeInfo(int strokeNum, int eatNum)
    {
        thisStrokeNum = strokeNum;
        thisEatNum = eatNum;

        loveMax = CheckLoveMax(thisStrokeNum, thisEatNum);
    }

    /// <summary>
    /// Shows a random cat from cage 0 at its saved scale. If that cage is empty, it shows cat 1
    /// with identity 0 at scale 1. Returns whether a cat was found.
    /// </summary>
    public bool ChangeCatCage()
    {
        int catNo = 1;
        int identityNo = 0;
        int cageNo = 0;
        scale = 1f;

        List<Tbl_User_Item> catList = CageManager.GetCageCats(cageNo);
        if (catList.Count > 0) {
            // The integer Range excludes its upper bound, so k is always a valid index.
            int k = UnityEngine.Random.Range(0, catList.Count);
            SetCat(catList[k], false);
            catNo = this.catNo;
            identityNo = this.identityNo;
        }

        ChangeAtlas(catNo, identityNo);

        return catList.Count > 0;
    }

    /// <summary>
    /// A null record leaves the cat unchanged and returns false.
    /// </summary>
    public bool ChangeCatCage(Tbl_User_Item cat)
    {
        if (cat == null) {
            return false;
        }
        SetCat(cat, false);
        ChangeAtlas(catNo, identityNo);
        return true;
    }

    /// <summary>
    /// Linear search of the cage list for a record whose item_id and state03 match. Null entries
    /// are skipped; an empty list gives false.
    /// </summary>
    public static bool CheckCageCat(int cageNo, int catNo, int identityNo) {
        List<Tbl_User_Item> catList = CageManager.GetCageCats(cageNo);
        for (int i = 0, size = catList.Count; i < size; i++) {
            if (catList[i] == null) {
                continue;
            }
            if (catList[i].item_id == catNo && catList[i].state03 == identityNo) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// state04 holds a percentage scale, so 80 becomes 0.8; zero or below means 1. The scale
    /// property already refreshes the transform, and change additionally reloads the atlas.
    /// </summary>
    public void SetCat(Tbl_User_Item item, bool change) {
            catNo = item.item_id;
            identityNo = item.state03;
            if (item.state04 > 0) {
                scale = item.state04 / 100f;
            } else {
                scale = 1f;
            }
            if (change) {
                ChangeAtlas(catNo, identityNo);
                SetDefaultScale();
            }
    }

    public void ChangeSprite()
    {
        // Example: catNo 3 in Stroke at frame 0 gives "cat3_4".
        catSprite.spriteName = ImageName + catNo + catMotion[(int)motionType].spriteNameList[spriteIndex];
    }

    public void ChangeMotionRandom()
    {
        // The integer Range excludes Max, so the draw is one of None, Look, Walk, Run, Sleep or
        // Licking.
        MotionType motionType = (MotionType)UnityEngine.Random.Range((int)MotionType.None, (int)MotionType.Max);//ねこちゃんのアクション
        ChangeMotion(motionType);
    }

    public void ChangeMotionNext()
    {
        // Steps through the same pool as ChangeMotionRandom, wrapping from Licking back to None.
        int motionType = (int)this.motionType + 1;
        if (motionType >= (int)MotionType.Max) {
            motionType = (int)MotionType.None;
        }
        ChangeMotion((MotionType)motionType);
    }

    protected void UpdateMove()
    {
        int mt = (int)motionType;
        if (catMotion[mt].MoveAction != null) {
            // prevMotionTimer is saved before the increment so UpdateWalkRun can size the last
            // step exactly.
            prevMotionTimer = motionTimer;
            motionTimer += Time.deltaTime;
            catMotion[mt].MoveAction();
        }
        if (!moveIconFlag) {
            pos = gameObject.transform.localPosition;
            pos.z = catPosZ;
            // Lower cats get smaller z: depth is catPosZ plus (y − 400) / 800 × 100. Example: y =
            // 250 gives catPosZ − 18.75, and y = −250 gives catPosZ − 81.25.
            pos.z += (pos.y - WallY) / (WallY * 2) * DepthMax;
            gameObject.transform.localPosition = pos;
        }
    }

    /// <summary>
    /// Prepares the motion just set: its duration, the state flags, the exit offsets for stand,
    /// sofa and slide, and the per-frame delegate.
    /// </summary>
    public void SetMoveAction()
    {
        int mt = (int)motionType;
        motionTime = catMotion[mt].motionTime;
        if (catMotion[mt].motionTimeRandom) {
            // Example: None lasts 2 seconds in the table, so the result falls between 2 and 3
            // seconds; Sleep's 9 can grow to 13.5.
            motionTime += UnityEngine.Random.Range(0, motionTime * RandomMotionTimeRatio);
        }

        boardNailFlag = motionType == MotionType.NailBoard;
        dangleToyFlag = (motionType == MotionType.NailWall);
        ballFlag = (motionType == MotionType.Ball);
        ballSeeFlag = (motionType == MotionType.SeeBall) || (motionType == MotionType.ChaseBall);
        // Leaving the bed motions ends the bed stay. Sleep and its WakeUp follow-up keep the flag.
        if (bedSleepFlag) {
            if (motionType != MotionType.Sleep && motionType != MotionType.WakeUp) {
                bedSleepFlag = false;
            }
        }
        // In animator mode, leaving the slide for anything but Slide or Angry moves the cat by a
        // fixed offset.
        if (slideFlag && animationFlag) {
            if (!(motionType == MotionType.Slide || motionType == MotionType.Angry)) {
                gameObject.transform.localPosition += new Vector3(-170, -40, 0);
            }
        }
        slideFlag = (motionType == MotionType.Slide);
        // Leaving the stand moves the cat 77 to the right and lets the cage swap the stand sprite.
        // This runs before the flag is updated so the exit is detected only once.
        if (standFlag) {
            if (motionType != MotionType.Stand) {
                gameObject.transform.localPosition += new Vector3(77, 0);
                standFlag = false;
                cageManager.ChangeStandSprite();
            }
        }
        standFlag = (motionType == MotionType.Stand);
        // Leaving the sofa moves the cat 30 down and lets the cage swap the sofa sprite, in the
        // same order as the stand case.
        if (sofaFlag) {
            if (motionType != MotionType.Sofa) {
                gameObject.transform.localPosition += new Vector3(0, -30);
                sofaFlag = false;
                cageManager.ChangeSofaSprite();
            }
        }
        sofaFlag = (motionType == MotionType.Sofa);

        // Catch, and any motion not listed, gets no delegate. Its motionTimer stays frozen, so it
        // ends only when other code changes the motion.
        switch (motionType) {
            case MotionType.WakeUp:
            case MotionType.Tail:
            case MotionType.UnderJump:
            case MotionType.TopJump:
            case MotionType.NailWall:
            case MotionType.Back:
            case MotionType.Down:
            case MotionType.Angry:
            case MotionType.Ball:
            case MotionType.SeeBall:
            case MotionType.Slide:
            case MotionType.Stand:
            case MotionType.Sofa:
            case MotionType.None:
            case MotionType.Sleep:
            case MotionType.Licking:
                catMotion[mt].MoveAction = UpdateMotionTime;
                break;
            case MotionType.Stroke:
                // HeartTweenStart reads userLife, which SetStroke sets before calling
                // ChangeMotion, so that order must be kept.
                HeartTweenStart();
                catMotion[mt].MoveAction = UpdateMotionTime;
                break;
            case MotionType.Eat:
                catMotion[mt].MoveAction = UpdateEat;
                break;
            case MotionType.NailBoard:
                catMotion[mt].MoveAction = UpdateBoardNail;
                break;
            case MotionType.Look:
                catMotion[mt].MoveAction = UpdateLook;
                break;
            case MotionType.Walk:
                catMotion[mt].MoveAction = UpdateWalkRun;
                SetRandomVelocity(1f);
                break;
            case MotionType.Run:
                catMotion[mt].MoveAction = UpdateWalkRun;
                SetRandomVelocity(4f);
                break;
            // These motions use the velocity the caller stored before ChangeMotion; no random
            // velocity is drawn.
            case MotionType.TouchWalk:
            case MotionType.TouchRun:
            case MotionType.ChaseBall:
                catMotion[mt].MoveAction = UpdateWalkRun;
                break;
            default:
                catMotion[mt].MoveAction = null;
                break;
        }
    }

    /// <summary>
    /// Each component starts in [−25, 25] and, unless exactly zero, is pushed 25 further from zero.
    /// Example: x = 10 becomes 35; for a Run at scale 1 the factor 4 gives 140 units per second.
    /// </summary>
    private void SetRandomVelocity(float multiple)
    {
        velocity = new Vector3(UnityEngine.Random.Range(-MinSpeedX, MinSpeedX), UnityEngine.Random.Range(-MinSpeedY, MinSpeedY), 0);
        if (velocity.x > 0f) {
            velocity.x += MinSpeedX;
        } else if (velocity.x < 0f) {
            velocity.x -= MinSpeedX;
        }
        if (velocity.y > 0f) {
            velocity.y += MinSpeedY;
        } else if (velocity.y < 0f) {
            velocity.y -= MinSpeedY;
        }
        velocity *= (multiple * scale);
        SetDirection(velocity.x);
    }

    /// <summary>
    /// The choice of walk or run depends on distance. The velocity covers the whole offset in the
    /// motion's table time, because Touch motions get no random extension.
    /// </summary>
    public void SetTouchVelocity(Vector3 touchPos)
    {
        touchPos.z = gameObject.transform.localPosition.z;
        float touchDistance = Vector3.Distance(touchPos, gameObject.transform.localPosition);
        pos = touchPos - gameObject.transform.localPosition;

        Debug.Log("タッチ位置 = " + touchPos);
        MotionType motionType;
        if (touchDistance > DistanceRun) {
            motionType = MotionType.TouchRun;
        } else {
            motionType = MotionType.TouchWalk;
        }
        // Example: a target 450 away chooses TouchRun, and 450 / 1.5 gives 300 units per second.
        // The cat arrives when the motion ends and then moves on to Stroke.
        velocity = pos / catMotion[(int)motionType].motionTime;
        SetDirection(velocity.x);
        ChangeMotion(motionType);
    }

    /// <summary>
    /// Runs the cat to a spot beside the ball, on the side it comes from, and hides the exclamation
    /// mark.
    /// </summary>
    public void SetTouchVelocityBall(Vector3 touchPos)
    {
        touchPos.z = gameObject.transform.localPosition.z;
        float velocityDisplacement = (touchPos.x - transform.localPosition.x) > 0 ? 1f : -1f;
        // GetGap moves the offsets halfway toward full size. At CatScale 0.6 the factor is 0.8, so
        // the target is 24 short of the ball horizontally and 40 above it.
        touchPos.x -= (BallDisplacePosX * GetGap(CatScale.transform.localScale.x, 0.5f)) * velocityDisplacement;
        touchPos.y += BallDisplacePosY * GetGap(CatScale.transform.localScale.y, 0.5f);

        pos = touchPos - gameObject.transform.localPosition;

        MotionType motionType;
        motionType = MotionType.ChaseBall;
        catMotion[(int)motionType].nextMotionType = MotionType.Ball;
        // Overwrites this cat's ChaseBall entry, so every later ChaseBall also lasts 0.3 seconds
        // and leads to Ball.
        catMotion[(int)motionType].motionTime = 0.3f;
        velocity = pos / catMotion[(int)motionType].motionTime;
        SetDirection(velocityDisplacement);
        ChangeMotion(motionType);
        SetExclamationLabel(false);
    }

    /// <summary>
    /// Maps the sprite flip to a direction sign: Nothing gives −1 and any other flip gives +1.
    /// </summary>
    public void SetDirection(UIBasicSprite.Flip flip) {
        SetDirection((flip == UIBasicSprite.Flip.Nothing) ? -1f : 1f);
    }

    /// <summary>
    /// A positive value flips the sprite horizontally, and zero or a negative value leaves it
    /// unflipped. In animator mode the sign of animationScaleObject's x is set instead, negative
    /// for positive velocity.
    /// </summary>
    public void SetDirection(float velX) {
        if (animationFlag) {
            if (animationScaleObject != null) {
                scl = animationScaleObject.transform.localScale;
                if (velX > 0) {
                    scl.x = -Mathf.Abs(scl.x);
                } else {
                    scl.x = Mathf.Abs(scl.x);
                }
                animationScaleObject.transform.localScale = scl;
            }
        } else {
            if (velX > 0) {
                catSprite.flip = UIBasicSprite.Flip.Horizontally;
            } else {
                catSprite.flip = UIBasicSprite.Flip.Nothing;
            }
        }
    }

    /// <summary>
    /// Ends the current motion once its timer reaches its duration. None, whose follow-up is
    /// RandomType, chooses a new motion; every other motion starts its fixed follow-up.
    /// </summary>
    private void UpdateMotionTime()
    {

        int mt = (int)motionType;
        if (motionTimer >= motionTime) {
            if (catMotion[mt].nextMotionType == MotionType.RandomType) {
                if (posStopFlag) {
                    ChangeMotionRandom();
                } else {
                    // The first check that succeeds starts its own motion, so the order sets
                    // priority: food, bed, board, dangle toy, ball, slide, stand, sofa. Each check
                    // only fires half the time when overlapping its item.
                    if (!CheckEat()) {
                        if (!CheckSleep()) {
                            if (!CheckNail()) {
                                if (!CheckDangleToy()) {
                                    if (!CheckBall()) {
                                        if (!CheckSlide()) {
                                            if (!CheckStand()) {
                                                if (!CheckSofa()) {
                                                    ChangeMotionRandom();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            } else {
                // The follow-up goes through ChangeMotion directly. A Stroke reached this way
                // after TouchWalk or TouchRun therefore adds no counts, which only SetStroke does.
                ChangeMotion(catMotion[mt].nextMotionType);
            }
        }
    }

    /// <summary>
    /// Flips the facing every quarter of the motion's duration. A Look lasting 2 to 3 seconds flips
    /// every 0.5 to 0.75 seconds.
    /// </summary>
    private void UpdateLook()
    {

        motionDeltaTimer += Time.deltaTime;
        if (motionDeltaTimer >= (motionTime / LookNum)) {
            if (catSprite.flip == UIBasicSprite.Flip.Nothing) {
                catSprite.flip = UIBasicSprite.Flip.Horizontally;
            } else {
                catSprite.flip = UIBasicSprite.Flip.Nothing;
            }
            motionDeltaTimer = 0f;
        }
        UpdateMotionTime();
    }

    /// <summary>
    /// Moves along velocity each frame, then clamps to the walls and checks for the motion's end.
    /// </summary>
    private void UpdateWalkRun()
    {
        pos = gameObject.transform.localPosition;
        float displaceTimeDelta = Time.deltaTime;

        // On the final frame only the remaining time is used. Example: motionTime 1.5, previous
        // timer 1.48 and current 1.51 give a step of 0.02, so total travel is exactly velocity ×
        // motionTime.
        if (motionTimer >= motionTime) {
            displaceTimeDelta = motionTime - prevMotionTimer;
        }

        pos += velocity * displaceTimeDelta;

        gameObject.transform.localPosition = pos;
        // The clamp can stop the cat short of a touch target near a wall.
        CheckCollisionWall();
        UpdateMotionTime();
    }

    /// <summary>
    /// Plays the eating sound every 0.6 seconds and ends the meal early if the bowl is picked up.
    /// </summary>
    private void UpdateEat()
    {

        motionDeltaTimer += Time.deltaTime;
        if (motionDeltaTimer >= 0.6f) {
            MainManager.instance.PlaySound(MainManager.SoundType.EatFood);
            motionDeltaTimer = 0f;
        }
        // Picking up the bowl mid-meal turns the cat angry instead of letting the meal run out.
        if (cageManager != null && cageManager.bowl != null && cageManager.bowl.stationaryMove != null && cageManager.bowl.stationaryMove.catchFlag) {
            ChangeMotion(MotionType.Angry);
        } else {
            UpdateMotionTime();
        }
    }

    /// <summary>
    /// Same pattern as UpdateEat, but for the scratch board: a sound every 0.6 seconds and anger if
    /// the board is picked up.
    /// </summary>
    private void UpdateBoardNail()
    {
        motionDeltaTimer += Time.deltaTime;
        if (motionDeltaTimer >= 0.6f) {
            MainManager.instance.PlaySound(MainManager.SoundType.EatFood);
            motionDeltaTimer = 0f;
        }
        if (cageManager != null && cageManager.board != null && cageManager.board.stationaryMove != null && cageManager.board.stationaryMove.catchFlag) {
            ChangeMotion(MotionType.Angry);
        } else {
            UpdateMotionTime();
        }
    }

    /// <summary>
    /// While held, the cat follows the first touch. It is converted through the camera to world
    /// space, then given twice the base depth in local space. With no touch the cat is released
    /// into None, and the result is clamped to the walls.
    /// </summary>
    private void UpdateCatch()
    {
        pos = Vector3.zero;
        bool touchFlag = false;
        if (Input.touchCount > 0) {
            touch = Input.GetTouch(0);
            pos= touch.position;
            touchFlag = true;
        }
        if (touchFlag) {
            gameObject.transform.position = camera.ScreenToWorldPoint(pos);
            pos = gameObject.transform.localPosition;
            pos.z = catPosZ * 2;
            gameObject.transform.localPosition = pos;
        } else {
            InitStationary();
        }
        CheckCollisionWall();
    }

    /// <summary>
    /// Assigns the fixed cage walls only when the active scene is named "Cage".
    /// </summary>
    public void InitWall() {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Cage") {
            InitWall(CatManager.WallX, CatManager.WallY, CatManager.WallYTopGap, WallYUnderGap);
        }
    }

    /// <summary>
    /// Stores the bounds and recomputes the half-width. Cats smaller than scale 1 get 16 more top
    /// margin when a top gap is used.
    /// </summary>
    public void InitWall(float wallX, float wallY, float wallYTopGap, float wallYUnderGap) {
        this.wallX = wallX;
        this.wallY = wallY;
        this.wallYTopGap = wallYTopGap;
        this.wallYUnderGap = wallYUnderGap;

        catScaleHalf = (catDefaultScaleX * scale) * 0.5f;
        if (wallYTopGap != 0 && scale < 1f) {
            this.wallYTopGap += 16f;
        }
    }

    /// <summary>
    /// Clamps the centre inside the walls. Example: wallX 240, width 100 and scale 1 give x in
    /// [−190, 190], with y from −250 up to 250 when both gaps are 100.
    /// </summary>
    public void CheckCollisionWall()
    {
        if (nonWall) {
            return;
        }

        pos = gameObject.transform.localPosition;
        if (pos.x <= -wallX + catScaleHalf) {
            pos.x = -wallX + catScaleHalf;
        } else if (pos.x >= wallX - catScaleHalf) {
            pos.x = wallX - catScaleHalf;
        }
        if (pos.y <= -wallY + catScaleHalf + wallYUnderGap) {
            pos.y = -wallY + catScaleHalf + wallYUnderGap;
        } else {
            // With a top gap, the top limit uses the unscaled half-width. A 0.5-scale cat with
            // width 100 and a 116 top gap stops at 400 − 50 − 116 = 234.
            if (wallYTopGap != 0) {
                if (pos.y >= wallY - (catDefaultScaleX / 2) - wallYTopGap) {
                    pos.y = wallY - (catDefaultScaleX / 2) - wallYTopGap;
                }
            } else {
                if (pos.y >= wallY - catScaleHalf) {
                    pos.y = wallY - catScaleHalf;
                }
            }
        }
        gameObject.transform.localPosition = pos;
    }

    /// <summary>
    /// Length of the current press; a catch starts once it reaches CatchLimit seconds.
    /// </summary>
    private float count = 0f;
    private const float CatchLimit = 0.5f;

    /// <summary>
    /// Counts a steady press toward a catch. Any blocking condition resets the count: already held,
    /// another cat held, an item held, the select window open, or the cat on the dangle toy.
    /// Holding 0.5 seconds triggers SetStationary.
    /// </summary>
    private void TouchEventStationary()
    {
        if (catchFlag || CheckCatchAll() || cageManager == null || cageManager.CheckEmptyCollisionCatch() || cageManager.CheckItemCatch() || CheckCatSelectWindowOpen() || dangleToyFlag) {
            count = 0f;
            return;
        }

        count += Time.deltaTime;
        if (count >= CatchLimit) {
            SetStationary();
        }
    }

    /// <summary>
    /// Icons ignore the window, since they live inside it.
    /// </summary>
    private bool CheckCatSelectWindowOpen()
    {
        return cageManager.CheckWindowOpen() && !iconFlag;
    }

    /// <summary>
    /// An icon opens the status window for this cat. A cage cat becomes held: half transparent and
    /// in Catch, which has no delegate, so it stays there until released.
    /// </summary>
    private void SetStationary()
    {
        count = 0f;
        if (iconFlag) {
            if (cageManager) {
                cageManager.OpenCatStatusWindow(catNo, identityNo, scale);
            }
        } else {
            catchFlag = true;
            catSprite.alpha = 0.5f;
            ChangeMotion(MotionType.Catch);
        }
    }

    /// <summary>
    /// Releases a cage cat: full opacity and back to None. Icons only reset the press count.
    /// </summary>
    private void InitStationary()
    {
        count = 0f;
        if (!iconFlag) {
            catchFlag = false;
            catSprite.alpha = 1f;
            ChangeMotion(MotionType.None);
        }
    }

    /// <summary>
    /// A press that is cancelled before the hold completes counts as a stroke for cage cats.
    /// </summary>
    private void CancelStationary()
    {
        count = 0f;
        if (!iconFlag) {
            SetStroke();
        }
    }

    /// <summary>
    /// Makes sure a disabled cat is not left held or semi-transparent.
    /// </summary>
    void OnDisable()
    {
        InitStationary();
    }

    /// <summary>
    /// A touch-down strokes the cat unless its motion blocks strokes, the cage is missing or has an
    /// empty catch, or the select window is open.
    /// </summary>
    private void TouchEventDown()
    {
        if (CheckStroke() || cageManager == null || cageManager.CheckEmptyCollisionCatch() || CheckCatSelectWindowOpen()) {
            return;
        }
        CancelStationary();
    }

    /// <summary>
    /// Movement during a touch also strokes, with the extra guards that no cat and no item is being
    /// held.
    /// </summary>
    private void TouchEventMove()
    {
        if (CheckCatchAll() || CheckStroke() || cageManager == null || cageManager.CheckEmptyCollisionCatch() || cageManager.CheckItemCatch() || CheckCatSelectWindowOpen()) {
            return;
        }
        CancelStationary();
    }

    /// <summary>
    /// Lifting the finger releases the cat into None unless a stroke-blocking motion is running or
    /// a window is open.
    /// </summary>
    private void TouchEventUp()
    {
        if (CheckStroke() || cageManager == null || cageManager.CheckEmptyCollisionCatch() || cageManager.CheckWindowOpen()) {
            return;
        }
        InitStationary();
    }

    /// <summary>
    /// True when any active cat in the cage is held; inactive cats are skipped, and no cage means
    /// false.
    /// </summary>
    public bool CheckCatchAll()
    {
        if (cageManager == null) {
            return false;
        }
        List<CatManager> catManagerList = cageManager.GetCatManagerList();
        for (int i = 0; i < catManagerList.Count; i++) {
            if (catManagerList[i].gameObject.activeInHierarchy) {
                if (catManagerList[i].catchFlag) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Whether the user still had chance points at the last stroke. It gates both the counting and
    /// the heart effect.
    /// </summary>
    private bool userLife = false;

    /// <summary>
    /// Resolves a tap. A sleeping cat wakes and an eating cat gets angry. A cat already in Stroke
    /// is left alone, so repeated taps do not count twice. Any other motion starts a counted
    /// stroke.
    /// </summary>
    private void SetStroke()
    {
        if (cageManager != null) {
            cageManager.InitStationaryNotCat();
        }

        catchFlag = false;
        catSprite.alpha = 1f;
        if (motionType == MotionType.Sleep) {
            ChangeMotion(MotionType.WakeUp);
        } else if (motionType == MotionType.Eat) {
            ChangeMotion(MotionType.Angry);
        } else if (motionType == MotionType.Stroke) {
        } else {
            // Must be set before ChangeMotion, because the Stroke setup reads it to decide on the
            // heart.
            userLife = SaveData.instance.data.chancePoint > 0;
            ChangeMotion(MotionType.Stroke);
            MainManager.instance.PlaySound(MainManager.SoundType.Stroke);
            // During a visit the stroke goes to the friend tally instead of this cat's counters.
            // In animator mode nothing is counted.
            if (VisitManager.VisitMode) {
                VisitManager.AddFriendStrokeValue(VisitManager.StrokeType.Stroke);
            } else {
                if (animationFlag) {
                } else {
                    if (userLife) {
                        StrokeNum++;
                        AchieveManager.Achieve achieve = AchieveManager.CheckAchieve(AchieveManager.AchieveType.Stroke, StrokeNum);

                        // Stores one more stroke for this cat and keeps the returned total. The
                        // love check right after relies on that updated value.
                        thisStrokeNum = SaveData.instance.oRMAccess.AddDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, (int)ORMAccess.Cat2Type.StrokeNum, 1);

                        SaveData.instance.loginStrokeNum++;
                        Debug.Log("猫ちゃんの撫で総数" + StrokeNum);
                        CheckAchieve(achieve);
                        CheckLove();
                        CheckUserStroke();

                        cageManager.PlayStrokeNum();
                    } else {
                        cageManager.OpenUserTiredMaxWindow();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Motions during which a touch does not start a stroke: stroking, anger, waking, the dangle
    /// toy, slide, stand and sofa.
    /// </summary>
    private bool CheckStroke()
    {
        if (motionType == MotionType.Stroke || motionType == MotionType.Angry || motionType == MotionType.WakeUp || motionType == MotionType.NailWall || motionType == MotionType.Slide || motionType == MotionType.Stand || motionType == MotionType.Sofa) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gate for every item check. It returns false while the cat is busy with a stroke, anger,
    /// waking, sleep, scratching, the dangle toy, eating or playground items.
    /// </summary>
    public bool CheckDoubleTouchCome() {
        if (motionType == MotionType.Stroke || motionType == MotionType.Angry || motionType == MotionType.WakeUp || motionType == MotionType.Sleep || motionType == MotionType.NailBoard || motionType == MotionType.NailWall || motionType == MotionType.Eat || motionType == MotionType.Slide || motionType == MotionType.Stand || motionType == MotionType.Sofa) {
            return false;
        }
        return true;
    }

    private bool heartFlag = false;
    private float heartTimer = 0f;
    private const float HeartAlphaInit = 1.2f;
    private const float HeartAlphaMinus = 0.5f;
    private float percentage = 0f;
    private const float HeartTime = 0.8f;
    private const float HeartMoveY = 20f;

    /// <summary>
    /// Starts the rising heart above the cat, at half the unscaled width. It is skipped while one
    /// is already running, without chance points, or without a heart sprite.
    /// </summary>
    private void HeartTweenStart()
    {

        if (heartFlag) {
            return;
        }
        if (!userLife || heartSprite == null) {
            return;
        }

        heartFlag = true;
        heartTimer = 0f;
        heartSprite.alpha = 1f;
        pos.x = 0f;
        pos.y = catScaleX / 2f;
        pos.z = heartSprite.gameObject.transform.localPosition.z;
        heartSprite.gameObject.transform.localPosition = pos;
        // iTween raises the heart by 20 over 0.8 seconds and then calls HeartTweenEnd on this
        // object.
        iTween.MoveTo(heartSprite.gameObject, iTween.Hash("y", heartSprite.gameObject.transform.localPosition.y + HeartMoveY, "time", HeartTime, "easeType", iTween.EaseType.easeOutBack, "oncomplete", "HeartTweenEnd", "oncompletetarget", gameObject, "islocal", true));
    }

    /// <summary>
    /// Hides the heart and allows the next one to start.
    /// </summary>
    private void HeartTweenEnd()
    {
        heartFlag = false;
        heartSprite.alpha = 0f;
    }

    /// <summary>
    /// Fades the heart during the tween. Alpha is 1.2 − t / 0.8 × 0.5, so it starts at 1.2, is 0.95
    /// at 0.4 seconds and 0.7 at the end, just before HeartTweenEnd hides it.
    /// </summary>
    private void UpdateHeart()
    {

        if (heartFlag) {
            heartTimer += Time.deltaTime;
            percentage = HeartAlphaInit - (heartTimer / HeartTime) * HeartAlphaMinus;
            heartSprite.alpha = percentage;
        }
    }

    /// <summary>
    /// Each item check below fires on a 50% roll once the cat overlaps the item.
    /// </summary>
    private const int EatPercentage = 50;

    /// <summary>
    /// Tries to start a meal. The cat must not be busy and the bowl must not be held but able to
    /// serve. The visible bowl must overlap the cat and the roll must pass. The cat then faces the
    /// bowl, eats, and the meal is counted like a stroke.
    /// </summary>
    private bool CheckEat()
    {
        if (!CheckDoubleTouchCome()) {
            return false;
        }
        if (cageManager == null) {
            return false;
        }

        if (cageManager.bowl.stationaryMove.catchFlag || !cageManager.bowl.CanEat()) {
            return false;
        }

        if (cageManager.bowl.itemSprite.gameObject.activeInHierarchy) {
            if (CheckCollisionRect(gameObject.transform.localPosition, boxCollider.size, cageManager.bowl.gameObject.transform.localPosition, cageManager.bowl.boxCollider.size)) {
                // The integer Range gives 0 to 99, so values below 50 are a 50% chance.
                if (UnityEngine.Random.Range(0, 100) < EatPercentage) {
                    MainManager.instance.PlaySound(MainManager.SoundType.EatFood);
                    SetDirection(cageManager.bowl.gameObject.transform.localPosition.x - gameObject.transform.localPosition.x);
                    ChangeMotion(MotionType.Eat);
                    cageManager.bowl.EatFood();

                    if (VisitManager.VisitMode) {
                        VisitManager.AddFriendStrokeValue(VisitManager.StrokeType.Eat);
                    } else {
                        if (animationFlag) {
                        } else {
                            EatNum++;
                            AchieveManager.Achieve achieve = AchieveManager.CheckAchieve(AchieveManager.AchieveType.Eat, EatNum);

                            // Stores one more meal for this cat and keeps the returned total for
                            // the love check.
                            thisEatNum = SaveData.instance.oRMAccess.AddDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, (int)ORMAccess.Cat2Type.EatNum, 1);

                            SaveData.instance.loginEatNum++;
                            Debug.Log("猫ちゃんの食事総数" + EatNum);
                            CheckAchieve(achieve);
                            CheckLove();
                        }
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Axis-aligned overlap of two boxes given by centre and size; touching edges count as
    /// overlapping. Example: centres 0 and 100 with widths 100 each meet at 50, so the result is
    /// true.
    /// </summary>
    private bool CheckCollisionRect(Vector3 pos1, Vector2 scl1, Vector3 pos2, Vector2 scl2)
    {
        if (pos1.x + scl1.x / 2 < pos2.x - scl2.x / 2
         || pos1.x - scl1.x / 2 > pos2.x + scl2.x / 2
         || pos1.y + scl1.y / 2 < pos2.y - scl2.y / 2
         || pos1.y - scl1.y / 2 > pos2.y + scl2.y / 2) {
            return false;
        }
        return true;
    }

    private const int SleepPercentage = 50;
    private const int SleepDisplacePosXMin = 10;
    private const int SleepDisplacePosYMin = 10;
    private const int SleepDisplacePosXMax = 30;
    private const int SleepDisplacePosYMax = 30;

    /// <summary>
    /// Tries to put the cat to bed when the bed is free, visible and overlapping. Stroke-blocking
    /// motions are already excluded by CheckDoubleTouchCome.
    /// </summary>
    private bool CheckSleep()
    {
        if (!CheckDoubleTouchCome()) {
            return false;
        }

        if (cageManager == null) {
            return false;
        }
        if (cageManager.bed.stationaryMove.catchFlag) {
            return false;
        }

        if (CheckStroke()) {
            return false;
        }

        if (cageManager.bed.itemSprite.gameObject.activeInHierarchy) {
            if (CheckCollisionRect(gameObject.transform.localPosition, boxCollider.size, cageManager.bed.gameObject.transform.localPosition, cageManager.bed.boxCollider.size)) {
                if (UnityEngine.Random.Range(0, 100) < SleepPercentage) {
                    pos = gameObject.transform.localPosition;
                    pos.x = cageManager.bed.gameObject.transform.localPosition.x;
                    pos.y = cageManager.bed.gameObject.transform.localPosition.y;
                    // When the cage reports a cat already sleeping on the bed, this one is shifted
                    // by 10 to 29 on each axis so the two do not sit exactly on top of each other.
                    if (cageManager.CheckBedSleepCat()) {
                        pos.x += UnityEngine.Random.Range(SleepDisplacePosXMin, SleepDisplacePosXMax);
                        pos.y += UnityEngine.Random.Range(SleepDisplacePosYMin, SleepDisplacePosYMax);
                    }
                    gameObject.transform.localPosition = pos;
                    ChangeMotion(MotionType.Sleep);
                    // Set after ChangeMotion; SetMoveAction keeps it for Sleep and WakeUp.
                    bedSleepFlag = true;
                    return true;
                }
            }
        }
        return false;
    }

    private const int DangleToyPercentage = 50;
    private const float DangleToyDisplacePosX = 90f;
    private const float DangleToyDisplacePosY = -32f;
    private Vector3 dangleJumpPos;
    public float dangleJumpPower = 50f;

    /// <summary>
    /// Puts the cat on the dangle toy. The toy must be free of other cats, not held, not shaking,
    /// and both toy objects must be active. The cat then hops for as long as the toy shakes.
    /// </summary>
    private bool CheckDangleToy() {
        if (!CheckDoubleTouchCome()) {
            return false;
        }

        if (cageManager == null) {
            return false;
        }
        if (CheckStroke()) {
            return false;
        }
        if (cageManager.CheckDangleToyCat()) {
            return false;
        }
        if (cageManager.dangleToy.stationaryMove.catchFlag) {
            return false;
        }
        if (cageManager.dangleToy.shakeFlag) {
            return false;
        }

        if (cageManager.dangleToy.dangleToyObject.activeInHierarchy && cageManager.dangleToy.toySprite.gameObject.activeInHierarchy) {
            if (CheckCollisionRect(gameObject.transform.localPosition, boxCollider.size, cageManager.dangleToy.gameObject.transform.localPosition, cageManager.dangleToy.boxCollider.size)) {
                if (UnityEngine.Random.Range(0, 100) < DangleToyPercentage) {
                    pos = gameObject.transform.localPosition;
                    // Example: width 100 at CatScale 0.8 gives gap 10. The cat sits 80 right of
                    // and 42 below the toy, and the hop power is (10 + 32) × 2 = 84; at full size
                    // it is 64.
                    float gap = GetScaleGap();
                    pos.x = cageManager.dangleToy.gameObject.transform.localPosition.x + DangleToyDisplacePosX - gap;
                    pos.y = cageManager.dangleToy.gameObject.transform.localPosition.y + DangleToyDisplacePosY - gap;
                    dangleJumpPower = (gap - DangleToyDisplacePosY) * 2f;
                    gameObject.transform.localPosition = pos;
                    dangleJumpPos = pos;
                    dangleJumpTimer = 0f;
                    // NailWall lasts exactly as long as the toy's shake. This must be set before
                    // ChangeMotion, which reads the duration.
                    catMotion[(int)MotionType.NailWall].motionTime = cageManager.dangleToy.shakeTime;
                    cageManager.dangleToy.Shake(dangleJumpPower > 0, this);
                    ChangeMotion(MotionType.NailWall);
                    SetDirection(-1f);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Half the width lost to scaling. Width 100 at CatScale 0.8 gives (100 − 80) × 0.5 = 10.
    /// </summary>
    public float GetScaleGap() {
        float half = 0.5f;
        return (catDefaultScaleX - catDefaultScaleX * CatScale.transform.localScale.x) * half;
    }

    /// <summary>
    /// Hops while on the dangle toy and drops back to None if the toy is hidden.
    /// </summary>
    private void UpdateDangleJump() {
        if (!dangleToyFlag) {
            return;
        }
        if (!cageManager.dangleToy.gameObject.activeInHierarchy) {
            ChangeMotion(MotionType.None);
            return;
        }
        if (scale < 100) {
            dangleJumpTimer += Time.deltaTime;
            if (dangleJumpTimer >= cageManager.dangleToy.shakeTime) {
                dangleJumpTimer = cageManager.dangleToy.shakeTime;
            }

            pos = gameObject.transform.localPosition;
            float rate = 0.435f;
            // Rectified sine with shakeNum hops over shakeTime. Each peak is power × 0.435, so a
            // power of 84 rises about 36.5 above the start.
            pos.y = dangleJumpPos.y + dangleJumpPower * rate * Mathf.Abs(Mathf.Sin((dangleJumpTimer / cageManager.dangleToy.shakeTime) * cageManager.dangleToy.shakeNum * Mathf.PI));
            gameObject.transform.localPosition = pos;
        }
    }

    private const int NailPercentage = 50;
    private const float NailCenterY = 55f;
    private const int NailDisplacePosXMin = 1;
    private const int NailDisplacePosYMin = 1;
    private const int NailDisplacePosXMax = 20;
    private const int NailDisplacePosYMax = 5;

    /// <summary>
    /// Puts the cat on the scratch board when it is free, not held, visible and overlapping.
    /// </summary>
    private bool CheckNail()
    {
        if (!CheckDoubleTouchCome()) {
            return false;
        }

        if (cageManager == null) {
            return false;
        }
        if (cageManager.CheckBoardNailCat()) {
            return false;
        }
        if (cageManager.board.stationaryMove.catchFlag) {
            return false;
        }

        if (CheckStroke()) {
            return false;
        }

        if (cageManager.board.itemSprite.gameObject.activeInHierarchy) {
            if (CheckCollisionRect(gameObject.transform.localPosition, boxCollider.size, cageManager.board.gameObject.transform.localPosition, cageManager.board.boxCollider.size)) {
                if (UnityEngine.Random.Range(0, 100) < NailPercentage) {
                    pos = gameObject.transform.localPosition;
                    // Uses the cat's own transform scale and the full lost width. Width 100 at
                    // scale 0.8 gives gap 20 and y = board + 55 − 8.7. Only larger-than-normal
                    // cats (negative gap) are also shifted in x.
                    float gap = catDefaultScaleX - catDefaultScaleX * transform.localScale.x;
                    float rate = 0.435f;
                    pos.x = cageManager.board.gameObject.transform.localPosition.x;
                    pos.y = cageManager.board.gameObject.transform.localPosition.y + NailCenterY - (gap * rate);
                    if (gap < 0) {
                        pos.x -= (gap * rate);
                    }
                    gameObject.transform.localPosition = pos;
                    SetDirection(-1f);
                    ChangeMotion(MotionType.NailBoard);

                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Shifts the cat by the given offset without clamping it to the walls.
    /// </summary>
    public void SetItemPos(Vector3 movePos) {
        gameObject.transform.localPosition += movePos;
    }

    private const int BallPercentage = 50;
    private const float BallDisplacePosX = 30f;
    private const float BallDisplacePosY = 50f;

    /// <summary>
    /// Starts playing with the ball when no cat already plays with it or is watching it, the ball
    /// is free, active and overlapping, and the roll passes.
    /// </summary>
    private bool CheckBall()
    {
        if (!CheckDoubleTouchCome()) {
            return false;
        }

        if (cageManager == null) {
            return false;
        }
        if (CheckStroke()) {
            return false;
        }
        if (CheckBallCat()) {
            return false;
        }
        // This check includes this cat, so a cat already watching the ball also blocks itself.
        if (CheckSeeBallCat() != null) {
            return false;
        }
        if (cageManager.ball.stationaryMove.catchFlag) {
            return false;
        }

        if (cageManager.ball.gameObject.activeInHierarchy) {
            if (CheckCollisionRect(gameObject.transform.localPosition, boxCollider.size, cageManager.ball.gameObject.transform.localPosition, cageManager.ball.boxCollider.size)) {
                if (UnityEngine.Random.Range(0, 100) < BallPercentage) {
                    pos = gameObject.transform.localPosition;
                    // The cat is placed on its own side of the ball with the same offsets as
                    // SetTouchVelocityBall, then faces the ball.
                    float velocityDisplacement = (cageManager.ball.transform.localPosition.x - transform.localPosition.x) > 0 ? 1f : -1f;
                    float x = (BallDisplacePosX * GetGap(CatScale.transform.localScale.x, 0.5f)) * velocityDisplacement;
                    float y = BallDisplacePosY * GetGap(CatScale.transform.localScale.y, 0.5f);
                    pos.x = cageManager.ball.gameObject.transform.localPosition.x - x;
                    pos.y = cageManager.ball.gameObject.transform.localPosition.y + y;
                    gameObject.transform.localPosition = pos;
                    ChangeMotion(MotionType.Ball);
                    SetDirection(velocityDisplacement);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Moves data the given fraction of the way toward 1. With data 0.6 and multiple 0.5 it gives
    /// 0.8; at full size it stays 1.
    /// </summary>
    private float GetGap(float data, float multiple) {
        return (1f - data) * multiple + data;
    }

    /// <summary>
    /// True when any active cat in the cage is in Ball; no cage means false.
    /// </summary>
    private bool CheckBallCat()
    {
        if (cageManager == null) {
            return false;
        }
        List<CatManager> catManagerList = cageManager.GetCatManagerList();
        for (int i = 0; i < catManagerList.Count; i++) {
            if (catManagerList[i].gameObject.activeInHierarchy) {
                if (catManagerList[i].ballFlag) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Turns the cat toward the ball. A cat not yet watching switches to SeeBall, whose follow-up
    /// is SeeBall itself, so it keeps watching until a chase replaces it.
    /// </summary>
    public void SetBall(Vector3 toyPos)
    {
        SetDirection(toyPos.x - transform.localPosition.x);

        if (ballSeeFlag) {
            return;
        }

        ChangeMotion(MotionType.SeeBall);
        SetExclamationLabel(true);
    }

    /// <summary>
    /// Returns the first active cat that is watching or chasing the ball, or null.
    /// </summary>
    public CatManager CheckSeeBallCat()
    {
        if (cageManager == null) {
            return null;
        }
        List<CatManager> catManagerList = cageManager.GetCatManagerList();
        for (int i = 0; i < catManagerList.Count; i++) {
            if (catManagerList[i].gameObject.activeInHierarchy) {
                if (catManagerList[i].ballSeeFlag) {
                    return catManagerList[i];
                }
            }
        }
        return null;
    }

    private const int SlidePercentage = 50;
    private const float SlideStartOffsetX = 140f;
    private const float SlideStartOffsetY = -40f;
    private const float SlideDisPosX = -170f;
    private const float SlideDisPosY = -40f;
    private const float SlideAngryDisPosY = -40f;

    /// <summary>
    /// Starts the slide when the slide is free and visible, lies to the left of the cat and
    /// overlaps it, and the roll passes.
    /// </summary>
    private bool CheckSlide() {


        if (!CheckDoubleTouchCome()) {
            return false;
        }

        if (cageManager == null) {
            return false;
        }
        if (CheckStroke()) {
            return false;
        }
        if (cageManager.slide.stationaryMove.catchFlag) {
            return false;
        }
        if (cageManager.slide.itemSprite.gameObject.activeInHierarchy) {
            if (cageManager.slide.transform.localPosition.x < transform.localPosition.x) {
                if (CheckCollisionRect(gameObject.transform.localPosition, boxCollider.size, cageManager.slide.gameObject.transform.localPosition, cageManager.slide.boxCollider.size)) {
                    if (UnityEngine.Random.Range(0, 100) < SlidePercentage) {
                        pos = gameObject.transform.localPosition;
                        pos.x = cageManager.slide.gameObject.transform.localPosition.x;
                        pos.y = cageManager.slide.gameObject.transform.localPosition.y;
                        // In sprite mode the cat starts 140 right of and 40 below the slide's
                        // position; animator mode starts at the slide itself.
                        if (!animationFlag) {
                            pos.x += SlideStartOffsetX;
                            pos.y += SlideStartOffsetY;
                        }
                        gameObject.transform.localPosition = pos;
                        SetDirection(-1f);
                        ChangeMotion(MotionType.Slide);
                        InitSlide();
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True when any active cat in the cage is on the slide.
    /// </summary>
    private bool CheckSlideCat()
    {
        if (cageManager == null) {
            return false;
        }
        List<CatManager> catManagerList = cageManager.GetCatManagerList();
        for (int i = 0; i < catManagerList.Count; i++) {
            if (catManagerList[i].gameObject.activeInHierarchy) {
                if (catManagerList[i].slideFlag) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Frame counter and timer for the walk and run frames borrowed during the slide.
    /// </summary>
    private int slideMotionindex = 0;
    private float slideMotionTimer = 0;

    /// <summary>
    /// Moves the cat through the slide by phase. If the slide is picked up or hidden, the cat turns
    /// angry, is straightened and drops 40; the Angry change clears slideFlag, so this runs once.
    /// </summary>
    private void UpdateSlide() {
        if (!slideFlag) {
            return;
        }
        if (cageManager.slide.stationaryMove.catchFlag || !cageManager.slide.itemSprite.gameObject.activeInHierarchy) {
            ChangeMotion(MotionType.Angry);
            gameObject.transform.localEulerAngles = Vector3.zero;
            gameObject.transform.localPosition += Vector3.up * SlideAngryDisPosY;
            return;
        }
        if (animationFlag) {
            return;
        }

        // Phases by elapsed fraction of the 4-second motion: climb up-left tilted for 0 to 1.2
        // seconds, walk left to 2.8, slide down-left to 3.6, then dash left at 240 per second
        // until the end.
        float motionPercentage = motionTimer / motionTime;
        if (motionPercentage >= 0.9f) {
            gameObject.transform.localPosition += Vector3.left * WallX * Time.deltaTime;
            spriteIndex = catMotion[(int)motionType].spriteNameList.Count - 1;
            ChangeSprite();
        } else if (motionPercentage >= 0.7f) {
            gameObject.transform.localPosition += Vector3.down * 120f * Time.deltaTime;
            gameObject.transform.localPosition += Vector3.left * 120f * Time.deltaTime;
            spriteIndex = catMotion[(int)motionType].spriteNameList.Count - 1;
            ChangeSprite();
        } else if (motionPercentage >= 0.3f) {
            gameObject.transform.localPosition += Vector3.left * 60f * Time.deltaTime;
            gameObject.transform.localEulerAngles = Vector3.zero;

            // With two walk frames the index runs 1, 0, 1, 0, advancing every walk changeTime. The
            // run phase does the same at the run interval.
            spriteIndex = catMotion[(int)MotionType.Walk].spriteNameList.Count - 1 - (slideMotionindex % 2);
            catSprite.spriteName = ImageName + catNo + catMotion[(int)MotionType.Walk].spriteNameList[spriteIndex];
            if (slideMotionTimer >= catMotion[(int)MotionType.Walk].changeTime) {
                slideMotionindex++;
                slideMotionTimer = 0f;
            }
            slideMotionTimer += Time.deltaTime;
        } else {
            gameObject.transform.localPosition += Vector3.up * 60f * Time.deltaTime;
            gameObject.transform.localPosition += Vector3.left * 63f * Time.deltaTime;
            gameObject.transform.localEulerAngles = new Vector3(0f, 0f, -45f);

            spriteIndex = catMotion[(int)MotionType.Run].spriteNameList.Count - 1 - (slideMotionindex % 2);
            catSprite.spriteName = ImageName + catNo + catMotion[(int)MotionType.Run].spriteNameList[spriteIndex];
            if (slideMotionTimer >= catMotion[(int)MotionType.Run].changeTime) {
                slideMotionindex++;
                slideMotionTimer = 0f;
            }
            slideMotionTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Resets the borrowed frame counter so each slide starts on the same frame.
    /// </summary>
    private void InitSlide() {
        slideMotionTimer = 0f;
        slideMotionindex = 0;
    }

    private const int StandPercentage = 50;
    private const float StandDisPosX = 77f;
    private const float StandDisPosY = 0f;

    /// <summary>
    /// Puts the cat on the stand when no other cat is on it, it is free, visible and overlapping,
    /// and the roll passes. In animator mode the cage swaps the stand sprite at once.
    /// </summary>
    private bool CheckStand() {
        if (!CheckDoubleTouchCome()) {
            return false;
        }

        if (cageManager == null) {
            return false;
        }
        if (cageManager.CheckStandCat()) {
            return false;
        }
        if (CheckStroke()) {
            return false;
        }
        if (cageManager.stand.stationaryMove.catchFlag) {
            return false;
        }
        if (cageManager.stand.itemSprite.gameObject.activeInHierarchy) {
            if (CheckCollisionRect(gameObject.transform.localPosition, boxCollider.size, cageManager.stand.gameObject.transform.localPosition, cageManager.stand.boxCollider.size)) {
                if (UnityEngine.Random.Range(0, 100) < StandPercentage) {
                    pos = gameObject.transform.localPosition;
                    pos.x = cageManager.stand.gameObject.transform.localPosition.x;
                    pos.y = cageManager.stand.gameObject.transform.localPosition.y;
                    gameObject.transform.localPosition = pos;
                    SetDirection(-1f);
                    ChangeMotion(MotionType.Stand);
                    if (animationFlag) {
                        cageManager.ChangeStandSprite();
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// If the stand is picked up or hidden, the cat turns angry and is straightened. The exit
    /// offset is applied by SetMoveAction during that change.
    /// </summary>
    private void UpdateStand() {
        if (!standFlag) {
            return;
        }
        if (cageManager.stand.stationaryMove.catchFlag || !cageManager.stand.itemSprite.gameObject.activeInHierarchy) {
            ChangeMotion(MotionType.Angry);
            gameObject.transform.localEulerAngles = Vector3.zero;
            return;
        }
    }

    private const int SofaPercentage = 50;
    private const float SofaDisPosX = 0f;
    private const float SofaDisPosY = -30f;

    /// <summary>
    /// Puts the cat on the sofa under the same conditions as the stand, with the cage swapping the
    /// sofa sprite in animator mode.
    /// </summary>
    private bool CheckSofa() {
        if (!CheckDoubleTouchCome()) {
            return false;
        }

        if (cageManager == null) {
            return false;
        }
        if (cageManager.CheckSofaCat()) {
            return false;
        }
        if (CheckStroke()) {
            return false;
        }
        if (cageManager.sofa.stationaryMove.catchFlag) {
            return false;
        }
        if (cageManager.sofa.itemSprite.gameObject.activeInHierarchy) {
            if (CheckCollisionRect(gameObject.transform.localPosition, boxCollider.size, cageManager.sofa.gameObject.transform.localPosition, cageManager.sofa.boxCollider.size)) {
                if (UnityEngine.Random.Range(0, 100) < SofaPercentage) {
                    pos = gameObject.transform.localPosition;
                    pos.x = cageManager.sofa.gameObject.transform.localPosition.x;
                    pos.y = cageManager.sofa.gameObject.transform.localPosition.y;
                    gameObject.transform.localPosition = pos;
                    // The cat has just been placed at the sofa's x, so the argument is 0 and
                    // SetDirection takes its non-positive branch.
                    SetDirection(cageManager.sofa.gameObject.transform.localPosition.x - gameObject.transform.localPosition.x);
                    ChangeMotion(MotionType.Sofa);
                    if (animationFlag) {
                        cageManager.ChangeSofaSprite();
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Shows the exclamation mark, restarting its position tween, or hides it. Without a sprite
    /// nothing happens.
    /// </summary>
    public void SetExclamationLabel(bool disp) {

        if (exclamationSprite == null) {
            return;
        }

        if (disp) {
            if (exclamationTweenPosition != null) {
                exclamationTweenPosition.ResetToBeginning();
                exclamationTweenPosition.PlayForward();
            }
            exclamationSprite.alpha = 1f;
        } else {
            exclamationSprite.alpha = 0f;
        }
    }

    /// <summary>
    /// Unlocks an achievement reward only when one was returned with a positive item count and a
    /// cage is linked.
    /// </summary>
    private void CheckAchieve(AchieveManager.Achieve achieve)
    {
        if (achieve != null) {
            if (achieve.itemNum > 0) {
                if (cageManager != null) {
                    cageManager.unlockManager.UnlockAchieve(achieve.itemCategory, achieve.itemId, achieve.itemNum);
                }
            }
        }
    }

    //愛情度の最大値を所得チェック
    private void CheckLove()
    {
        // Latched per cat: once loveMax is true it is never recounted. Each cat therefore raises
        // LoveMaxNum once and lights its love mark in every matching icon of the select window.
        if (loveMax == false) {
            loveMax = CheckLoveMax(thisStrokeNum, thisEatNum);
            if (loveMax) {
                Debug.Log("愛情度がMAXになった！ " + LoveMaxNum + " → " + (LoveMaxNum + 1));
                LoveMaxNum++;
                AchieveManager.Achieve achieve = AchieveManager.CheckAchieve(AchieveManager.AchieveType.Love, LoveMaxNum);
                CheckAchieve(achieve);

                for (int i = 0, size = cageManager.catSelectWindow.catIconList.Count; i < size; i++) {
                    if (cageManager.catSelectWindow.catIconList[i] == null) {
                        continue;
                    }
                    if (cageManager.catSelectWindow.catIconList[i].catManager.catNo == catNo && cageManager.catSelectWindow.catIconList[i].catManager.identityNo == identityNo) {
                        cageManager.catSelectWindow.catIconList[i].loveSprite.gameObject.SetActive(true);
                    }
                }

            }
        }
    }

    //愛情度全部MAXになったかチェックする関数
    public static bool CheckLoveMax(int strokeNum, int eatNum)
    {
        // Both totals must reach their caps, 10000 strokes and 500 meals; either one short gives
        // false.
        if (strokeNum < CatManager.StrokeLoveNum) {
            return false;
        }
        if (eatNum < CatManager.EatLoveNum) {
            return false;
        }

        return true;
    }

    //愛情度ゲージの更新度を撫で値、食べる値から所得
    public static float CheckLoveFillAmount(int strokeNum, int eatNum)
    {
        // Each total is capped and contributes half of the gauge. Example: 5000 strokes and 500
        // meals give 0.25 + 0.5 = 0.75, and 20000 strokes with 100 meals give 0.5 + 0.1 = 0.6.
        float fillAmount = 0f;
        if (strokeNum > CatManager.StrokeLoveNum) {
            strokeNum = CatManager.StrokeLoveNum;
        }
        if (eatNum > CatManager.EatLoveNum) {
            eatNum = CatManager.EatLoveNum;
        }
        fillAmount += (((float)strokeNum / (float)CatManager.StrokeLoveNum) * 0.5f);
        fillAmount += (((float)eatNum / (float)CatManager.EatLoveNum) * 0.5f);
        return fillAmount;
    }

    public void CheckUserStroke() {
        // Every 500 user strokes cost one chance point and show the tired window. A count of 503
        // drops to 3; only one deduction happens per call.
        if (SaveData.instance.data.strokeNum >= StrokeTiredNum) {
            SaveData.instance.data.strokeNum -= StrokeTiredNum;
            SaveData.instance.data.chancePoint--;
            cageManager.OpenUserTiredWindow();
        }
    }

    /// <summary>
    /// One row of the motion table: frame names, timing, looping and follow-up, plus the per-frame
    /// delegate that SetMoveAction assigns.
    /// </summary>
    [Serializable]
    public class Motion
    {
        public string motionName;
        /// <summary>
        /// Seconds each frame is shown.
        /// </summary>
        public float changeTime;
        /// <summary>
        /// Base duration in seconds before any random extension; 0 for Catch, which has no delegate
        /// to end it.
        /// </summary>
        public float motionTime;
        /// <summary>
        /// When true, SetMoveAction extends the duration by up to half again.
        /// </summary>
        public bool motionTimeRandom;
        /// <summary>
        /// Looping motions wrap to the first frame; others stop on the last.
        /// </summary>
        public bool loop;
        /// <summary>
        /// Motion started when this one ends; RandomType means choose via the item checks or a
        /// random draw.
        /// </summary>
        public MotionType nextMotionType;
        public List<string> spriteNameList;
        /// <summary>
        /// Called every frame by UpdateMove while set; null means the motion never ends by itself.
        /// </summary>
        public Action MoveAction;
        public Animator animator;
    }
}
