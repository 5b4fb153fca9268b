/*
 * Checks the levels and one-live modes: which level starts from saved progress, winning and
 * saving, failing by a dead wall or by stopping outside an orbit, replaying, the ad that skips a
 * failed level, achievements by levels beaten, running out of levels and no-ads saves. Tests start
 * from hand-written save JSON and move the ball with JumpTo.
 */
using System.Linq;
using SA.CrossPlatform.GameServices;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static Play;

public class LevelsTests
{
    /// <summary>
    /// Position of the current level's goal, looked up afresh on each use.
    /// </summary>
    static Vector3 Win => GameObject.FindWithTag("win").transform.position;
    /// <summary>
    /// Ten units below the ball; the tests jump there to fail a level.
    /// </summary>
    static Vector3 Below => Ball.transform.position + new Vector3(0, -10);

    static void WinLevel()
    {
        // Lets the level's prefab appear before aiming, and the two-second wait covers the flight
        // and the win.
        Do("wait 0.3");
        JumpTo(Win);
        Do("wait 2");
    }

    /// <summary>
    /// For example, won "0,1" with noAds false gives
    /// {"LevelsWonSave":[0,1],"noAds":false,"conectarGPG":true}; doubled braces are literal braces
    /// in the interpolated string, and ToLower turns False into JSON's false.
    /// </summary>
    static void StartLevels(string won, bool noAds = false) =>
        Start("levels", $"{{\"LevelsWonSave\":[{won}],\"noAds\":{noAds.ToString().ToLower()},\"conectarGPG\":true}}");

    [Fact]
    public void The_next_unbeaten_level_starts_and_a_win_saves_progress_and_opens_the_next_one()
    {
        // Levels 0 and 1 are won, so the next unbeaten one, level2, opens.
        StartLevels("0,1");
        Assert.True(Open("level2(Clone)"));
        Assert.True(Printed("[ads] banner shown"));
        WinLevel();
        Assert.True(Open("nextLevelPanel"));
        Assert.False(Open("level2(Clone)"));
        Assert.Contains("\"LevelsWonSave\":[0,1,2]", Saved);
        Assert.True(Printed("[analytics] Level Achieved {Level: 2}"));
        Do("click LevelsManager.ClosePanel next");
        Assert.True(Open("level3(Clone)"));
        Assert.False(Open("nextLevelPanel"));
    }

