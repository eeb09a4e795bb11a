/*
 * Runs one banner and two interstitial ads through the Google Mobile Ads plugin, all held in
 * static fields, and changes scenes around the main interstitial. requestBanner builds the banner
 * and loads it at once, and the banner's event handlers write their status to an on-screen Text.
 * The splash interstitial is created by requestInterstitialSplash and loaded by
 * loadInterstitialSplash, and its loaded handler shows it straight away. The main interstitial
 * needs requestInterstitial before loadInterstitial or showInterstitial. showInterstitial stores
 * the target scene, then either shows the ad, whose closed handler loads that scene and starts the
 * next load, or loads the scene directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;

public class AdsManager : MonoBehaviour {
	private static BannerView bannerView;
	private static AdRequest bannerRequest;

	private static InterstitialAd interstitialSplashAd;
	private static AdRequest interstitialSplashAdRequest;

	public static InterstitialAd interstitialAd;
	private static AdRequest interstitialAdRequest;

	/// <summary>
	/// Set to true only in HandleOnAdLoaded, and never reset here, so once a banner has loaded,
	/// requestBanner does nothing.
	/// </summary>
	private static bool bannerLoaded = false;

	/// <summary>
	/// showInterstitial stores its arguments in nextSceneIndex and showProgressLoader because the
	/// scene change happens later, in HandleOnAdClosedInterstitial, after the user dismisses the
	/// ad.
	/// </summary>
	private static int nextSceneIndex;
	private static bool showProgressLoader = false;
	/// <summary>
	/// Null until getReadyToLoadScene runs, and both progress-loader paths call it, so that method
	/// must come first.
	/// </summary>
	public static ProgressSceneLoader ProgressSceneLoader;

	/// <summary>
	/// Stays null until testDebug assigns it, and every banner handler and setTextDebug write to
	/// it, so testDebug has to run before any banner event arrives.
	/// </summary>
	private static Text DebugText = null;

	public static void getReadyToLoadScene () {
		ProgressSceneLoader = FindObjectOfType<ProgressSceneLoader> ();
	}

	public static void requestBanner () {
		// The flag turns true only from the banner's loaded event, so calls made before the first
		// load finishes destroy the BannerView before and build another.
		if (!bannerLoaded) {
			if (bannerView != null) {
				bannerView.Destroy ();
			}
			// The banner uses SmartBanner size at the bottom of the screen, with the unit id read
			// from Config.
			bannerView = new BannerView (Config.admobBannerAdUnitId, GoogleMobileAds.Api.AdSize.SmartBanner, AdPosition.Bottom);

			// Register for ad events.
			bannerView.OnAdLoaded += HandleOnAdLoaded;
			bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
			bannerView.OnAdOpening += HandleOnAdOpened;
			bannerView.OnAdClosed += HandleOnAdClosed;
			bannerView.OnAdLeavingApplication += HandleOnAdLeavingApplication;

			// Create an empty ad request.
			bannerRequest = new AdRequest.Builder().Build();

			showBanner ();
		}
	}

	/// <summary>
	/// Depends on bannerView and bannerRequest, which only requestBanner sets.
	/// </summary>
	public static void showBanner () {
		bannerView.LoadAd (bannerRequest);
	}

	/// <summary>
	/// Creates a new instance and attaches its handlers but does not load it;
	/// loadInterstitialSplash must follow. It uses the same unit id as the main interstitial.
	/// </summary>
	public static void requestInterstitialSplash () {
		interstitialSplashAd = new InterstitialAd (Config.admobInterstitialAdUnitId);

		// Register for ad events.
		interstitialSplashAd.OnAdLoaded += HandleOnAdLoadedInterstitialSplash;
		interstitialSplashAd.OnAdFailedToLoad += HandleOnAdFailedToLoadInterstitialSplash;
		interstitialSplashAd.OnAdOpening += HandleOnAdOpenedInterstitialSplash;
		interstitialSplashAd.OnAdClosed += HandleOnAdClosedInterstitialSplash;
		interstitialSplashAd.OnAdLeavingApplication += HandleOnAdLeavingApplicationInterstitialSplash;
	}

	public static void loadInterstitialSplash () {
		interstitialSplashAdRequest = new AdRequest.Builder().Build();
		interstitialSplashAd.LoadAd(interstitialSplashAdRequest);
	}

	/// <summary>
	/// Does nothing if the ad is not loaded yet. Because the loaded handler calls it, the ad
	/// appears as soon as loading completes.
	/// </summary>
	public static void showInterstitialSplash() {
		if (interstitialSplashAd.IsLoaded()) {
			interstitialSplashAd.Show();
		}
	}

	/// <summary>
	/// The request is built once here, and loadInterstitial reuses it for every later reload.
	/// </summary>
	public static void requestInterstitial () {
		interstitialAd = new InterstitialAd (Config.admobInterstitialAdUnitId);

		// Register for ad events.
		interstitialAd.OnAdLoaded += HandleOnAdLoadedInterstitial;
		interstitialAd.OnAdFailedToLoad += HandleOnAdFailedToLoadInterstitial;
		interstitialAd.OnAdOpening += HandleOnAdOpenedInterstitial;
		interstitialAd.OnAdClosed += HandleOnAdClosedInterstitial;
		interstitialAd.OnAdLeavingApplication += HandleOnAdLeavingApplicationInterstitial;

		// Create an empty ad request.
		interstitialAdRequest = new AdRequest.Builder().Build();
	}

	public static void loadInterstitial () {
		UnityEngine.Debug.Log("Loading interstitial...");
		interstitialAd.LoadAd(interstitialAdRequest);
	}

	/// <summary>
	/// Example: showInterstitial(3, false) with no ad ready loads scene 3 at once and then starts a
	/// new load; with an ad ready it only calls Show, and scene 3 loads when the ad closes.
	/// </summary>
	public static void showInterstitial (int sceneIndex, bool showProgressSceneLoader) {
		UnityEngine.Debug.Log("Showing interstitial: " + interstitialAd.IsLoaded());
		// The scene index and loader choice are stored before Show so the closed handler can read
		// them.
		nextSceneIndex = sceneIndex;
		showProgressLoader = showProgressSceneLoader;
		if (interstitialAd.IsLoaded()) {
			interstitialAd.Show();
		} else {
			if (showProgressSceneLoader) {
				ProgressSceneLoader.LoadScene(sceneIndex);
			} else {
				SceneManager.LoadScene(sceneIndex);
				loadInterstitial();
			}
		} 
	}

	public static void HandleOnAdLoadedInterstitialSplash (object sender, EventArgs args) {
		UnityEngine.Debug.Log("HandleAdLoaded event received");
		AdsManager.showInterstitialSplash();
	}

	public static void HandleOnAdFailedToLoadInterstitialSplash (object sender, AdFailedToLoadEventArgs args) {
		UnityEngine.Debug.Log("HandleFailedToReceiveAd event received with message: " + args.Message);
	}

	public static void HandleOnAdOpenedInterstitialSplash(object sender, EventArgs args)
	{
		UnityEngine.Debug.Log("HandleAdOpened event received");
	}

	public static void HandleOnAdClosedInterstitialSplash(object sender, EventArgs args)
	{
		UnityEngine.Debug.Log("HandleAdClosed event received");
	}

	public static void HandleOnAdLeavingApplicationInterstitialSplash(object sender, EventArgs args)
	{
		UnityEngine.Debug.Log("HandleAdLeavingApplication event received");
	}

	public static void HandleOnAdLoadedInterstitial (object sender, EventArgs args) {
		UnityEngine.Debug.Log("Interstitial loaded and ready to be shown");
	}

	/// <summary>
	/// Each failure starts another load at once, with the same request.
	/// </summary>
	public static void HandleOnAdFailedToLoadInterstitial (object sender, AdFailedToLoadEventArgs args) {
		UnityEngine.Debug.Log("Fail to load interstitial. message: " + args.Message);
		AdsManager.loadInterstitial ();
	}

	public static void HandleOnAdOpenedInterstitial(object sender, EventArgs args)
	{
		UnityEngine.Debug.Log("HandleAdOpened event received");
	}

	/// <summary>
	/// Loads the stored scene the way showInterstitial chose, then starts loading the next ad so a
	/// later showInterstitial can find one ready.
	/// </summary>
	public static void HandleOnAdClosedInterstitial(object sender, EventArgs args)
	{
		if (showProgressLoader) {
			ProgressSceneLoader.LoadScene (nextSceneIndex);
		} else {
			SceneManager.LoadScene(nextSceneIndex);
		}
		UnityEngine.Debug.Log("Interstitial closed");
		AdsManager.loadInterstitial ();
	}

	public static void HandleOnAdLeavingApplicationInterstitial(object sender, EventArgs args)
	{
		UnityEngine.Debug.Log("HandleAdLeavingApplication event received");
	}

	/// <summary>
	/// Setting bannerLoaded stops later requestBanner calls from replacing this banner.
	/// </summary>
	public static void HandleOnAdLoaded (object sender, EventArgs args) {
		DebugText.text = "HandleAdLoaded event received";
		UnityEngine.Debug.Log("HandleAdLoaded event received");
		bannerLoaded = true;
	}

	public static void HandleOnAdFailedToLoad (object sender, AdFailedToLoadEventArgs args) {
		DebugText.text = "HandleFailedToReceiveAd event received with message: " + args.Message;
		UnityEngine.Debug.Log("HandleFailedToReceiveAd event received with message: " + args.Message);
	}

	public static void HandleOnAdOpened(object sender, EventArgs args)
	{
		DebugText.text = "HandleAdOpened event received";
		UnityEngine.Debug.Log("HandleAdOpened event received");
	}

	public static void HandleOnAdClosed(object sender, EventArgs args)
	{
		DebugText.text = "HandleAdClosed event received";
		UnityEngine.Debug.Log("HandleAdClosed event received");
	}

	public static void HandleOnAdLeavingApplication(object sender, EventArgs args)
	{
		DebugText.text = "HandleAdLeavingApplication event received";
		UnityEngine.Debug.Log("HandleAdLeavingApplication event received");
	}

	public static void testDebug () {
		// Finds the object by the name "DebugText"; GameObject.Find only returns active objects.
		DebugText = GameObject.Find ("DebugText").GetComponent<Text> ();
		DebugText.text = "testing1...";
	}

	public static void setTextDebug (string text) {
		DebugText.text = text;
	}
}
