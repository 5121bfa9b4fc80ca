/*
 * Shows one randomly chosen cat, active only when ads are enabled outside visit mode, and
 * alternates its two sprite frames every 0.75 seconds.
 */
using System;
using Cross.Android.Ad;
using UnityEngine;

public class ChangeCat : MonoBehaviour
{
	private int catnum;

	private float timer;

	public UISprite cat;

	public AdController ad;

	private void Start()
	{
		// The integer Range excludes its maximum, so catnum is 1 to 5.
		this.catnum = UnityEngine.Random.Range(1, 6);
		base.gameObject.SetActive(AdManager.AdEnabled(this.ad.adSetting) && !VisitManager.VisitMode);
	}

	private void Update()
	{
		this.timer += Time.deltaTime;
		// The timer cycles over 1.5 seconds, showing frame _4 for the first half and frame _5 for
		// the second.
		if (this.timer > 0.75f)
		{
			if (this.timer > 1.5f)
			{
				this.timer = 0f;
			}
			this.cat.spriteName = "cat" + this.catnum + "_5";
		}
		else
		{
			this.cat.spriteName = "cat" + this.catnum + "_4";
		}
	}
}
