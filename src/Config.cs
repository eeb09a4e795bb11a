/*
 * Settings shared as static fields, so no instance is needed to read them. AdsManager reads the
 * banner and interstitial unit ids when it builds its ads.
 */
using UnityEngine;

public class Config : MonoBehaviour
{
    public static string app_number = "YOUR_APP_NUMBER";
    public static string endpoint = "http://api.gameserver.example";
    public static string oneSignalId = "YOUR_ONESIGNAL_APP_ID";

    public static string admobAppId = "YOUR_ADMOB_APP_ID";
    public static string admobBannerAdUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
    public static string admobInterstitialAdUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";

    public static int listAdViews;
    public static int listShowRateDialog;
}
