using UnityEngine;

/// <summary>
/// iOSのAdMobバナー. SetBannerActive で出し入れする
/// </summary>
public class GoogleMobileAdScript : MonoBehaviour
{
    public void SetBannerActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
