/*
 * Loads a scene by build index, and on ad transitions may first show an app rating dialog or an
 * interstitial ad. Static counters in Config count these transitions. When a counter equals its
 * threshold from BackendConfig.instance, it resets to 0 and the dialog or ad is shown. Desktop
 * builds never show ads here, and the rate dialog needs BackendConfig.instance and a saved rate
 * flag of 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneOnClick : MonoBehaviour
{
	private Canvas RateAppDialogCanvas;
    GameObject parent;
	GameObject rateAppDialog;

    private GamePreferences gamePrefScript;

    public void LoadSceneByIndex(int sceneIndex)
	{
        // Plain load, with no ad, no rate dialog and no progress loader.
        LoadSceneByIndex(sceneIndex, false, false);
	}

    /// <summary>
    /// Adds a GamePreferences component to this object on every call, only to read the rate dialog
    /// flag. Without isTransitionToShowAd or BackendConfig.instance, it loads directly, through
    /// ProgressSceneLoader when showProgressSceneLoader is set.
    /// </summary>
    public void LoadSceneByIndex(int sceneIndex, bool isTransitionToShowAd, bool showProgressSceneLoader)
    {
        //OPEN PREFERENCES OF THE GAME
        gamePrefScript = gameObject.AddComponent<GamePreferences>();



        //WEB BUILD
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            if (!isTransitionToShowAd || BackendConfig.instance == null)
            {
                if (showProgressSceneLoader)
                {
                    AdsManager.ProgressSceneLoader.LoadScene(sceneIndex);
                }
                else
                {
                    SceneManager.LoadScene(sceneIndex);
                }
            }
            else
            {
                //SHOW APP RATER
                Config.listShowRateDialog++;
                // The dialog shows only on the transition where the incremented counter equals
                // appiraterViews. For example, with appiraterViews 3 it shows on the third ad
                // transition, and then the counter restarts from 0. The target index goes to
                // RateAppDialog.nextSceneIndex, and the dialog is the first child of the found
                // canvas.
                if (BackendConfig.instance.showAppirater && gamePrefScript.getRateDialog() == 1 && Config.listShowRateDialog == BackendConfig.instance.appiraterViews)
                {
                    Config.listShowRateDialog = 0;
                    RateAppDialog.nextSceneIndex = sceneIndex;
                    parent = GameObject.Find("Rate App Dialog Active Canvas");
                    rateAppDialog = parent.transform.GetChild(0).gameObject;
					rateAppDialog.SetActive(true);
                    // Returns without loading a scene.
                    return;
                }
                else
                {
                    SceneManager.LoadScene(sceneIndex);
                }
            }
        }


        //ANDROID/IOS BUILD
        else if (isTransitionToShowAd == true && BackendConfig.instance != null)
        {
            //SHOW APP RATER
            Config.listShowRateDialog++;
            // Same rate dialog rule as the desktop branch.
            if (BackendConfig.instance.showAppirater && gamePrefScript.getRateDialog() == 1 && Config.listShowRateDialog == BackendConfig.instance.appiraterViews)
            {
                Config.listShowRateDialog = 0;
                RateAppDialog.nextSceneIndex = sceneIndex;
                parent = GameObject.Find("Rate App Dialog Active Canvas");
                rateAppDialog = parent.transform.GetChild(0).gameObject;
				rateAppDialog.SetActive(true);
            }
            else
            {
                //SHOW ADMOB AD
                if (BackendConfig.instance.showListAd)
                {
                    // The ad counter advances only when list ads are on and the rate dialog did
                    // not show. For example, with listAdViews 2 an interstitial is shown on every
                    // second such transition, and showInterstitial receives the scene index.
                    Config.listAdViews++;
                    if (Config.listAdViews == BackendConfig.instance.listAdViews)
                    {
                        AdsManager.showInterstitial(sceneIndex, showProgressSceneLoader);
                        Config.listAdViews = 0;
                    }
                    else
                    {
                        if (showProgressSceneLoader)
                        {
                            AdsManager.ProgressSceneLoader.LoadScene(sceneIndex);
                        }
                        else
                        {
                            // Starts loading another interstitial if none is ready before
                            // switching scenes.
                            if (!AdsManager.interstitialAd.IsLoaded())
                            {
                                AdsManager.loadInterstitial();
                            }
                            SceneManager.LoadScene(sceneIndex);
                        }
                    }
                }
                else
                {
                    if (showProgressSceneLoader)
                    {
                        AdsManager.ProgressSceneLoader.LoadScene(sceneIndex);
                    }
                    else
                    {
                        SceneManager.LoadScene(sceneIndex);
                    }
                }
            }	
        }
        else
        {
            // Non-desktop loads with no ad handling, or without BackendConfig.instance, go
            // straight to the scene.
            if (showProgressSceneLoader)
            {
                AdsManager.ProgressSceneLoader.LoadScene(sceneIndex);
            }
            else
            {
                SceneManager.LoadScene(sceneIndex);
            }
        }
    }
}
