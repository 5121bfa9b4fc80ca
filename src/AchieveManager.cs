/*
 * Builds and drives a scrolling achievement list: thirteen static tables of milestones, each with
 * a reward and an ascending threshold, are checked against live progress counters and a per-type
 * saved id that marks how many milestones of that type have been claimed. CreateAchieve flattens
 * the reachable entries into achieveAllDirect, ordered as claimable, then unmet, then claimed, and
 * clones up to twenty row frames from a template. Switch then recycles those frames as the panel
 * scrolls, moving a row that leaves one edge to the other edge and rewriting every frame from
 * topIndex onward. Start and Update only do this work in the scene named Cage, and InitClipRange
 * must run before InitPanel so there is a clip range to restore.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchieveManager : MonoBehaviour
{
    /// <summary>
    /// The ordinal of each value is used as an index into AchieveAll, so the order here must match
    /// that list; Max equals the number of real types and is the loop bound in
    /// CreateAchieveFrameListAll.
    /// </summary>
    public enum AchieveType
    {
        Stroke,
        Eat,
        Love,
        LoginDay,
        CatNum,
        StageNum,
        StageClear,
        StageGameOver,
        ItemUse,
        Level,
        PlayTime,
        Badge,
        CatCapacity,
        Max,
    }
    /// <summary>
    /// Row states as CreateAchieveFrameListType filters them: Visible means the threshold is not
    /// yet met, Clear means it is met but its reward is unclaimed (saved id equals the entry id),
    /// Get means it is met and already claimed (entry id below saved id).
    /// </summary>
    public enum AchieveState
    {
        Visible,
        Clear,
        Get,
    }

    /// <summary>
    /// データ
    /// </summary>
    [System.Serializable]
    public class Achieve
    {
        /// <summary>
        /// Equals the entry's index in its list; the saved id per type is compared against it to
        /// decide which rows exist and which are claimed.
        /// </summary>
        public int id;
        public AchieveType achieveType;
        /// <summary>
        /// Passed with itemId to BuyDiamondWindow.SetSpriteName to pick the reward icon; the Cat
        /// category also gets a silhouette treatment in SetAchieveFrameContents.
        /// </summary>
        public BuyDiamondWindow.Category itemCategory;
        public int itemId;
        /// <summary>
        /// Reward amount, shown on the row as "x" followed by this number.
        /// </summary>
        public int itemNum;
        /// <summary>
        /// Progress value needed; within every table the thresholds rise with the id, which
        /// CheckAchieve relies on to stop early.
        /// </summary>
        public int conditionNum;

        public Achieve(int id, AchieveType achieveType, BuyDiamondWindow.Category itemCategory, int itemId, int itemNum, int conditionNum)
        {
            this.id = id;
            this.achieveType = achieveType;
            this.itemCategory = itemCategory;
            this.itemId = itemId;
            this.itemNum = itemNum;
            this.conditionNum = conditionNum;
        }
    }
    /// <summary>
    /// 条件
    /// </summary>
    public static List<Achieve> StrokeAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 10),
        new Achieve(1, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 30),
        new Achieve(2, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 100),
        new Achieve(3, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 300),
        new Achieve(4, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 3, 1, 500),
        new Achieve(5, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 1000),
        new Achieve(6, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 1500),
        new Achieve(7, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 3000),
        new Achieve(8, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 5000),
        new Achieve(9, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 7500),
        new Achieve(10, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 10000),
        new Achieve(11, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 15000),
        new Achieve(12, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 25000),
        new Achieve(13, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 40000),
        new Achieve(14, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 60000),
        new Achieve(15, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 85000),
        new Achieve(16, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 115000),
        new Achieve(17, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 150000),
        new Achieve(18, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 200000),
        new Achieve(19, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 300000),
        new Achieve(20, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 400000),
        new Achieve(21, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 500000),
        new Achieve(22, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 1000000),
        new Achieve(23, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 1500000),
        new Achieve(24, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 3000000),
    };
    /// <summary>
    /// As in the stroke table, ids run from zero without gaps and thresholds only grow, so the
    /// saved id of a type can be read as the index of its next unclaimed milestone.
    /// </summary>
    public static List<Achieve> EatAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 3),
        new Achieve(1, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 10),
        new Achieve(2, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 50),
        new Achieve(3, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 100),
        new Achieve(4, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 300),
        new Achieve(5, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 1000),
        new Achieve(6, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 2000),
        new Achieve(7, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 5000),
        new Achieve(8, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 10000),
        new Achieve(9, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 30000),
    };
    /// <summary>
    /// Rewards here are cats, so their icons stay black until the threshold is reached.
    /// </summary>
    public static List<Achieve> LoveAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.Love, BuyDiamondWindow.Category.Cat, 35, 1, 1),
        new Achieve(1, AchieveType.Love, BuyDiamondWindow.Category.Cat, 36, 1, 5),
        new Achieve(2, AchieveType.Love, BuyDiamondWindow.Category.Cat, 37, 1, 15),
        new Achieve(3, AchieveType.Love, BuyDiamondWindow.Category.Cat, 38, 1, 30),
    };
    public static List<Achieve> LoginDayAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.LoginDay, BuyDiamondWindow.Category.LifeUp, 1, 3, 3),
        new Achieve(1, AchieveType.LoginDay, BuyDiamondWindow.Category.Cross, 1, 1, 7),
        new Achieve(2, AchieveType.LoginDay, BuyDiamondWindow.Category.Hammer, 1, 1, 14),
        new Achieve(3, AchieveType.LoginDay, BuyDiamondWindow.Category.Bomb, 1, 1, 30),
        new Achieve(4, AchieveType.LoginDay, BuyDiamondWindow.Category.Rainbow, 1, 1, 50),
        new Achieve(5, AchieveType.LoginDay, BuyDiamondWindow.Category.Diamond, 1, 10, 100),
    };
    public static List<Achieve> CatNumAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.CatNum, BuyDiamondWindow.Category.Bomb, 1, 1, 3),
        new Achieve(1, AchieveType.CatNum, BuyDiamondWindow.Category.Rainbow, 1, 1, 5),
        new Achieve(2, AchieveType.CatNum, BuyDiamondWindow.Category.Cross, 1, 1, 10),
        new Achieve(3, AchieveType.CatNum, BuyDiamondWindow.Category.LifeUp, 1, 3, 15),
        new Achieve(4, AchieveType.CatNum, BuyDiamondWindow.Category.Diamond, 1, 5, 20),
    };
    public static List<Achieve> StageNumAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.StageNum, BuyDiamondWindow.Category.Rainbow, 1, 1, 30),
        new Achieve(1, AchieveType.StageNum, BuyDiamondWindow.Category.Cross, 1, 1, 50),
        new Achieve(2, AchieveType.StageNum, BuyDiamondWindow.Category.LifeUp, 1, 3, 100),
        new Achieve(3, AchieveType.StageNum, BuyDiamondWindow.Category.Bomb, 1, 1, 150),
        new Achieve(4, AchieveType.StageNum, BuyDiamondWindow.Category.Diamond, 1, 5, 200),
        new Achieve(5, AchieveType.StageNum, BuyDiamondWindow.Category.Diamond, 1, 5, 250),
        new Achieve(6, AchieveType.StageNum, BuyDiamondWindow.Category.Diamond, 1, 5, 300),
    };
    public static List<Achieve> StageClearAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.StageClear, BuyDiamondWindow.Category.Cross, 1, 1, 50),
        new Achieve(1, AchieveType.StageClear, BuyDiamondWindow.Category.Bomb, 1, 1, 100),
        new Achieve(2, AchieveType.StageClear, BuyDiamondWindow.Category.Rainbow, 1, 1, 300),
        new Achieve(3, AchieveType.StageClear, BuyDiamondWindow.Category.LifeUp, 1, 3, 500),
        new Achieve(4, AchieveType.StageClear, BuyDiamondWindow.Category.Hammer, 1, 1, 1000),
    };
    public static List<Achieve> StageGameOverAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.StageGameOver, BuyDiamondWindow.Category.Hammer, 1, 1, 30),
        new Achieve(1, AchieveType.StageGameOver, BuyDiamondWindow.Category.LifeUp, 1, 3, 50),
        new Achieve(2, AchieveType.StageGameOver, BuyDiamondWindow.Category.Bomb, 1, 1, 100),
        new Achieve(3, AchieveType.StageGameOver, BuyDiamondWindow.Category.Cross, 1, 1, 300),
    };
    public static List<Achieve> ItemUseAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.ItemUse, BuyDiamondWindow.Category.LifeUp, 1, 3, 5),
        new Achieve(1, AchieveType.ItemUse, BuyDiamondWindow.Category.Bomb, 1, 1, 10),
        new Achieve(2, AchieveType.ItemUse, BuyDiamondWindow.Category.Cross, 1, 1, 30),
        new Achieve(3, AchieveType.ItemUse, BuyDiamondWindow.Category.Rainbow, 1, 1, 50),
        new Achieve(4, AchieveType.ItemUse, BuyDiamondWindow.Category.Hammer, 1, 1, 75),
        new Achieve(5, AchieveType.ItemUse, BuyDiamondWindow.Category.Bomb, 1, 1, 100),
        new Achieve(6, AchieveType.ItemUse, BuyDiamondWindow.Category.Cross, 1, 1, 300),
        new Achieve(7, AchieveType.ItemUse, BuyDiamondWindow.Category.Rainbow, 1, 1, 500),
        new Achieve(8, AchieveType.ItemUse, BuyDiamondWindow.Category.Hammer, 1, 1, 1000),
    };
    public static List<Achieve> LevelAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.Level, BuyDiamondWindow.Category.Bomb, 1, 1, 10),
        new Achieve(1, AchieveType.Level, BuyDiamondWindow.Category.Cross, 1, 1, 15),
        new Achieve(2, AchieveType.Level, BuyDiamondWindow.Category.Rainbow, 1, 1, 30),
        new Achieve(3, AchieveType.Level, BuyDiamondWindow.Category.LifeUp, 1, 3, 50),
        new Achieve(4, AchieveType.Level, BuyDiamondWindow.Category.Hammer, 1, 1, 70),
    };
    public static List<Achieve> PlayTimeAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.PlayTime, BuyDiamondWindow.Category.LifeUp, 1, 3, 3),
        new Achieve(1, AchieveType.PlayTime, BuyDiamondWindow.Category.Bomb, 1, 1, 10),
        new Achieve(2, AchieveType.PlayTime, BuyDiamondWindow.Category.Cross, 1, 1, 30),
        new Achieve(3, AchieveType.PlayTime, BuyDiamondWindow.Category.Rainbow, 1, 1, 50),
        new Achieve(4, AchieveType.PlayTime, BuyDiamondWindow.Category.Hammer, 1, 1, 75),
        new Achieve(5, AchieveType.PlayTime, BuyDiamondWindow.Category.Bomb, 1, 1, 100),
        new Achieve(6, AchieveType.PlayTime, BuyDiamondWindow.Category.Cross, 1, 1, 300),
        new Achieve(7, AchieveType.PlayTime, BuyDiamondWindow.Category.Rainbow, 1, 1, 500),
        new Achieve(8, AchieveType.PlayTime, BuyDiamondWindow.Category.Hammer, 1, 1, 1000),
    };
    public static List<Achieve> BadgeAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.Badge, BuyDiamondWindow.Category.Diamond, 1, 3, 3),
        new Achieve(1, AchieveType.Badge, BuyDiamondWindow.Category.Diamond, 1, 5, 10),
        new Achieve(2, AchieveType.Badge, BuyDiamondWindow.Category.Diamond, 1, 5, 30),
        new Achieve(3, AchieveType.Badge, BuyDiamondWindow.Category.Diamond, 1, 5, 50),
        new Achieve(4, AchieveType.Badge, BuyDiamondWindow.Category.Diamond, 1, 5, 75),
        new Achieve(5, AchieveType.Badge, BuyDiamondWindow.Category.Diamond, 1, 5, 100),
        new Achieve(6, AchieveType.Badge, BuyDiamondWindow.Category.Diamond, 1, 5, 300),
        new Achieve(7, AchieveType.Badge, BuyDiamondWindow.Category.Diamond, 1, 5, 500),
    };
    /// <summary>
    /// A single entry: once its saved id passes zero, the only row for this type shows as claimed.
    /// </summary>
    public static List<Achieve> CatCapacityAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.CatCapacity, BuyDiamondWindow.Category.Cat, 31, 1, 10),
    };

    /// <summary>
    /// 全てのタイプのデータをまとめる
    /// </summary>
    public static List<List<Achieve>> AchieveAll = new List<List<Achieve>>()
    {
        StrokeAchieveList,
        EatAchieveList,
        LoveAchieveList,
        LoginDayAchieveList,
        CatNumAchieveList,
        StageNumAchieveList,
        StageClearAchieveList,
        StageGameOverAchieveList,
        ItemUseAchieveList,
        LevelAchieveList,
        PlayTimeAchieveList,
        BadgeAchieveList,
        CatCapacityAchieveList,
    };

    /// <summary>
    /// Template row; it is cloned for every frame, supplies their parent, scale, rotation and start
    /// position, and is hidden after the build.
    /// </summary>
    public AchieveBase achieveBase;
    /// <summary>
    /// Pooled row frames; their count stays at or below Limit and they are reused for many entries
    /// while scrolling.
    /// </summary>
    public List<AchieveBase> achieveFrameList = new List<AchieveBase>();
    /// <summary>
    /// Flattened display order of all reachable entries across types; topIndex indexes into it.
    /// </summary>
    public List<Achieve> achieveAllDirect = new List<Achieve>();

    public MessageWindow achieveWindow;
    public MessageWindow getItemWindow;
    public UISprite getItemSprite;

    public List<GameObject> achieveNumObjectList;
    public List<UILabel> achieveNumLabelList;
    /// <summary>
    /// Cap on cloned frames; rows beyond it are reached only by recycling in Switch.
    /// </summary>
    private const int Limit = 20;
    /// <summary>
    /// Counts frames cloned by this component; it is never lowered in the shown code, so later
    /// rebuilds can add frames only until twenty exist in total.
    /// </summary>
    private int limit;
    /// <summary>
    /// Set to the existing frame count after each build; the next build decrements it once per
    /// entry and only clones once it drops below zero, so existing frames are reused first.
    /// Example: with 20 frames, a rebuild reaches -1 on the 21st entry.
    /// </summary>
    private int frameListCount;

    /// <summary>
    /// Vertical spacing between rows in local units; each lower row sits 95 units below the one
    /// above.
    /// </summary>
    private const float DistanceY = -95f;
    private Vector3 offset = new Vector3(0, DistanceY, 0);
    private Vector3 pos;
    private Vector3 scl;
    /// <summary>
    /// Panel position at the previous Switch call; the difference to the current position tells the
    /// scroll direction.
    /// </summary>
    private Vector3 oldPnaelPosition = new Vector3();

    /// <summary>
    /// Rows that are reached but unclaimed, summed across all types and shown on the badge objects
    /// and labels.
    /// </summary>
    private int clearNotGetNum;
    [SerializeField] private UIPanel panel;
    /// <summary>
    /// World-space edge markers; a row crossing one of them is moved to the opposite end of the
    /// list.
    /// </summary>
    [SerializeField] private GameObject limitTop, limitBottom;
    /// <summary>
    /// Index in achieveAllDirect of the entry shown in the highest frame.
    /// </summary>
    private int topIndex;
    private Vector4 clipRange;

    /// <summary>
    /// Returns the entry whose threshold equals conditionNum exactly, scanning in ascending order.
    /// Example with the stroke table: 30 returns id 1, while 31 skips 30, meets 100 and returns
    /// null, as does any value above the last threshold.
    /// </summary>
    public static Achieve CheckAchieve(AchieveType achieveType, int conditionNum)
    {
        List<Achieve> achieveList = GetAchieveList(achieveType);
        for (int i = 0, max = achieveList.Count; i < max; i++)
        {
            if (conditionNum > achieveList[i].conditionNum)
            {
                continue;
            }
            else if (conditionNum == achieveList[i].conditionNum)
            {
                return achieveList[i];
            }
            else if (conditionNum < achieveList[i].conditionNum)
            {
                return null;
            }
        }
        return null;
    }

    /// <summary>
    /// Looks up the table by enum ordinal; Max or any ordinal at or past the count of AchieveAll
    /// yields null.
    /// </summary>
    public static List<Achieve> GetAchieveList(AchieveType achieveType)
    {
        int achieveTypeInt = (int)achieveType;
        if (null == AchieveAll || AchieveAll.Count <= 0 || AchieveAll.Count <= achieveTypeInt)
        {
            return null;
        }
        return AchieveAll[achieveTypeInt];
    }

    /// <summary>
    /// Reads the persisted per-type id of the next milestone to claim; any type without a case,
    /// such as Max, yields 0.
    /// </summary>
    public static int GetAchieveSaveId(AchieveType achieveType)
    {
        switch (achieveType)
        {
            case AchieveType.Stroke: return SaveData.instance.data.strokeAchieveId;
            case AchieveType.Eat: return SaveData.instance.data.eatAchieveId;
            case AchieveType.Love: return SaveData.instance.data.loveAchieveId;
            case AchieveType.LoginDay: return SaveData.instance.data.loginDayAchieveId;
            case AchieveType.CatNum: return SaveData.instance.data.catNumAchieveId;
            case AchieveType.StageNum: return SaveData.instance.data.stageNumAchieveId;
            case AchieveType.StageClear: return SaveData.instance.data.stageClearAchieveId;
            case AchieveType.StageGameOver: return SaveData.instance.data.stageGameOverAchieveId;
            case AchieveType.ItemUse: return SaveData.instance.data.itemUseAchieveId;
            case AchieveType.Level: return SaveData.instance.data.levelAchieveId;
            case AchieveType.PlayTime: return SaveData.instance.data.playTimeAchieveId;
            case AchieveType.Badge: return SaveData.instance.data.badgeAchieveId;
            case AchieveType.CatCapacity: return SaveData.instance.data.catCapacityAchieveId;
            default: break;
        }
        return 0;
    }

    /// <summary>
    /// Writes the persisted per-type id; callers advance it to mark a milestone claimed, and a type
    /// without a case is ignored.
    /// </summary>
    public static void SetAchieveSaveId(AchieveType achieveType, int id)
    {
        switch (achieveType)
        {
            case AchieveType.Stroke: SaveData.instance.data.strokeAchieveId = id; break;
            case AchieveType.Eat: SaveData.instance.data.eatAchieveId = id; break;
            case AchieveType.Love: SaveData.instance.data.loveAchieveId = id; break;
            case AchieveType.LoginDay: SaveData.instance.data.loginDayAchieveId = id; break;
            case AchieveType.CatNum: SaveData.instance.data.catNumAchieveId = id; break;
            case AchieveType.StageNum: SaveData.instance.data.stageNumAchieveId = id; break;
            case AchieveType.StageClear: SaveData.instance.data.stageClearAchieveId = id; break;
            case AchieveType.StageGameOver: SaveData.instance.data.stageGameOverAchieveId = id; break;
            case AchieveType.ItemUse: SaveData.instance.data.itemUseAchieveId = id; break;
            case AchieveType.Level: SaveData.instance.data.levelAchieveId = id; break;
            case AchieveType.PlayTime: SaveData.instance.data.playTimeAchieveId = id; break;
            case AchieveType.Badge: SaveData.instance.data.badgeAchieveId = id; break;
            case AchieveType.CatCapacity: SaveData.instance.data.catCapacityAchieveId = id; break;
            default: break;
        }
    }

    /// <summary>
    /// Picks the Japanese or English caption for the type, writes it to the label and also returns
    /// it; an unknown type leaves the label with an empty string.
    /// </summary>
    public static string SetAchieveConditionText(AchieveType achieveType, UILabel label)
    {
        string text = string.Empty;
        switch (achieveType)
        {
            case AchieveType.Stroke: text = MainManager.instance.GetLanguageIsJapanese() ? "ネコちゃんをなでよう！" : "Please stroke the cat"; break;
            case AchieveType.Eat: text = MainManager.instance.GetLanguageIsJapanese() ? "ネコちゃんにえさをあげよう！" : "Please give food to the cat"; break;
            case AchieveType.Love: text = MainManager.instance.GetLanguageIsJapanese() ? "ネコちゃん達の愛情度を上げてね！" : "Please love a lot of cats"; break;
            case AchieveType.LoginDay: text = MainManager.instance.GetLanguageIsJapanese() ? "ログイン日数" : "Total login day"; break;
            case AchieveType.CatNum: text = MainManager.instance.GetLanguageIsJapanese() ? "ネコちゃん飼育数" : "Cat num"; break;
            case AchieveType.StageNum: text = MainManager.instance.GetLanguageIsJapanese() ? "ステージ到達数" : "Stage num"; break;
            case AchieveType.StageClear: text = MainManager.instance.GetLanguageIsJapanese() ? "ステージクリア回数" : "Stage clear"; break;
            case AchieveType.StageGameOver: text = MainManager.instance.GetLanguageIsJapanese() ? "ゲームオーバー回数" : "Game Over"; break;
            case AchieveType.ItemUse: text = MainManager.instance.GetLanguageIsJapanese() ? "アイテム使用数" : "Item use"; break;
            case AchieveType.Level: text = MainManager.instance.GetLanguageIsJapanese() ? "レベル" : "Level"; break;
            case AchieveType.PlayTime: text = MainManager.instance.GetLanguageIsJapanese() ? "プレイ時間" : "Play time"; break;
            case AchieveType.Badge: text = MainManager.instance.GetLanguageIsJapanese() ? "ネコバッジ数" : "Cat badge num"; break;
            case AchieveType.CatCapacity: text = MainManager.instance.GetLanguageIsJapanese() ? "ネコちゃん枠数" : "Cat Capacity num"; break;
            default: break;
        }
        label.text = text;
        return text;
    }
    /// <summary>
    /// Current progress for a type, compared against thresholds to decide whether a milestone is
    /// reached.
    /// </summary>
    public static int GetAchieveConditionNum(AchieveType achieveType)
    {
        switch (achieveType)
        {
            case AchieveType.Stroke: return CatManager.StrokeNum;
            case AchieveType.Eat: return CatManager.EatNum;
            case AchieveType.Love: return CatManager.LoveMaxNum;
            case AchieveType.LoginDay: return SaveData.instance.data.totalLoginDay;
            case AchieveType.CatNum: return SaveData.instance.tbl_user_catList.Count;
            case AchieveType.StageNum: return SaveData.instance.data.stageStars.Count;
            case AchieveType.StageClear: return SaveData.instance.data.stageClearTotal;
            case AchieveType.StageGameOver: return SaveData.instance.data.stageGameOverTotal;
            case AchieveType.ItemUse: return SaveData.instance.data.itemUseTotal;
            case AchieveType.Level: return SaveData.instance.data.level;
            // The cast binds to playTime before the integer division, so 7300 becomes 2 and any
            // value under 3600 gives 0.
            case AchieveType.PlayTime: return (int)SaveData.instance.data.playTime / 3600;
            case AchieveType.Badge: return SaveData.instance.data.badgeNum;
            case AchieveType.CatCapacity: return SaveData.instance.data.catCapacityCurrent;
            default: break;
        }
        return 0;
    }

    void Awake()
    {

    }

    /// <summary>
    /// Builds the list only in the Cage scene; the clip range is saved before any later InitPanel
    /// can restore it.
    /// </summary>
    void Start()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Cage")
        {
            achieveFrameList.Clear();
            InitClipRange();
            CreateAchieve();
        }
    }

    /// <summary>
    /// Called every frame; Switch(false) returns early unless the panel moved vertically since the
    /// last call.
    /// </summary>
    void Update()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Cage")
        {
            Switch(false);
            getItemWindow.text = MainManager.instance.GetLanguageIsJapanese() ? "アイテムゲット！" : "Get item!";
        }
    }

    /// <summary>
    /// Rebuilds the flat list and any needed frames, then hides the template and refreshes every
    /// frame's contents at once.
    /// </summary>
    public void CreateAchieve()
    {
        achieveAllDirect.Clear();
        CreateAchieveFrameListAll();
        achieveBase.gameObject.SetActive(false);
        // Lets a later rebuild reuse these frames before cloning more.
        frameListCount = achieveFrameList.Count;
        Switch(true);
    }
    /// <summary>
    /// Three passes over all types put claimable rows first, then unmet ones, then claimed ones;
    /// the counter is reset here because only the Clear pass increments it.
    /// </summary>
    void CreateAchieveFrameListAll()
    {
        clearNotGetNum = 0;
        for (int i = 0, max = (int)AchieveType.Max; i < max; i++)
        {
            CreateAchieveFrameListType((AchieveType)i, AchieveState.Clear);
        }
        for (int i = 0, max = (int)AchieveType.Max; i < max; i++)
        {
            CreateAchieveFrameListType((AchieveType)i, AchieveState.Visible);
        }
        for (int i = 0, max = (int)AchieveType.Max; i < max; i++)
        {
            CreateAchieveFrameListType((AchieveType)i, AchieveState.Get);
        }
    }
    /// <summary>
    /// Walks one table up to and including the entry whose id equals the saved id, adds those
    /// matching the requested state to achieveAllDirect and clones a frame for each new entry while
    /// the pool allows. Example: saved stroke id 2 with 50 strokes makes ids 0 and 1 claimed, id 2
    /// unmet, and stops before id 3.
    /// </summary>
    void CreateAchieveFrameListType(AchieveType achieveType, AchieveState achieveState)
    {
        List<Achieve> achieveList = GetAchieveList(achieveType);
        AchieveBase copy = null;
        for (int i = 0, max = achieveList.Count; i < max; i++)
        {
            // Entries past the saved id are not shown until earlier ones are claimed.
            if (achieveList[i].id > GetAchieveSaveId(achieveList[i].achieveType))
            {
                break;
            }
            float conditionNum = GetAchieveConditionNum(achieveList[i].achieveType);
            bool isClear = (conditionNum >= achieveList[i].conditionNum);
            bool isSaveIdMore = achieveList[i].id < GetAchieveSaveId(achieveList[i].achieveType);
            if (achieveState == AchieveState.Visible)
            {
                if (isClear) continue;
            }
            else if (achieveState == AchieveState.Clear)
            {
                if (!isClear || isSaveIdMore) continue;
            }
            else if (achieveState == AchieveState.Get)
            {
                if (!isClear || !isSaveIdMore) continue;
            }

            // True only in the Clear pass, since the Visible pass skips cleared entries and the
            // Get pass skips unclaimed ones.
            if (isClear && !isSaveIdMore) clearNotGetNum++;

            if (frameListCount >= 0)
            {
                frameListCount--;
            }
            if (limit < Limit && frameListCount < 0)
            {
                copy = Instantiate(achieveBase) as AchieveBase;
                copy.transform.name = "Achieve" + (achieveFrameList.Count + 1);
                copy.transform.parent = achieveBase.transform.parent;
                copy.transform.localScale = achieveBase.transform.localScale;
                copy.transform.localEulerAngles = achieveBase.transform.localEulerAngles;
                pos = achieveBase.transform.localPosition;
                // Stacks each new frame 95 units below the previous one, so the nth frame sits at
                // the template's y minus 95 times n.
                pos.y += DistanceY * achieveFrameList.Count;
                copy.transform.localPosition = pos;
                copy.gameObject.SetActive(true);
                achieveFrameList.Add(copy);
                limit++;
            }
            achieveAllDirect.Add(achieveList[i]);
        }

        // The badges are refreshed after every type, so their final values come from the last call
        // of the last pass.
        for (int i = 0, max = achieveNumObjectList.Count; i < max; i++)
        {
            if (achieveNumObjectList[i] == null) continue;
            achieveNumObjectList[i].SetActive(clearNotGetNum > 0);
        }
        for (int i = 0, max = achieveNumLabelList.Count; i < max; i++)
        {
            if (achieveNumLabelList[i] == null) continue;
            achieveNumLabelList[i].text = clearNotGetNum.ToString();
        }
    }

    /// <summary>
    /// Fills one frame with an entry: reward icon and amount, caption, progress text and button
    /// states; a null entry or frame leaves it untouched.
    /// </summary>
    public void SetAchieveFrameContents(AchieveBase copy, Achieve achieve)
    {
        if (achieve == null || copy == null)
        {
            return;
        }

        // A frame moving to a different entry while scrolling drops its pending get state.
        if (copy.achieve != achieve)
        {
            copy.getItem = false;
        }

        bool isClear = false;
        bool isSaveIdMore = false;
        int conditionNum = 0;
        int disconditionNum = 0;

        copy.achieve = achieve;
        BuyDiamondWindow.SetSpriteName(copy.itemSprite, achieve.itemCategory, achieve.itemId);

        copy.itemLabel.text = "x" + achieve.itemNum;
        SetAchieveConditionText(achieve.achieveType, copy.conditionLabel);
        conditionNum = GetAchieveConditionNum(achieve.achieveType);
        isClear = conditionNum >= achieve.conditionNum;
        // Progress shown is capped at the threshold: 150 strokes against 100 shows 100/100, while
        // 50 shows 50/100.
        disconditionNum = isClear ? achieve.conditionNum : conditionNum;

        copy.conditionNumLabel.text = disconditionNum + "/" + achieve.conditionNum;
        isSaveIdMore = (achieve.id < GetAchieveSaveId(achieve.achieveType));
        // The claim button appears only for a reached milestone that is still the current saved
        // id.
        copy.getButton.SetActive(isClear && !isSaveIdMore);
        copy.getButtonLabel.text = MainManager.instance.GetLanguageIsJapanese(true) ? "受け取る" : "Get";

        copy.clearFlag = isClear;
        copy.getFlag = isSaveIdMore;

        // The cleared mark is shown only for claimed rows.
        copy.clearLabel.gameObject.SetActive(isClear && isSaveIdMore);

        // Cat rewards are shown black until reached and are placed 10 units in front of the
        // template's z.
        if (achieve.itemCategory == BuyDiamondWindow.Category.Cat)
        {
            copy.itemSprite.color = isClear ? Color.white : Color.black;
            pos = copy.itemSprite.transform.localPosition;
            pos.z = achieveBase.transform.localPosition.z - 10;
            copy.itemSprite.transform.localPosition = pos;
        }
        else
        {
            copy.itemSprite.color = Color.white;
        }
    }

    /// <summary>
    /// Rebuilds the whole list through CreateAchieve; the frame must hold an entry, since its type
    /// is read first.
    /// </summary>
    public void InsertAchieveFrameList(AchieveBase achieveBase)
    {
        Achieve achieve = achieveBase.achieve;
        List<Achieve> achieveList = GetAchieveList(achieve.achieveType);

        CreateAchieve();
    }

    /// <summary>
    /// Recycles frames for the current scroll and refills them; with immediate false it does
    /// nothing unless the panel's y changed. It returns early when any required reference is
    /// missing, no frames exist, or any frame is inactive.
    /// </summary>
    public void Switch(bool immediate)
    {
        if (null == achieveAllDirect || null == achieveFrameList || achieveFrameList.Count <= 0 || null == panel || null == limitTop || null == limitBottom)
        {
            return;
        }

        // The stored position is updated before the early return below, so each movement is
        // measured only once.
        Vector3 nowPanelPosition = panel.transform.localPosition - oldPnaelPosition;
        oldPnaelPosition = panel.transform.localPosition;

        if (nowPanelPosition.y == 0 && !immediate)
        {
            return;
        }

        // Snapshot of the frames, later sorted by height to map them onto consecutive entries.
        AchieveBase[] copyArray = new AchieveBase[achieveFrameList.Count];
        for (int i = 0, max = achieveFrameList.Count; i < max; i++)
        {
            if (achieveFrameList[i] == null)
            {
                continue;
            }
            if (!achieveFrameList[i].gameObject.activeSelf)
            {
                return;
            }
            copyArray[i] = achieveFrameList[i];
        }

        // Repeating once per frame lets a long scroll move several rows in one call, one row per
        // pass.
        for (int i = 0, max = achieveFrameList.Count; i < max; i++)
        {
            GameObject topObj = null, bottomObj = null;
            for (int j = 0, maxj = achieveFrameList.Count; j < maxj; j++)
            {
                if (achieveFrameList[j] == null)
                {
                    continue;
                }
                if (topObj == null || topObj.transform.localPosition.y < achieveFrameList[j].transform.localPosition.y)
                {
                    topObj = achieveFrameList[j].gameObject;
                }
                if (bottomObj == null || bottomObj.transform.localPosition.y > achieveFrameList[j].transform.localPosition.y)
                {
                    bottomObj = achieveFrameList[j].gameObject;
                }
            }

            if (topObj == null || bottomObj == null)
            {
                return;
            }
            // Scrolling up with a row past the top marker moves that row below the lowest one, as
            // long as entries remain after the visible window. Example: 30 entries and 20 frames
            // let topIndex rise to 10, showing entries 10 to 29.
            if (achieveAllDirect.Count > topIndex + max && nowPanelPosition.y > 0 && topObj.transform.position.y > limitTop.transform.position.y)
            {
                topObj.transform.localPosition = bottomObj.transform.localPosition + offset;
                topIndex++;
            }
            else if (0 < topIndex && nowPanelPosition.y < 0 && bottomObj.transform.position.y < limitBottom.transform.position.y)
            {
                bottomObj.transform.localPosition = topObj.transform.localPosition - offset;
                topIndex--;
            }
        }

        if (copyArray != null || copyArray.Length > 0)
        {
            // Bubble sort by local y, highest first, so the array order matches what is seen from
            // top to bottom.
            for (int i = 0, max = achieveFrameList.Count; i < max; i++)
            {
                for (int j = 0, maxj = max - 1; j < maxj; j++)
                {
                    if (copyArray[j] == null || copyArray[j + 1] == null || copyArray[j].transform.localPosition.y > copyArray[j + 1].transform.localPosition.y)
                    {
                        continue;
                    }
                    AchieveBase backup = copyArray[j];
                    copyArray[j] = copyArray[j + 1];
                    copyArray[j + 1] = backup;
                }
            }

            // Consecutive frames receive consecutive entries starting at topIndex; frames past the
            // end of the list keep their old contents.
            int achieveIndex = topIndex;
            int maxAchieveAll = achieveAllDirect.Count;
            for (int j = 0, maxCopy = copyArray.Length; j < maxCopy; j++)
            {
                if (maxAchieveAll <= achieveIndex)
                {
                    break;
                }
                if ((null == copyArray[j]) || (!copyArray[j].gameObject.activeSelf))
                {
                    continue;
                }

                SetAchieveFrameContents(copyArray[j], achieveAllDirect[achieveIndex]);
                achieveIndex++;
            }
        }
    }

    /// <summary>
    /// Saves the panel's initial clip range so InitPanel can restore it after scrolling.
    /// </summary>
    public void InitClipRange()
    {
        clipRange = panel.clipRange;
    }

    /// <summary>
    /// Resets scrolling to the top: panel at z -100, saved clip range, frames restacked at 95-unit
    /// spacing from the template, then every frame refilled from entry zero.
    /// </summary>
    public void InitPanel()
    {
        topIndex = 0;
        oldPnaelPosition = new Vector3();
        panel.transform.localPosition = Vector3.back * 100;
        panel.clipRange = clipRange;
        for (int i = 0, max = achieveFrameList.Count; i < max; i++)
        {
            if (achieveFrameList[i] == null) continue;
            pos = achieveBase.transform.localPosition;
            pos.y += DistanceY * i;
            achieveFrameList[i].transform.localPosition = pos;
        }
        Switch(true);
    }

    /// <summary>
    /// Refreshes contents before showing the window and does nothing if it is already open.
    /// </summary>
    public void Open()
    {
        if (achieveWindow.openFlag)
        {
            return;
        }

        Switch(true);
        achieveWindow.Open();
    }
}
