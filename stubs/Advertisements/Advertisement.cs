// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service: ready once initialized; a shown
// ad prints and ends Finished, unless a test sets another result for the next show.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }
        /// <summary>The result of the next show; tests set it.</summary>
        public static ShowResult NextResult = ShowResult.Finished;

        internal static void Reset() => (isInitialized, NextResult) = (false, ShowResult.Finished);

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Engine.Print($"[ads] initialized {gameId} test mode {testMode}");
        }

        public static bool IsReady(string placementId) => isInitialized;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = NextResult;
            NextResult = ShowResult.Finished;
            Engine.Print($"[ads] {placementId} shown: {result}");
            showOptions.resultCallback?.Invoke(result);
        }
    }
}
