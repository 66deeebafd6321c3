/*
 * Initializes Unity Ads when the platform supports it, and shows ads only until the first show
 * result comes back to this instance.
 */
using System;
using UnityEngine.Advertisements;
using UnityEngine;

[Serializable]
public class MadAds 
{
	private bool adShown;
	
	public MadAds()
	{
		// setting up the ads
		if(Advertisement.isSupported)
		{
			Advertisement.allowPrecache = true;
			Advertisement.Initialize("YOUR_GAME_ID", false);
		}
		adShown = false;
	}
	
	public virtual void ShowAds()
	{
		// Once any show result arrives, adShown blocks every later call on this instance.
		if(Advertisement.isReady() && !adShown)
		{
			ShowOptions opts = new ShowOptions();
			opts.resultCallback = result => FinishedShowingAds();
	
			Advertisement.Show(null, opts);
			Time.timeScale = 1.0f;
		}
	}
	
	private void FinishedShowingAds()
	{
		adShown = true;
	}
}
