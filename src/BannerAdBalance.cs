/*
 * At wake-up, when banners are not displayed, moves this object to newPosition, records the offset
 * and zeroes an optional companion object's local position. In either case it then asks
 * MainManager to refresh the banner state.
 */
using UnityEngine;

public class BannerAdBalance : MonoBehaviour
{
    public Vector3 newPosition;
    public GameObject iPhoneBalanceObject;
    public bool success = false;
    [HideInInspector]
    public Vector3 differencePos;

    private void Awake()
    {
        if (!DiamondShop.BannerDisp)
        {
            if (iPhoneBalanceObject != null)
            {
                iPhoneBalanceObject.transform.localPosition = Vector3.zero;
            }
            // Taken before the move; e.g. old (0,-50,0) and new (0,0,0) give (0,50,0).
            differencePos = newPosition - gameObject.transform.localPosition;
            gameObject.transform.localPosition = newPosition;
            success = true;
        }
        MainManager.instance.SetBannerAdCheck();
        MainManager.instance.SetIOSBanner(DiamondShop.BannerDisp);
    }
}
