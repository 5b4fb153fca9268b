// Stand-in for Stans Assets' Ultimate Mobile plugin (SA.CrossPlatform.*): the Google ads client sets up
// and loads with success and prints what its banner does; the game services keep and print the
// achievements unlocked and the scores sent, and answer with success.
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using SA.Foundation.Templates;
using UnityEngine;

namespace SA.CrossPlatform.Advertisement
{
    public enum UM_AdPlatform { GOOGLE }

    public class UM_PlatfromAdIds
    {
        public string AppId, BannerId, NonRewardedId;
    }

    public class UM_GoogleAdsSettings
    {
        public UM_PlatfromAdIds AndroidIds { get; } = new UM_PlatfromAdIds { NonRewardedId = "YOUR_ADMOB_NON_REWARDED_ID" };
        /// <summary>The ids of the platform the game runs on: Android.</summary>
        public UM_PlatfromAdIds Platform => AndroidIds;
    }

    public interface UM_iBannerAds
    {
        void Load(Action<SA_Result> callback);
        void Show(Action callback);
        void Hide();
    }

    public interface UM_iAdsClient
    {
        void Initialize(Action<SA_Result> callback);
        UM_iBannerAds Banner { get; }
    }

    public interface UM_iNonRewardedAds
    {
        void Load(Action<SA_Result> callback);
        void Load(string id, Action<SA_Result> callback);
        void Show(Action callback);
    }

    public static class UM_AdvertisementService
    {
        /// <summary>
        /// The platform argument is ignored, and every call returns a new client.
        /// </summary>
        public static UM_iAdsClient GetClient(UM_AdPlatform platform) => new UM_GoogleAdsClient();
    }

    public class UM_GoogleAdsClient : UM_iAdsClient, UM_iBannerAds
    {
        public static AdRequest BuildAdRequest() => new AdRequest();
        public UM_iBannerAds Banner => this;
        /// <summary>
        /// Initialize and Load call back at once with success, without contacting any ad network.
        /// </summary>
        public void Initialize(Action<SA_Result> callback) => callback(new SA_Result());
        public void Load(Action<SA_Result> callback) => callback(new SA_Result());

        public void Show(Action callback)
        {
            Engine.Print("[ads] banner shown");
            callback();
        }

        public void Hide() => Engine.Print("[ads] banner hidden");
    }

    /// <summary>What the plugin's Google ads share: the load callback and whether an ad is ready.</summary>
    public abstract class UM_GoogleBaseAds
    {
        protected Action<SA_Result> m_loadCallback;
        protected bool m_isReady;

        protected void HandleAdLoaded(object sender, EventArgs args)
        {
            m_isReady = true;
            m_loadCallback?.Invoke(new SA_Result());
        }

        protected void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            m_isReady = false;
            m_loadCallback?.Invoke(new SA_Result(new SA_Error(3, args.Message)));
        }
    }
}

namespace SA.CrossPlatform.GameServices
{
    public class UM_AchievementsClient
    {
        public readonly List<string> Unlocked = new List<string>();

        public void Unlock(string achievementId, Action<SA_Result> callback)
        {
            Unlocked.Add(achievementId);
            Engine.Print("[achievement unlocked] " + achievementId);
            callback(new SA_Result());
        }
    }

    public class UM_LeaderboardsClient
    {
        public readonly List<(string, long)> Sent = new List<(string, long)>();

        public void SubmitScore(string leaderboardId, long score, int context, Action<SA_Result> callback)
        {
            Sent.Add((leaderboardId, score));
            Engine.Print($"[score sent] {leaderboardId}: {score}");
            callback(new SA_Result());
        }
    }

    public static class UM_GameService
    {
        public static UM_AchievementsClient AchievementsClient { get; private set; } = new UM_AchievementsClient();
        public static UM_LeaderboardsClient LeaderboardsClient { get; private set; } = new UM_LeaderboardsClient();
        internal static void Reset() => (AchievementsClient, LeaderboardsClient) = (new UM_AchievementsClient(), new UM_LeaderboardsClient());
    }
}
