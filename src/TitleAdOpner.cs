/*
 * Plays one ad from the title screen once stageStars has at least AdDispStage − 1 entries and an
 * ad is loaded. Users flagged by DiamondShop get a rewarded interstitial.
 */
using UnityEngine;

[RequireComponent(typeof(Cross.Android.Ad.AdOpener))]
public class TitleAdOpner : MonoBehaviour {
	public Cross.Android.Ad.AdController adController;
	public bool play;

	void Update () {
		if(adController == null){return;}
		if(SaveData.instance.data.stageStars.Count >= DiamondShop.AdDispStage - 1 && Cross.Android.Ad.AdManager.IsLoaded && !play){
			play = true;
			if(DiamondShop.AdUserCheck)
			{
				adController.adSetting = Cross.AdSetting.RewardInterstitial;
			}
			adController.Play();
		}

	}
}
