/*
 * Checks the main menu: defaults and ad setup with no save, Google Play sign-in through the
 * connect button, save flags that skip sign-in, banners and sound, loading a malformed or written
 * save, the tutorial on a first connection, each mode's button, the share, services, rate, mute
 * and quit buttons, the no-ads purchase and the orbiting menu ball.
 */
using System.IO;
using SA.Android.GMS.Auth;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MenuTests
{
    [Fact]
    public void Start_with_no_save_loads_the_defaults_sets_up_ads_and_signs_in_silently()
    {
        Start("menu");
        // With no save: best 0, only level 0 won, the first connection flag set and ads on.
        Assert.Equal((0, "0", true, false), (Game.BestInfiniteScore, Won, Game.firstConection, Game.noAds));
        Assert.True(Advertisement.isInitialized);
        Assert.True(Printed("Banner ad loaded"));
        // The start-up sign-in ends in an error dialog, yet auto sign-in stays on and no save file
        // is written.
        Assert.True(Printed("[dialog] Error: Error connecting to Google Play Games"));
        Assert.True(Game.conectarGPG);
        Assert.False(File.Exists(SavePath));
    }

    [Fact]
    public void The_connect_button_asks_the_player_a_cancel_turns_auto_sign_in_off_and_a_success_turns_it_on()
    {
        Start("menu");
        // A cancelled sign-in saves auto sign-in as off.
        AN_GoogleSignInClient.Answer = "CANCELED";
        Do("click MainMenu.ConectarGPG");
        Assert.Contains("\"conectarGPG\":false", Saved);
        Assert.Equal(1, Count("[dialog]"));
        AN_GoogleSignInClient.Answer = null;
        Do("click MainMenu.ConectarGPG");
        Assert.Contains("\"conectarGPG\":true", Saved);
        // Going to the tutorial and back reloads the menu, which signs in silently now that auto
        // sign-in is on; the dialog count stays at one throughout.
        Do("click MainMenu.StartTutorial", "click GravityBall.loadScene menu");
        Assert.True(Printed("[sign-in] silent, asking for id, email, profile: signed in"));
        Assert.Equal(1, Count("[dialog]"));
    }

    [Fact]
    public void A_save_without_auto_sign_in_with_no_ads_and_mute_skips_them_at_start()
    {
        // The save lacks conectarGPG, so no sign-in is tried; noAds skips the banner and hides its
        // icon, and Mute shows the muted sprite.
        Start("menu", "{\"LevelsWonSave\":[0],\"Mute\":true,\"noAds\":true}");
        Assert.False(Printed("[sign-in]"));
        Assert.False(Printed("Banner ad loaded"));
        Assert.Null(Game.levelsBanner);
        Assert.False(Open("noAds"));
        Assert.Equal("muted", GameObject.FindWithTag("mute").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void A_malformed_save_gives_the_defaults_and_a_saved_game_loads_back()
    {
        // The JSON is cut off, so loading falls back to the defaults.
        Start("menu", "{\"BestInfiniteScoreSave\": oops");
        Assert.Equal((0, "0", true), (Game.BestInfiniteScore, Won, Game.firstConection));
        Game.BestInfiniteScore = 12;
        Game.LevelsWon.Add(1);
        Game.firstConection = false;
        Game.Guardar();
        // Host.Start reuses the same folder, unlike Play.Start, so the file Guardar just wrote is
        // what loads.
        Host.Start(Folder, "menu");
        Assert.Equal((12, "0,1", false), (Game.BestInfiniteScore, Won, Game.firstConection));
    }

    [Fact]
    public void A_first_connection_goes_to_the_tutorial_and_then_each_button_starts_its_mode()
    {
        Start("menu");
        // The first connection sends any mode button to the tutorial and clears the flag; later
        // clicks reach their own modes.
        Do("click MainMenu.StartOneLive");
        Assert.Equal("tutorial", Engine.ActiveScene);
        Assert.False(Game.firstConection);
        Do("click GravityBall.loadScene menu", "click MainMenu.StartInfinite");
        Assert.Equal(("infinite", CargarGuardar2dot0.gameModes.endless), (Engine.ActiveScene, Game.currentGameMode));
        Do("click Generator.GoHome", "click MainMenu.StartLevels");
        Assert.Equal(("levels", CargarGuardar2dot0.gameModes.levels), (Engine.ActiveScene, Game.currentGameMode));
        Do("click LevelsManager.GoHome", "click MainMenu.StartOneLive");
        Assert.Equal(("onelive", CargarGuardar2dot0.gameModes.onelive), (Engine.ActiveScene, Game.currentGameMode));
        Do("click OneliveManager.GoHome", "click MainMenu.StartTutorial");
        Assert.Equal(("tutorial", CargarGuardar2dot0.gameModes.tutorial), (Engine.ActiveScene, Game.currentGameMode));
    }

    [Fact]
    public void Menu_buttons_share_show_the_game_services_rate_mute_and_Escape_quits()
    {
        Start("menu", Played);
        Do("click MainMenu.Share", "click MainMenu.ShowLeaderboards", "click MainMenu.ShowAchievements", "click MainMenu.Rate", "click MainMenu.Mute");
        Assert.True(Printed("[share sheet] android.intent.action.SEND text/plain android.intent.extra.TEXT=Share it to your friends! | Have you played"));
        Assert.True(Printed("[screen opened] com.google.android.gms.games.SHOW_LEADERBOARDS"));
        Assert.True(Printed("[screen opened] com.google.android.gms.games.SHOW_ACHIEVEMENTS"));
        Assert.True(Printed("[url opened] market://details?id=com.belsalix.orbitaljump"));
        Assert.Contains("\"Mute\":true", Saved);
        Assert.Equal("muted", GameObject.FindWithTag("mute").GetComponent<Image>().sprite.name);
        Do("key Escape");
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void The_store_answers_unpaid_and_leaves_no_ads_off()
    {
        Start("menu", Played);
        Do("click IAPScript.BuyNoAds");
        Assert.True(Printed("[store] purchase of noads: not paid"));
        Assert.False(Game.noAds);
        Assert.True(Open("noAds"));
    }

    [Fact]
    public void A_paid_no_ads_purchase_is_saved_and_hides_its_icon()
    {
        Start("menu", Played);
        // Marking the noads product as paid lets the purchase go through.
        UnityPurchasing.Paid.Add(IAPScript.noads);
        Do("click IAPScript.BuyNoAds");
        Assert.True(Game.noAds);
        Assert.Contains("\"noAds\":true", Saved);
        Assert.False(Open("noAds"));
    }

    [Fact]
    public void The_menu_ball_orbits_its_planet_and_ignores_taps()
    {
        Start("menu");
        Do("wait 1");
        var ball = Object.FindObjectOfType<GravityBall>().transform;
        var before = ball.position;
        // Neither a tap nor Space launches the menu ball; it keeps orbiting.
        Do("tap", "key Space", "wait 0.3");
        Assert.True(GravityBall.orbitating);
        Assert.NotEqual(before, ball.position);
        // The distance to the origin must match to one decimal place, so the ball moved along its
        // orbit, not away from it.
        Assert.Equal(Vector3.Distance(before, Vector3.zero), Vector3.Distance(ball.position, Vector3.zero), 1);
    }
}
