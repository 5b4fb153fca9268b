// Stand-in for Google Mobile Ads (GoogleMobileAds.Api), an ad service: an interstitial loads at once,
// and shown, it prints and closes.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest { }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            if (string.IsNullOrEmpty(adUnitId)) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No ad unit id" });
            else OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            UnityEngine.Engine.Print("[ads] interstitial " + adUnitId + " shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Releases the ad: its handlers are let go.</summary>
        public void Destroy()
        {
            OnAdLoaded = OnAdClosed = null;
            OnAdFailedToLoad = null;
        }
    }
}
