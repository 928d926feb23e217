using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.UI;


public class BannerWrapper : MonoBehaviour
{
	public BannerView bannerView;

	private void Start()
	{
		// Shown straight after loading, so the banner appears once the request completes; it is
		// created in Start on the persistent ad object, so only once per app run.
		bannerView = new BannerView("YOUR_BANNER_AD_UNIT_ID", AdSize.SmartBanner, AdPosition.Bottom);


		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Load the banner with the request.
		bannerView.LoadAd(request);
		bannerView.Show();
		Debug.Log("Ad called to show");
	}
}
