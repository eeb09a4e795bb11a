// Stand-in for the Google Mobile Ads plugin: not the real plugin, and no ad is ever fetched or shown.
// It is a plain ad service with only the members that the game's scripts call: LoadAd reports
// OnAdLoaded, and an interstitial stays loaded until Show(), which reports OnAdOpening and then
// OnAdClosed, as if the player closed the ad at once.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>The app id given to the last Initialize; null before it.</summary>
        public static string appId;

        public static void Initialize(string appId)
        {
            MobileAds.appId = appId;
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    /// <summary>What a banner and an interstitial share: an ad unit, its events and its load.</summary>
    public abstract class Ad
    {
        /// <summary>Every ad loaded, in order.</summary>
        public static readonly List<Ad> loads = new List<Ad>();
        public readonly string adUnitId;
        protected bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        protected Ad(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            loads.Add(this);
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        protected void Open()
        {
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BannerView : Ad
    {
        public readonly AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base(adUnitId)
        {
            this.position = position;
        }

        /// <summary>Releases the banner's native view; the stand-in has none.</summary>
        public void Destroy() { }
    }

    public class InterstitialAd : Ad
    {
        /// <summary>Every interstitial shown, in order.</summary>
        public static readonly List<InterstitialAd> shows = new List<InterstitialAd>();

        public InterstitialAd(string adUnitId) : base(adUnitId) { }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            loaded = false;
            shows.Add(this);
            Open();
        }
    }
}