    [Fact]
    public void Achievements_unlock_by_levels_beaten()
    {
        StartLevels("0");
        // Calls the private Achievements method with 45 levels beaten; the thresholds 10 to 40
        // unlock in that order and none above 45 does.
        typeof(LevelsManager).GetMethod("Achievements", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .Invoke(LevelsManager.levelmanager, new object[] { 45 });
        Assert.Equal(new[] { 10, 20, 30, 40 }.Select(n => "ACHIEVEMENT_ID_LEVEL_" + n), UM_GameService.AchievementsClient.Unlocked);
    }

    [Fact]
    public void A_dead_wall_opens_the_end_panel_and_closing_it_replays_the_level()
    {
        StartLevels("0");
        Do("wait 0.3");
        JumpTo(Below);
        Do("wait 1");
        Assert.True(Open("endLevelPanel"));
        Assert.True(Printed("[analytics] Level Failed {Level: 1}"));
        Assert.False(Open("level1(Clone)"));
        Do("click LevelsManager.ClosePanel end");
        Assert.False(Open("endLevelPanel"));
        Assert.True(Open("level1(Clone)"));
        // A failure adds nothing to the progress.
        Assert.Equal("0", Won);
    }

    [Fact]
    public void A_ball_that_stops_outside_an_orbit_fails_and_ResetLevel_replays_the_level()
    {
        StartLevels("0");
        Do("wait 0.3");
        var first = GameObject.Find("level1(Clone)");
        Do("click LevelsManager.ResetLevel", "wait 0.5");
        // The == test keeps UnityEngine.Object's own equality, which Assert.Null would bypass with
        // a plain reference check.
        Assert.True(first == null);
        Assert.True(Open("level1(Clone)"));
        JumpTo(Ball.transform.position + new Vector3(10, 0));
        // Six seconds lets the ball fly out and stop; exactly one failure must be reported.
        Do("wait 6");
        Assert.True(Open("endLevelPanel"));
        Assert.Equal(1, Count("[analytics] Level Failed"));
    }

    [Fact]
    public void A_finished_ad_skips_the_failed_level_and_a_skipped_one_does_not()
    {
        Start("menu", Played);
        Do("click MainMenu.StartLevels", "wait 0.3");
        JumpTo(Below);
        Do("wait 1");
        // Only the first request is skipped: the next ad finishes, skips level 1 and opens the
        // next-level panel.
        Advertisement.NextResult = ShowResult.Skipped;
        Do("click AdManager.RewardAd levels", "wait 1");
        Assert.Equal("0", Won);
        Do("click AdManager.RewardAd levels", "wait 1");
        Assert.Equal("0,1", Won);
        Assert.True(Open("nextLevelPanel"));
        Assert.False(Open("endLevelPanel"));
    }

    [Fact]
    public void With_no_levels_left_Escape_goes_home_and_RestartLevels_starts_again()
    {
        // All four levels are won, so the finished panel and its achievement appear at once.
        StartLevels("0,1,2,3");
        Assert.True(Open("noLevelsPanel"));
        Assert.True(Printed("[analytics] Levels Finished"));
        Assert.Contains("ACHIEVEMENT_ID_LEVELS_FINISHED", UM_GameService.AchievementsClient.Unlocked);
        Do("click LevelsManager.Share true", "click LevelsManager.Rate", "click LevelsManager.Mute");
        Assert.True(Printed("I have achieved the level 4"));
        Assert.Contains("\"Mute\":true", Saved);
        Do("click LevelsManager.RestartLevels");
        Assert.Contains("\"LevelsWonSave\":[0]", Saved);
        Assert.True(Open("level1(Clone)"));
        // Starts again with every level won, so Escape is tried from the finished state.
        StartLevels("0,1,2,3");
        Do("key Escape");
        Assert.Equal("menu", Engine.ActiveScene);
    }

    [Fact]
    public void Once_no_ads_is_bought_the_levels_and_one_live_make_no_banner_calls()
    {
        StartLevels("0", noAds: true);
        JumpTo(Below);
        // Replaying after a failure and starting one live both run without a single banner line.
        Do("wait 1", "click LevelsManager.ClosePanel end");
        Assert.True(Open("level1(Clone)"));
        Start("onelive", "{\"LevelsWonSave\":[0],\"noAds\":true}");
        Assert.True(Open("level1(Clone)"));
        Assert.False(Printed("[ads] banner"));
    }

    [Fact]
    public void One_live_goes_through_the_levels_and_ends_once_at_the_first_failure()
    {
        Start("onelive", Played);
        Assert.True(Open("level1(Clone)"));
        WinLevel();
        // A win swaps level1 for level2 in the same scene.
        Assert.True(Open("level2(Clone)"));
        Assert.False(Open("level1(Clone)"));
        JumpTo(Below);
        Do("wait 2");
        Assert.True(Game.gameOver);
        Assert.Equal(1, Count("[sound] death"));
        Assert.True(Ball.playerAnim.IsSet("gameover"));
        Assert.True(Printed("[ads] banner hidden"));
        Do("click OneliveManager.Share", "click OneliveManager.Rate", "click OneliveManager.Mute");
        Assert.True(Printed("I'm trying to pass the level 2"));
        Assert.Contains("\"Mute\":true", Saved);
    }

    [Fact]
    public void One_live_finishes_after_its_last_level()
    {
        Start("onelive", Played);
        // Three wins pass every one-live level, and finishing is not a game over.
        for (int level = 1; level <= 3; level++) WinLevel();
        Assert.True(Printed("[analytics] One Live Finished"));
        Assert.False(Game.gameOver);
    }
}
