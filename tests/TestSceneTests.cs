/*
 * Drives the camera-shake test scene and an ad wrapper through frame-stepped scripts. It checks
 * the mover's path, the rotator's angle, each shake source's effect on the camera's local
 * position, and the interstitial load and show callbacks. Helpers find the player by tag, read the
 * camera shaker's local position, and pull each shake component's private _shakeInstance by
 * reflection. StartStill silences the distance shake, so a nonzero camera offset can be pinned on
 * the one source under test.
 */
using EZCameraShake;
using SA.CrossPlatform.Advertisement;
using SA.Foundation.Templates;
using UnityEngine;
using Xunit;
using static Play;

public class TestSceneTests
{
    static Transform Mover => GameObject.FindWithTag("Player").transform;
    static Vector3 Camera => Object.FindObjectOfType<CameraShaker>().transform.localPosition;

    /// <summary>
    /// Reads the private field by name from the first live T, so renaming that field breaks these
    /// tests at run time, not at compile time.
    /// </summary>
    static CameraShakeInstance ShakeOf<T>() where T : MonoBehaviour =>
        (CameraShakeInstance)typeof(T).GetField("_shakeInstance", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Object.FindObjectOfType<T>());

    // Only the shake under test moves the camera.
    static void StartStill()
    {
        Start("test");
        ShakeOf<ShakeByDistance>().ScaleMagnitude = 0;
        GameObject.Find("shakeByDistance").SetActive(false);
    }

    static void RunUntil(System.Func<bool> done)
    {
        // Caps the loop at 1200 frames so a condition that never holds cannot hang the test; the
        // assertions that follow then catch the miss.
        for (int i = 0; i < 1200 && !done(); i++) Engine.Frame();
    }

    [Fact]
    public void The_moving_planet_turns_back_at_each_wall_and_the_rotator_turns()
    {
        Start("test");
        float low = 0, high = 0;
        // Tracks the lowest and highest x over 720 frames; the ranges below require the mover to
        // come within 0.1 of ±4 without passing it.
        for (int i = 0; i < 60 * 12; i++, Engine.Frame())
            (low, high) = (System.Math.Min(low, Mover.position.x), System.Math.Max(high, Mover.position.x));
        Assert.InRange(high, 3.9f, 4);
        Assert.InRange(low, -4, -3.9f);
        Start("test");
        Do("wait 0.98");
        // After 0.98 seconds the rotator's right axis must point straight up, to two decimals.
        Assert.Equal(1, Vector3.Dot(GameObject.Find("rotator").transform.right, Vector3.up), 2);
    }

    [Fact]
    public void ShakeByDistance_shakes_more_the_nearer_the_player()
    {
        Start("test");
        Do("wait 0.5");
        // The expected scale falls linearly over 10 units from (-2.5, 0): a mover 4 units away
        // gives 1 - 4/10 = 0.6.
        Assert.Equal(1 - Vector3.Distance(Mover.position, new Vector3(-2.5f, 0)) / 10, ShakeOf<ShakeByDistance>().ScaleMagnitude, 3);
        Assert.NotEqual(Vector3.zero, Camera);
    }

    [Fact]
    public void ShakeOnKeyPress_shakes_once_and_fades_out()
    {
        StartStill();
        GameObject.Find("shakeOnTrigger").SetActive(false);
        Do("wait 0.1");
        Assert.Equal(Vector3.zero, Camera);
        Do("key LeftShift", "wait 1");
        Assert.NotEqual(Vector3.zero, Camera);
        Do("wait 4.5");
        // After 4.5 more seconds the key-press shake must have faded to an exactly zero offset.
        Assert.Equal(Vector3.zero, Camera);
    }

    [Fact]
    public void ShakeOnTrigger_shakes_while_the_player_is_inside()
    {
        StartStill();
        // The trigger shake is not felt the moment the mover passes x 1.3, but it is felt 1.2
        // seconds later.
        RunUntil(() => Mover.position.x > 1.3f);
        Assert.Equal(Vector3.zero, Camera);
        Do("wait 1.2");
        Assert.NotEqual(Vector3.zero, Camera);
        // Once the mover is back below x 1.5, the offset must be gone within 3.1 seconds.
        RunUntil(() => Mover.position.x < 1.5f);
        Do("wait 3.1");
        Assert.Equal(Vector3.zero, Camera);
    }

    [Fact]
    public void An_interstitial_loads_then_shows_and_calls_back_when_closed()
    {
        Start("menu");
        var ads = new UM_GoogleNonRewardedAds();
        SA_Result loaded = null;
        bool closed = false;
        ads.Load(r => loaded = r);
        ads.Show(() => closed = true);
        // Both callbacks have run by the time Load and Show return, with no frames stepped in
        // between.
        Assert.True(loaded.IsSucceeded);
        Assert.True(closed);
        Assert.True(Printed("[ads] interstitial YOUR_ADMOB_NON_REWARDED_ID shown"));
        // An empty id makes Load report failure through the same callback.
        ads.Load("", r => loaded = r);
        Assert.False(loaded.IsSucceeded);
    }
}
