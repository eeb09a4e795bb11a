/*
 * Runs once per app run, on the first Start of any instance: initializes the mobile ads SDK with
 * the configured app id, then has AdsManager request and load an interstitial.
 */
using UnityEngine;
using GoogleMobileAds.Api;

using TMPro;

public class AdmobInitalize : MonoBehaviour
{
    //KEEP THE VAR STATIC
    static bool executed = false;

    float timeChangeInMillis;
    bool stop;
    private void Start()
    {
        if (!executed)
        {
            Debug.Log("INITALIZE ADMOB");
            MobileAds.Initialize(Config.admobAppId);           
            executed = true;
        
            AdsManager.requestInterstitial();
            AdsManager.loadInterstitial();
            AdsManager.getReadyToLoadScene();
        }
    }
}
