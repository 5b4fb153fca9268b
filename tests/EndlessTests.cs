/*
 * Plays the endless mode from the menu and checks its rules: scoring, the draining and refilling
 * bar, rows that harden with score and are recycled, game over with its saved best, leaderboard
 * score and achievements, the one ad continue, the end panel buttons and short-lived effects. Each
 * test starts afresh through Play.Start, steers the ball only with JumpTo and host commands, and
 * reads the game's singleton, the scene, printed lines and the save file.
 */
using System.IO;
using System.Linq;
using EZCameraShake;
using SA.CrossPlatform.GameServices;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using static Play;

public class EndlessTests
{
    static Generator Generator => Object.FindObjectOfType<Generator>();
    /// <summary>
    /// The bar's level is read as the fill's width, and the tests take a smaller width as a more
    /// drained bar.
    /// </summary>
    static float Fill => Object.FindObjectOfType<ProgressBar>().progresBarFill.sizeDelta.x;

    static void StartEndless()
    {
        Start("menu", Played);
        Do("click MainMenu.StartInfinite", "wait 0.5");
    }

    /// <summary>
    /// The lowest orbitable planet more than one unit above the ball; First throws if there is
    /// none.
    /// </summary>
    static GameObject NextPlanet() => GameObject.FindGameObjectsWithTag("orbitable")
        .Where(p => p.transform.position.y > Ball.transform.position.y + 1).OrderBy(p => p.transform.position.y).First();

    // Jumps away from every planet, so that the bar drains and ends the game.
    static void JumpIntoSpace()
    {
        // Aims ten units below the ball, away from the planets above it; the tests rely on the
        // four-second wait for the bar to run out.
        JumpTo(Ball.transform.position + new Vector3(0, -10));
        Do("wait 4");
    }

    [Fact]
    public void A_jump_to_a_new_planet_scores_a_point_while_the_bar_drains_and_refills()
    {
        StartEndless();
        JumpTo(NextPlanet().transform.position);
        Do("wait 0.3");
        // Sampled mid-flight, 0.3 s after the tap, so the later check shows the bar rose again
        // after landing.
        var drained = Fill;
        Assert.True(drained < 300);
        Do("wait 2");
        Assert.Equal(1, Game.InfiniteScore);
        Assert.True(GravityBall.orbitating);
        Assert.True(Fill > drained);
        Assert.Equal("1", GameObject.Find("ScoreText").GetComponent<Text>().text);
    }

