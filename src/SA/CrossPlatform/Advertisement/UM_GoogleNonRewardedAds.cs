/*
 * Wraps a Google Mobile Ads interstitial behind the non-rewarded interface: Load creates and
 * requests a new ad, and Show displays it, clears the ready flag and stores a callback that runs
 * when the ad closes.
 */
using System;
using GoogleMobileAds.Api;
using SA.Foundation.Templates;

namespace SA.CrossPlatform.Advertisement
{
    public class UM_GoogleNonRewardedAds : UM_GoogleBaseAds, UM_iNonRewardedAds 
    {

        InterstitialAd m_interstitial;

        Action m_showCallback = null;

        public void Load(Action<SA_Result> callback)
        {
            // Takes the non-rewarded id from the settings singleton for the current platform.
            Load(Foundation.Patterns.SA_ScriptableSingleton<UM_GoogleAdsSettings>.Instance.Platform.NonRewardedId, callback);
        }

        public void Load(string id, Action<SA_Result> callback)
        {
            m_loadCallback = callback;
            // Each Load builds a new ad and handlers, destroying the previous instance.
            m_interstitial?.Destroy();
            m_interstitial = new InterstitialAd(id);
            m_interstitial.OnAdLoaded += HandleAdLoaded;
            m_interstitial.OnAdFailedToLoad += HandleAdFailedToLoad;
            m_interstitial.OnAdClosed += HandleAdClosed;
            m_interstitial.LoadAd(UM_GoogleAdsClient.BuildAdRequest());
        }

        public void Show(Action callabck)
        {
            m_showCallback = callabck;
            // Needs an earlier Load, or m_interstitial is still null.
            m_interstitial.Show();
            m_isReady = false;
        }
        
        void HandleAdClosed(object sender, EventArgs e)
        {
            m_showCallback?.Invoke();
        }
    }
}
