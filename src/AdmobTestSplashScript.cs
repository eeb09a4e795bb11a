/*
 * Runs once per app run, in Awake: initializes mobile ads with a fixed test app id, then requests
 * and loads the splash interstitial through AdsManager.
 */
using UnityEngine;

using GoogleMobileAds.Api;

public class AdmobTestSplashScript : MonoBehaviour
{
    static bool executed = false;
    private void Awake()
    {
        if (!executed)
        {
            Debug.Log("INITALIZE ADMOB");
            string appId = "YOUR_ADMOB_TEST_APP_ID";
            MobileAds.Initialize(appId);

            AdsManager.requestInterstitialSplash();
            AdsManager.loadInterstitialSplash();

            executed = true;
        }
    }


}