    [Fact]
    public void Rows_spawn_with_height_harder_with_score_and_the_destructor_recycles_them()
    {
        StartEndless();
        // Set before the jump so the rows spawned on landing use score 60.
        Game.InfiniteScore = 60;
        var first = Nearest("orbitable", Ball.transform.position);
        JumpTo(NextPlanet().transform.position);
        Do("wait 2");
        // rows is a deferred query, so every assertion reruns the tag searches at that moment, and
        // the last one sees the rows left after the later half-second wait.
        var rows = GameObject.FindGameObjectsWithTag("wall").Concat(GameObject.FindGameObjectsWithTag("deadwall")).Select(w => w.transform.position);
        Assert.Contains(rows, w => w.x == 3.5f && w.y > 30);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("deadwall"));
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("deadblade"));
        var moving = Object.FindObjectsOfType<Planet>().First(p => p.movingPlanet).transform;
        var x = moving.position.x;
        Do("wait 0.5");
        Assert.NotEqual(x, moving.position.x);
        Assert.False(first.activeSelf);
        Assert.DoesNotContain(rows, w => w.y < GameObject.Find("destructor").transform.position.y);
    }

    [Fact]
    public void A_drained_bar_ends_the_game_with_the_end_panel_the_best_saved_the_score_sent_and_achievements()
    {
        StartEndless();
        // Above the Played save's best of 5, so 20 becomes the new best, is saved and is sent to
        // the leaderboard.
        Game.InfiniteScore = 20;
        JumpIntoSpace();
        Assert.True(Game.gameOver);
        Assert.True(Open("endPanel"));
        Assert.Equal("20", GameObject.Find("nowText").GetComponent<Text>().text);
        Assert.Equal("20", GameObject.Find("bestText").GetComponent<Text>().text);
        Assert.Contains("\"BestInfiniteScoreSave\":20", Saved);
        Assert.Contains(("YOUR_LEADERBOARD_INFINITE_ID", 20L), UM_GameService.LeaderboardsClient.Sent);
        Assert.Equal(new[] { "YOUR_ACHIEVEMENT_MASS_POWER_ID", "YOUR_ACHIEVEMENT_COSMIC_MASTER_ID" }, UM_GameService.AchievementsClient.Unlocked);
        Assert.Equal(1, Count("[sound] death"));
    }

    [Fact]
    public void A_tie_with_the_best_score_is_not_saved()
    {
        StartEndless();
        // Equal to the Played save's best of 5; with the save file deleted first, any write on
        // game over would make it reappear.
        Game.InfiniteScore = 5;
        File.Delete(SavePath);
        JumpIntoSpace();
        Assert.True(Game.gameOver);
        Assert.False(File.Exists(SavePath));
    }

    [Theory]
    [InlineData("deadWall")]
    [InlineData("blade")]
    public void A_dead_wall_or_a_blade_ends_the_game(string prefab)
    {
        StartEndless();
        var center = Nearest("orbitable", Ball.transform.position).transform.position;
        // Reflection reads the Generator's public prefab field named by the case, and the hazard
        // goes three units above the current planet, where the ball is then aimed.
        var hazard = Object.Instantiate((GameObject)typeof(Generator).GetField(prefab).GetValue(Generator), center + new Vector3(0, 3), Quaternion.identity);
        hazard.GetComponent<Planet>().touchedByPlayer = true;
        JumpTo(center + new Vector3(0, 3));
        Do("wait 0.5");
        Assert.True(Game.gameOver);
        Assert.True(Ball.playerAnim.IsSet("gameover"));
    }

    [Fact]
    public void A_finished_ad_continues_once_and_a_second_try_shows_the_dialog()
    {
        StartEndless();
        JumpIntoSpace();
        // The argument picks the endless mode's reward.
        Do("click AdManager.RewardAd infinite", "wait 2");
        Assert.False(Open("endPanel"));
        Assert.True(GravityBall.orbitating);
        Assert.False(Game.gameOver);
        Assert.Contains("YOUR_ACHIEVEMENT_SECOND_CHANCE_ID", UM_GameService.AchievementsClient.Unlocked);
        JumpIntoSpace();
        // A second request in the same game is refused with a dialog and plays no ad, so only one
        // show is counted.
        Do("click AdManager.RewardAd infinite", "wait 2");
        Assert.True(Printed("[dialog] Error: Only one continue opportunity per game"));
        Assert.True(Open("endPanel"));
        Assert.Equal(1, Count("[ads] rewardedVideo shown"));
    }

    [Fact]
    public void A_skipped_ad_gives_no_continue()
    {
        StartEndless();
        JumpIntoSpace();
        // Makes the next ad report a skip, so no continue is given.
        Advertisement.NextResult = ShowResult.Skipped;
        Do("click AdManager.RewardAd infinite", "wait 2");
        Assert.True(Printed("Warning: Video was skipped."));
        Assert.True(Open("endPanel"));
        Assert.True(Game.gameOver);
    }

    [Fact]
    public void The_end_panel_restarts_shares_the_score_rates_mutes_and_goes_home()
    {
        StartEndless();
        Game.InfiniteScore = 3;
        JumpIntoSpace();
        Do("click Generator.Share", "click Generator.Rate", "click Generator.Mute");
        Assert.True(Printed("I reached 3 orbits"));
        Assert.True(Printed("[url opened] market://"));
        Assert.Contains("\"Mute\":true", Saved);
        Do("click Generator.RestartInfinite", "wait 0.5");
        Assert.Equal((0, false, false), (Game.InfiniteScore, Game.gameOver, Open("endPanel")));
        JumpIntoSpace();
        Do("click Generator.GoHome");
        Assert.Equal(("menu", false), (Engine.ActiveScene, Game.gameOver));
    }

    [Fact]
    public void Orbit_pulses_and_wall_smoke_show_then_end_themselves_and_the_camera_shakes()
    {
        StartEndless();
        var camera = Object.FindObjectOfType<CameraShaker>().transform;
        Assert.True(Open("pulseCreator(Clone)"));
        // The pulse effect must end itself within this wait, and the camera stays still while
        // nothing has been hit.
        Do("wait 1.5");
        Assert.False(Open("pulseCreator(Clone)"));
        Assert.Equal(Vector3.zero, camera.localPosition);
        JumpTo(Ball.transform.position + new Vector3(10, 0));
        // Steps single frames, up to 60, until the smoke appears, since the effect ends itself and
        // a fixed wait could miss it.
        for (int i = 0; i < 60 && !Open("smokeColision(Clone)"); i++) Engine.Frame();
        Assert.True(Open("smokeColision(Clone)"));
        Assert.True(Printed("[sound] ballCol"));
        Assert.NotEqual(Vector3.zero, camera.localPosition);
    }
}
