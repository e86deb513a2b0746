/*
 * When the object starts, it shows a rewarded video ad, or an interstitial if none is available,
 * unless the ShowAds preference equals 2.
 */
using UnityEngine;

public class ShowRewarded : MonoBehaviour {

	/// <summary>
	/// Completion callback passed to ShowAd, which ignores the result.
	/// </summary>
	void Result (bool result) {
	}

	void Start () {

		if(PlayerPrefs.GetInt("ShowAds") != 2) {
			if(AdsManager.Instance.IsAdAvailable (AdsManager.AdType.REWARDED_VIDEO)){
				AdsManager.Instance.ShowAd(AdsManager.AdType.REWARDED_VIDEO, Result);
			} else if(AdsManager.Instance.IsAdAvailable (AdsManager.AdType.INTERSTATIAL)){
				AdsManager.Instance.ShowAd(AdsManager.AdType.INTERSTATIAL, Result);
			}
		}
	}
}
