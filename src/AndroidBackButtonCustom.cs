/*
 * Handles the Android back button by mapping the active scene to one navigation step, and ignores
 * the press while a button animation or an ad is playing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Cross.Android;
using Cross.Android.Analytics;
using Cross;

/// <summary>
/// 特殊挙動したい場合はこちらで
/// </summary>
public class AndroidBackButtonCustom : AndroidBackButton
{
    /// <summary>
    /// Routes every back press that the base class handles to ModeBack.
    /// </summary>
    protected override void Execute()
    {        
        ModeBack();
    }

    /// <summary>
    /// If any of these four flags is true, back on StageSelect000 does nothing.
    /// </summary>
    public static bool WeeklyEventRankingFlag = false;
    public static bool EventRankingFlag = false;
    public static bool BattleEventRankingFlag = false;
    public static bool NormalRankingFlag = false;

    /// <summary>
    /// 戻る処理が必要なシーン処理
    /// </summary>
    public static void ModeBack()
    {
        //ボタンアニメーション再生中には機能しない
        if (UnityAdsButton.AnimationFlag) return;
        //広告が流れている時も機能しない
        if (UnityAdsButton.VideoPlaying) return;

        // Scenes not listed in this switch ignore the back press.
        switch (SceneManager.GetActiveScene().name)
        {
            case "Ranking":
                SceneManager2.instance.Load("StageSelect000");

                break;
            case "StageSelect000":
                if (!EventRankingFlag && !NormalRankingFlag && !WeeklyEventRankingFlag && !BattleEventRankingFlag)
                {
                    AnalyticsManager.SendEvent("StageSelect", "Click", "StageSelect_Title");
                    SceneManager2.instance.Load("Title");
                }
                break;
            // In visit mode back is ignored; otherwise it logs the click, asks MainManager for the
            // screen-switching interstitial and then loads StageSelect000.
            case "Cage":
                if (VisitManager.VisitMode) return;

                AnalyticsManager.SendEvent("Cage", "Click", "Cage_StageSelect");
                MainManager.instance.PlaySpecialAd(AdSetting.ScreenSwitchingInterstitical);
                SceneManager2.instance.Load("StageSelect000");

                break;
        }
    }
}
