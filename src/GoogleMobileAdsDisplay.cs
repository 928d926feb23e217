/*
 * Initializes Mobile Ads once per run and creates a persistent object carrying BannerWrapper,
 * which loads and shows the banner.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class GoogleMobileAdsDisplay : MonoBehaviour
{
    private BannerView bannerView;

    // Start is called before the first frame update
    void Start()
    {
        // The object's name is the guard, so a reloaded scene finds it and skips a second
        // initialization and banner.
        if (GameObject.Find("myBannerAdObject") == null) {
            Debug.Log("Ad Gameobject created");
			MobileAds.Initialize("YOUR_ADMOB_APP_ID");

			GameObject adGObject = new GameObject("myBannerAdObject");
            adGObject.AddComponent<BannerWrapper>();
            DontDestroyOnLoad(adGObject);
        }
        else {
            Debug.Log("Ad Gameobject already present");
        }

    }

}
