/*
 * Plays through the tutorial from the main menu and checks the tap hint, the end hint and the
 * saved flag. It then forces a missed jump to watch the DeadBar drain, show the death hint and
 * refill on reset. Both tests step frames through Do and set static game state such as
 * GravityBall.orbitating and Game.gameOver directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class TutorialTests
{
    [Fact]
    public void The_ball_jumps_only_in_the_zones_with_the_tap_hint_and_the_end_is_shown_and_saved()
    {
        Start("menu");
        Do("click MainMenu.StartInfinite", "wait 0.2", "tap", "wait 0.1");
        Assert.Equal("tutorial", Engine.ActiveScene);
        Assert.True(GravityBall.orbitating);
        // The tap hint is hidden on arrival and appears only after half a second in orbit.
        Assert.False(Open("tapTutorial"));
        Do("wait 0.5");
        Assert.True(Open("tapTutorial"));
        Do("key Space", "wait 1.5", "key DownArrow", "wait 1.5");
        Assert.True(Open("endTutorial"));
        Assert.False(Open("deadTutorial"));
        // Finishing the tutorial must write the first-connection flag as false into the saved
        // data.
        Assert.Contains("\"firstConection\":false", Saved);
    }

    [Fact]
    public void A_missed_jump_drains_the_DeadBar_to_the_death_hint_and_reset_refills_it()
    {
        Start("tutorial");
        Do("wait 0.7");
        // Hiding every orbitable planet above y 1 leaves nothing to land on, so the next tap's
        // jump misses.
        foreach (var planet in GameObject.FindGameObjectsWithTag("orbitable").Where(p => p.transform.position.y > 1)) planet.SetActive(false);
        var bar = Object.FindObjectOfType<DeadBar>();
        Do("tap", "wait 0.5");
        Assert.InRange(bar.actualValue, 0.01f, 0.99f);
        var drained = bar.actualValue;
        GravityBall.orbitating = true; // one frame in an orbit: the drain goes on from the bar's value
        Engine.Frame();
        GravityBall.orbitating = false;
        Engine.Frame();
        // Across those two frames the bar may drop by at most 0.1 or rise by at most 0.05, so the
        // orbit frame must not refill it.
        Assert.InRange(bar.actualValue, drained - 0.1f, drained + 0.05f);
        Do("wait 1");
        Assert.True(Open("deadTutorial"));
        Assert.False(Open("tapTutorial"));
        // Setting gameOver first lets the test confirm that the reset click clears it.
        Game.gameOver = true;
        Do("click DeadBar.reset");
        Assert.Equal(1, bar.actualValue, 2);
        Assert.Equal(1, Ball.playerTrailR.time, 2);
        Assert.False(Game.gameOver);
    }
}
