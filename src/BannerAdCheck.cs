/*
 * When Set is called, makes the assigned banner object's active state match
 * DiamondShop.BannerDisp, and does nothing if no banner is assigned.
 */
using UnityEngine;

public class BannerAdCheck : MonoBehaviour
{
    [SerializeField]
    private GameObject adBanner;

    public void Set()
    {
        if (adBanner == null)
        {
            return;
        }

        if (adBanner.activeSelf != DiamondShop.BannerDisp)
        {
            adBanner.SetActive(DiamondShop.BannerDisp);
        }
    }
}
