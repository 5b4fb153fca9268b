// Helpers for the job tests: each starts afresh with its own save folder, plays through the host's
// commands, and reads what the game printed and holds.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    public static string Folder;

    /// <summary>Starts the scene afresh; a save written first (JSON) is what the game loads.</summary>
    public static void Start(string scene, string save = null)
    {
        Folder = Directory.CreateTempSubdirectory("orbit").FullName;
        if (save != null) File.WriteAllText(SavePath, save);
        Host.Start(Folder, scene);
    }

    public const string Played = "{\"BestInfiniteScoreSave\":5,\"LevelsWonSave\":[0],\"conectarGPG\":true}";
    public static string SavePath => Path.Combine(Folder, "data.dat");
    public static string Saved => File.ReadAllText(SavePath);
    public static CargarGuardar2dot0 Game => CargarGuardar2dot0.cargarguardar;
    public static string Won => string.Join(",", Game.LevelsWon);
    public static GravityBall Ball => Object.FindObjectsOfType<GravityBall>().FirstOrDefault(b => !b.rotateUI);
    public static bool Open(string name) => GameObject.Find(name) != null;
    public static int Count(string text) => Engine.Lines.Count(l => l.Contains(text));
    public static bool Printed(string text) => Count(text) > 0;

    public static void Do(params string[] commands)
    {
        foreach (var c in commands) Host.Command(c);
    }

    public static GameObject Nearest(string tag, Vector3 to) =>
        GameObject.FindGameObjectsWithTag(tag).OrderBy(g => Vector3.Distance(g.transform.position, to)).First();

    /// <summary>Waits, orbiting, until the ball points at the target from its planet, then taps.</summary>
    public static void JumpTo(Vector3 target)
    {
        for (int i = 0; i < 600; i++)
        {
            var center = Nearest("orbitable", Ball.transform.position).transform.position;
            // The ball turns about one more fixed step before the tap's frame reads it.
            var ahead = Quaternion.AngleAxis(Ball.rotationVelocity * Engine.FixedTime * 0.8f, Vector3.forward) * (Ball.transform.position - center);
            var aim = target - center;
            if (GravityBall.orbitating && Vector3.Dot(ahead.normalized, aim.normalized) > 0.997f)
            {
                Do("tap");
                return;
            }
            Engine.Frame();
        }
        throw new InvalidOperationException("the ball never lined up");
    }
}
