/*
 * Holds static stage tables and mode flags. Stage fields come from a flat string table with 17
 * entries per stage. Tutorial next-piece colors are looked up by stage number, and an
 * endless-event stage record is filled from given sizes. The event flag setters also set
 * NotUpdateFlag, which makes InitTutorialStageData return -1, and that index feeds
 * GetTutorialStageData.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class StageData : MonoBehaviour {
    public static int stageNumber;

    public static bool EventTicketFlag;
    static bool endlessEventFlag;
    static bool oldMapEventFlag;
    public static bool NotUpdateFlag;
    public static bool OldMapFlag;
    public static bool EndlessEventFlag {
        get {
            return endlessEventFlag;
        }

        // Ticket and no-update flags follow the value, but Difficult mode always leaves
        // NotUpdateFlag true; turning the event on also resets the stage number to 1.
        set {
            endlessEventFlag = value;
            NotUpdateFlag = value;
            EventTicketFlag = value;

            if(WorldManager.worldMode == WorldManager.Mode.Difficult) {
                NotUpdateFlag = true;
            }

            if (value) {
                WorldManager.SetStageNumber(1);
            }
        }
    }

    public static bool OldMapEventFlag {
        get {
            return oldMapEventFlag;
        }

        // Same as EndlessEventFlag but also sets OldMapFlag and keeps the current stage number.
        set {
            oldMapEventFlag = value;
            NotUpdateFlag = value;
            OldMapFlag = value;
            EventTicketFlag = value;

            if (WorldManager.worldMode == WorldManager.Mode.Difficult) {
                NotUpdateFlag = true;
            }
        }
    }

    public static string[] endlessEventStageData;
    public static readonly string[] data;
    public static string Get(int stageNumber, DataOffset offset) {
        // Each stage spans 17 slots, so stage 2 with ClearLimitTime (5) reads index 2 * 17 + 5 =
        // 39.
        return data[stageNumber * 17 + (int)offset];
    }
    public static int stageTotal {
        get {
            // Integer division drops any trailing partial stage.
            return data.Length / 17;
        }
    }

    public static List<TutorialStageData> tutorialStageData;

    public static int InitTutorialStageData(int stageNo){
        // Returns the first matching entry's index, or -1 outside Normal mode, with NotUpdateFlag
        // set, or on no match.
        if(WorldManager.worldMode != WorldManager.Mode.Normal || NotUpdateFlag) {
            return -1;
        }

        for(int i = 0, loopCount = tutorialStageData.Count; i < loopCount; i++) {
            if(tutorialStageData[i].stageNo == stageNo) {
                return i; 
            }
        }

        return -1;
    }

    public static int[] GetTutorialStageData(int index){
        if(tutorialStageData.Count > index && index >= 0) {
            int[] nextTetroColor = null;

            if(tutorialStageData[index].NextColor != null) {
                // A clone is returned so callers can't alter the stored colors.
                nextTetroColor = (int[])tutorialStageData[index].NextColor.Clone();
            }

            return nextTetroColor;
        }

        return null;
    }

    public static void SetEventStageData(int eventBlockColorTotal, int eventStageTime, int eventStageHeight, int eventStageWidth) {
        // Slots 0, 5 and 16 match MaxColors, ClearLimitTime and Stage.
        endlessEventStageData[0] = eventBlockColorTotal.ToString();
        endlessEventStageData[5] = eventStageTime.ToString();
        string stage = string.Empty;
        // The stage string is height times width zeros, so 3 by 4 gives 12.
        for(int height = 0; height < eventStageHeight; height++) {
            for(int width = 0; width < eventStageWidth; width++) {
                stage += "0";
            }
        }
        endlessEventStageData[16] = stage;

        BlockManager.EventStageHeight = eventStageHeight;
        BlockManager.EventStageWidth = eventStageWidth;
    }
    
    public enum DataOffset {
        MaxColors,
        BlockColors,
        BlockStates,
        DisablePrimalTetrominoes,
        FromTop,
        ClearLimitTime,
        LimitPlusDenominator,
        LimitPlusNumerator,
        Limit2ColorTetrominoes,
        DisableColors,
        SkyLevel,
        GroundLevel,
        SpecialLevel,
        Limit3ColorTetrominoes,
        Limit4Tetrominoes,
        Limit2SyncroTetrominoes,
        Stage,
        /// <summary>
        /// Reads the same slot as FromTop.
        /// </summary>
        TouchTotal = 4,
    }
    void Start () {
	}
	void Update () {
	}
}
