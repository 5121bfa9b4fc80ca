/*
 * On click, picks one of two offer walls for the configured placement. When Utility.Japanese is
 * set, a percentage roll against that placement's caRewardPercentage opens the CARWall; otherwise
 * the Tapjoy wall is shown. The CARWall path does nothing while a Tapjoy placement is showing or
 * without a positive saved user id.
 */
using UnityEngine;

public class TapjoyShowOfferButton : MonoBehaviour
{
    [SerializeField]
    DiamondShop.TapjoyPlace tapjoyPlace;

    void OnClick()
    {
        // Placements past the end of the reward list are ignored, which keeps the index below in
        // range.
        if (DiamondShop.TapjoyAndCARewardList.Count <= (int)tapjoyPlace)
        {
            return;
        }

        // The integer Random.Range excludes 100, giving 0 to 99, so a percentage of 30 wins on
        // rolls 0 to 29, about 30% of clicks.
        if (Utility.Japanese && Random.Range(0, 100) < DiamondShop.TapjoyAndCARewardList[(int)tapjoyPlace].caRewardPercentage)
        {
            if (TapjoyPlacement.Show)
            {
                return;
            }
            // The user id becomes the wall's user key, so a missing or non-positive id aborts the
            // wall.
            if (SaveData.instance == null || SaveData.instance.data == null || SaveData.instance.data.user_id <= 0)
            {
                return;
            }
            CARWall.setTitle("にゃんこ");
            CARWall.setBackButton("戻る");
            CARWall.setButtonGravity(CARWall.GRAVITY_RIGHT);
            CARWall.setBkColor("#ff0000");
            CARWall.setUserKey(SaveData.instance.data.user_id.ToString());
            CARWall.setApiKey("YOUR_CA_WALL_API_KEY");
            CARWall.setAppKey("YOUR_CA_WALL_APP_KEY");
            CARWall.setMediaId("YOUR_CA_WALL_MEDIA_ID");
            CARWall.setMediaOwnerId("YOUR_CA_WALL_MEDIA_OWNER_ID");
            CARWall.setLoadingMsg("Now loading...");
            CARWall.setUrl("http://car.mobadme.jp/spg/spnew/YOUR_CA_WALL_MEDIA_OWNER_ID/YOUR_CA_WALL_MEDIA_ID/index.php");
            // Runs after all setters so the wall opens fully configured.
            CARWall.execute();
        }
        else
        {
            TapjoyPlacement.ShowWall();
        }
    }
}
