/*
 * Exercises the menu, scene-change and ad scripts on scenes built by hand on the Scene base, which
 * gives each test an empty scene, cleared PlayerPrefs and reset static ad state. SceneChangeTests
 * lays out a BackendConfig, a hidden rate dialog, a button loader and the ad initializer. It then
 * labels each transition as a rate prompt, an interstitial or a plain load. AdsTests call
 * AdsManager's static methods in sequence: get ready, request, optionally load, then show.
 * MenuTests click the rate dialogs' buttons or press escape, then check the saved choice and which
 * canvas is left active.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

public class SceneChangeTests : Scene
{
    private LoadSceneOnClick loader;
    private GameObject rateDialog;

    private void Lay(bool showAppirater, int appiraterViews, bool showListAd, int listAdViews)
    {
        // Sets BackendConfig's four private switches by name. The frame run at the end lets the
        // new components start, so the ad initializer has loaded an interstitial before the first
        // transition.
        Inspect(Make("Backend").AddComponent<BackendConfig>(), "showAppirater", showAppirater, "appiraterViews", appiraterViews,
            "showListAd", showListAd, "listAdViews", listAdViews);
        // The dialog is a child of its canvas and starts hidden, so a transition that shows the
        // prompt is recognised by the dialog becoming active.
        rateDialog = Make("Rate App Dialog", Make("Rate App Dialog Active Canvas"));
        rateDialog.SetActive(false);
        loader = Make("Button").AddComponent<LoadSceneOnClick>();
        Make("Ads").AddComponent<AdmobInitalize>();
        Host.RunFrame();
    }

    /// <summary>One transition with an ad: what the player saw.</summary>
    private string Transition(int sceneIndex)
    {
        // The shows list keeps growing across transitions, so an ad is detected by an increase
        // over this saved count, not by the list's length.
        int shows = InterstitialAd.shows.Count;
        // -1 marks that nothing has loaded yet, so the final assertion can tell a deferred load
        // from one made during the call.
        SceneManager.loadedSceneIndex = -1;
        // Hiding the dialog again stops a prompt from the previous transition being counted twice.
        rateDialog.SetActive(false);
        loader.LoadSceneByIndex(sceneIndex, true, false);
        if (rateDialog.activeSelf)
        {
            // When the prompt interrupts, the target index must be kept for the dialog to load
            // after the player answers.
            Assert.Equal(sceneIndex, RateAppDialog.nextSceneIndex);
        }
        // If the prompt is shown, nothing is loaded yet. Otherwise, with an ad or without one, the
        // scene must already be loaded when the call returns.
        Assert.Equal(rateDialog.activeSelf ? -1 : sceneIndex, SceneManager.loadedSceneIndex);
        return rateDialog.activeSelf ? "rate" : InterstitialAd.shows.Count > shows ? "ad" : "load";
    }

    [Fact]
    public void TheButtonFormLoadsAtOnce()
    {
        Lay(true, 1, true, 1);
        SystemInfo.deviceType = DeviceType.Handheld;
        // The single-argument form skips prompts and ads, even with both enabled at an interval of
        // 1.
        loader.LoadSceneByIndex(4);
        Assert.Equal(4, SceneManager.loadedSceneIndex);
        Assert.False(rateDialog.activeSelf);
        Assert.Empty(InterstitialAd.shows);
    }

    [Fact]
    public void HandheldShowsTheRatePromptFirstThenAnInterstitialEveryNthTransition()
    {
        Lay(true, 3, true, 2);
        SystemInfo.deviceType = DeviceType.Handheld;
        // Indices 2 to 7 give six transitions. With appiraterViews 3 and listAdViews 2, the
        // expected pattern repeats every three: a plain load, an ad, then the prompt instead of
        // anything else.
        Assert.Equal(new[] { "load", "ad", "rate", "load", "ad", "rate" }, Enumerable.Range(2, 6).Select(Transition));
        // Storing 0 under RATE_DIALOG, as the rate button does, turns the prompt off. The
        // following transitions must then alternate plain loads and interstitials.
        PlayerPrefs.SetInt("RATE_DIALOG", 0);
        Assert.Equal(new[] { "load", "ad", "load", "ad" }, Enumerable.Range(2, 4).Select(Transition));
    }

    [Fact]
    public void DesktopShowsTheRatePromptButNeverAnInterstitial()
    {
        Lay(true, 2, true, 1);
        // No device type is set here. listAdViews 1 would call for an ad on every transition, yet
        // only the prompt on every second transition may interrupt.
        Assert.Equal(new[] { "load", "rate", "load", "rate" }, Enumerable.Range(2, 4).Select(Transition));
        PlayerPrefs.SetInt("RATE_DIALOG", 0);
        Assert.Equal(new[] { "load", "load" }, Enumerable.Range(2, 2).Select(Transition));
    }

    [Theory]
    [InlineData(DeviceType.Desktop)]
    [InlineData(DeviceType.Handheld)]
    public void WithoutBackendConfigATransitionLoadsAtOnce(DeviceType device)
    {
        SystemInfo.deviceType = device;
        // Without Lay, BackendConfig.instance stays null from the base constructor, so the flagged
        // call must still load at once on either device.
        loader = Make("Button").AddComponent<LoadSceneOnClick>();
        loader.LoadSceneByIndex(3, true, false);
        Assert.Equal(3, SceneManager.loadedSceneIndex);
    }

    [Theory]
    [InlineData(DeviceType.Desktop)]
    [InlineData(DeviceType.Handheld)]
    public void TheProgressLoaderOptionLoadsThroughProgressSceneLoader(DeviceType device)
    {
        ProgressSceneLoader progress = Loader();
        Lay(false, 0, false, 0);
        SystemInfo.deviceType = device;
        // The third argument selects the progress path: the loading view appears at once, and the
        // scene arrives only after time passes.
        loader.LoadSceneByIndex(2, false, true);
        Assert.True(progress.loadingView.activeSelf);
        Assert.Equal(-1, SceneManager.loadedSceneIndex);
        Host.RunSeconds(0.1f);
        Assert.Equal(2, SceneManager.loadedSceneIndex);
    }
}

public class AdsTests : Scene
{
    [Theory]
    [InlineData(true, false)]
    [InlineData(false, false)]
    [InlineData(true, true)]
    [InlineData(false, true)]
    public void TheInterstitialShowsWhenLoadedAndTheSceneLoadsWhenItCloses(bool loaded, bool progressLoader)
    {
        Loader();
        AdsManager.getReadyToLoadScene();
        AdsManager.requestInterstitial();
        if (loaded)
        {
            // Skipping this step leaves an interstitial that was requested but never loaded, so
            // showing it must not count as a show.
            AdsManager.loadInterstitial();
        }
        AdsManager.showInterstitial(5, progressLoader);
        Assert.Equal(loaded ? 1 : 0, InterstitialAd.shows.Count);
        Host.RunSeconds(0.1f);
        // Scene 5 must load within 0.1 s whether or not an ad was shown.
        Assert.Equal(5, SceneManager.loadedSceneIndex);
        Assert.Equal(progressLoader, AdsManager.ProgressSceneLoader.loadingView.activeSelf);
        // This is false only when no ad was loaded and the progress path was taken. In the other
        // three cases an interstitial is loaded afterwards.
        Assert.Equal(loaded || !progressLoader, AdsManager.interstitialAd.IsLoaded());
    }

    [Fact]
    public void AdmobInitalizeInitializesOncePerRunAndLoadsTheInterstitial()
    {
        Make("Ads").AddComponent<AdmobInitalize>();
        Host.RunFrame();
        Assert.Equal(Config.admobAppId, MobileAds.appId);
        Assert.True(AdsManager.interstitialAd.IsLoaded());
        Assert.Equal(Config.admobInterstitialAdUnitId, AdsManager.interstitialAd.adUnitId);
        MobileAds.appId = null;
        // Starting a new scene without the base constructor keeps AdmobInitalize's static state.
        // The second instance must therefore not initialize again, and the cleared appId stays
        // null.
        Host.NewScene();
        Make("Ads").AddComponent<AdmobInitalize>();
        Host.RunFrame();
        Assert.Null(MobileAds.appId);
    }

    [Fact]
    public void TheSplashInterstitialShowsWhenLoaded()
    {
        Make("Splash").AddComponent<AdmobTestSplashScript>();
        Host.RunFrame();
        // The splash script uses its own placeholder app id and shows its interstitial once after
        // one frame.
        Assert.Equal("YOUR_ADMOB_TEST_APP_ID", MobileAds.appId);
        Assert.Single(InterstitialAd.shows);
    }

    [Fact]
    public void TheBannerLoadsOnceAtTheBottomAndReportsToTheDebugText()
    {
        Text debugText = Make("DebugText").AddComponent<Text>();
        AdsManager.testDebug();
        Assert.Equal("testing1...", debugText.text);
        AdsManager.requestBanner();
        // The second request must not add a banner: Single fails on zero banners or on two.
        AdsManager.requestBanner();
        BannerView banner = Ad.loads.OfType<BannerView>().Single();
        Assert.Equal(AdPosition.Bottom, banner.position);
        Assert.Equal(Config.admobBannerAdUnitId, banner.adUnitId);
        // The banner's load event overwrites the marker left by testDebug.
        Assert.Equal("HandleAdLoaded event received", debugText.text);
        AdsManager.setTextDebug("shown");
        Assert.Equal("shown", debugText.text);
    }
}

public class MenuTests : Scene
{
    private const string StorePage = "https://play.google.com/store/apps/details?id=com.example.app";

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheRateDialogSavesTheChoiceAndLoadsTheNextScene(bool rate)
    {
        // The buttons are private, so Inspect sets them. The frame lets the dialog start before a
        // button is clicked.
        RateAppDialog dialog = Inspect(Make("Rate Dialog").AddComponent<RateAppDialog>(),
            "rateButton", Make("Rate").AddComponent<Button>(), "cancelButton", Make("Cancel").AddComponent<Button>());
        Host.RunFrame();
        RateAppDialog.nextSceneIndex = 3;
        (rate ? dialog.rateButton : dialog.cancelButton).onClick.Invoke();
        Assert.Equal(rate ? new[] { StorePage } : new string[0], Application.openedURLs);
        // A default of -1 separates a choice that was never written from a stored one: rate saves
        // 0 and cancel saves 1. Either choice still loads the parked scene 3.
        Assert.Equal(rate ? 0 : 1, PlayerPrefs.GetInt("RATE_DIALOG", -1));
        Assert.Equal(3, SceneManager.loadedSceneIndex);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheStartRateDialogSavesTheChoiceAndReturnsToTheMainMenu(bool rate)
    {
        Canvas mainMenu = Make("Main Menu Canvas").AddComponent<Canvas>();
        mainMenu.gameObject.SetActive(false);
        RateAppStartDialog dialog = Inspect(Make("Rate Dialog").AddComponent<RateAppStartDialog>(),
            "rateButton", Make("Rate").AddComponent<Button>(), "cancelButton", Make("Cancel").AddComponent<Button>(),
            "mainMenuCanvas", mainMenu);
        // The dialog canvas sits on the dialog's own object, which must end up inactive while the
        // hidden main menu comes back.
        dialog.rateDialogCanvas = dialog.gameObject.AddComponent<Canvas>();
        Host.RunFrame();
        (rate ? dialog.rateButton : dialog.cancelButton).onClick.Invoke();
        Assert.Equal(rate ? new[] { StorePage } : new string[0], Application.openedURLs);
        Assert.Equal(rate ? 0 : 1, PlayerPrefs.GetInt("RATE_DIALOG", -1));
        Assert.False(dialog.gameObject.activeSelf);
        Assert.True(mainMenu.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(DeviceType.Desktop, null)]
    [InlineData(DeviceType.Handheld, null)]
    [InlineData(DeviceType.Desktop, "Options Canvas")]
    [InlineData(DeviceType.Desktop, "About Canvas")]
    public void EscapeAndTheBackButtonsReturnToTheMainMenu(DeviceType device, string canvas)
    {
        GameObject mainMenu = Make("Main Menu Canvas");
        mainMenu.SetActive(false);
        // A null canvas falls back to "Levels Canvas". That case, like both device types, goes
        // through the escape key rather than a button method.
        GameObject submenu = Make(canvas ?? "Levels Canvas");
        submenu.AddComponent<Canvas>();
        BackToMainMenu menu = submenu.AddComponent<BackToMainMenu>();
        menu.mainMenuCanvas = mainMenu;
        SystemInfo.deviceType = device;
        Host.RunFrame();
        if (canvas == "Options Canvas")
        {
            menu.backToMainMenuFromOptionButton();
        }
        else if (canvas == "About Canvas")
        {
            menu.backToMainMenuFromAboutButton();
        }
        else
        {
            // The key is registered both by name and by KeyCode, and the extra frame lets the
            // script's update see it.
            Input.keys.Add("escape");
            Input.keysDown.Add(KeyCode.Escape);
            Host.RunFrame();
        }
        Assert.False(submenu.activeSelf);
        Assert.True(mainMenu.activeSelf);
    }
}
