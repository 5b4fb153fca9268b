/*
 * Shows a Unity Ads rewarded video and, when the viewer finishes it, either continues an endless
 * run or skips a level, depending on the mode string passed in. The mode is kept in a field so
 * that HandleShowResult, which runs later as the ad's result callback, can read it. In "infinite"
 * mode, once ActualContinueTimes reaches MaxContinueTimes, an Android alert is shown instead of a
 * video. A skipped or failed video is only logged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using SA.Android.App;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// ActualContinueTimes only ever increases in this class, so with this limit of 1 a single
    /// infinite continue is offered for the life of the component.
    /// </summary>
    private int MaxContinueTimes = 1;
    public static bool isAdViewed = false;
    private string gameMode;
    private int ActualContinueTimes = 0;

    private static string sceneName;

    private void Start()
    {
        sceneName = SceneManager.GetActiveScene().name;
    }

    public void RewardAd(string gameMode)
    {
        viewAndroidAd(gameMode);
    }
    public void viewAndroidAd(string gameMode)
    {
        // If no rewarded video is ready, nothing happens at all: no click sound, no alert and no
        // mode change.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            Analytics.CustomEvent("Ad Viewed", new Dictionary<string, object>() { });

            audioManager.audiomanager.soundAudio("button");
            this.gameMode = gameMode;

            if (gameMode == "infinite" && ActualContinueTimes < MaxContinueTimes)
            {
                var options = new ShowOptions { resultCallback = HandleShowResult };
                Advertisement.Show("rewardedVideo", options);
                // The count is taken when Show is called, not when the video finishes, so a
                // skipped or failed video still uses up the continue.
                ActualContinueTimes++;
            }
            else
            {
                if (gameMode == "levels")
                {
                    var options = new ShowOptions { resultCallback = HandleShowResult };
                    Advertisement.Show("rewardedVideo", options);
                }
                else
                {
                    // This is reached for "infinite" once the limit is used and for any other mode
                    // string; below the limit an unknown mode does nothing.
                    if (ActualContinueTimes >= MaxContinueTimes)
                    {
                        var alert = new AN_AlertDialog(AN_DialogTheme.Light);
                        alert.Title = "Error";
                        alert.Message = "Only one continue opportunity per game";
                        alert.SetPositiveButton("Okay", () => { });
                        alert.Show();
                    }
                }
            }
        }
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // Any mode other than these two gets no reward even when the video finishes.
                switch (this.gameMode)
                {
                    case "infinite":
                        Generator.generator.ContinueInfinite();
                        CargarGuardar2dot0.cargarguardar.UnlockAchievement("YOUR_ACHIEVEMENT_ID"); //GoodWatcher
                        audioManager.audiomanager.StartMusic(false);
                        break;
                    case "levels":
                        LevelsManager.levelmanager.SkipLevel();
                        break;
                }
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("Video was skipped.");
                break;
            case ShowResult.Failed:
                Debug.LogError("Video failed to show.");
                break;
        }
    }
}
