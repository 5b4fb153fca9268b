// The start: does the Unity player's part. It builds the scenes in code (Scenes.cs), runs frames, and
// turns typed commands into button clicks, keys and taps.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using EZCameraShake;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Commands come from standard input, one per line. The loop ends when the game sets
    /// Engine.Quit or when ReadLine returns null at the end of input.
    /// </summary>
    public static void Main(string[] args)
    {
        // If an argument is missing, the save folder becomes "orbit-save" under the system temp
        // path and the first scene becomes "menu".
        Start(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "orbit-save"), args.Length > 1 ? args[1] : "menu");
        for (string line; !Engine.Quit && (line = Console.ReadLine()) != null;) Command(line);
    }

    /// <summary>Starts afresh with saveFolder as persistentDataPath, opens the first scene and runs its first frame.</summary>
    public static void Start(string saveFolder, string firstScene)
    {
        // Reset comes first so that a repeated Start begins from an empty engine. The folder is
        // created before persistentDataPath points at it. Scenes.Register fills Engine.Scenes
        // before any scene is opened by name.
        Engine.Reset();
        Directory.CreateDirectory(saveFolder);
        Application.persistentDataPath = saveFolder;
        Scenes.Register();
        Engine.Open(firstScene);
        Engine.Frame();
    }

    /// <summary>Runs one typed command; anything after # is a comment.</summary>
    public static void Command(string line)
    {
        // Text after # is dropped. The rest splits on spaces into at most three words, and the
        // third keeps its inner spaces: "click A.B x y # note" gives click, A.B and "x y". A blank
        // or comment-only line gives no words, so FirstOrDefault is null.
        var word = line.Split('#')[0].Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // Commands that act on the game fall through to the frames below. Wait, show and
            // unknown commands return without running a frame.
            switch (word.FirstOrDefault())
            {
                case null: return;
                // A missing target makes word[1] throw IndexOutOfRangeException, which is reported
                // as "cannot do". The argument is null when only two words were typed.
                case "click": Click(word[1], word.ElementAtOrDefault(2)); break;
                // A name that is not a KeyCode member makes Enum.Parse throw ArgumentException.
                case "key": Input.Press(Enum.Parse<KeyCode>(word[1])); break;
                case "tap": Input.Tap(); break;
                // The seconds are parsed with the invariant culture, so "0.5" is read the same
                // under any locale.
                case "wait": Engine.Run(float.Parse(word[1], CultureInfo.InvariantCulture)); return;
                case "show": Show(); return;
                default: Engine.Print("unknown command: " + line); return;
            }
            // A scene loaded in this frame gets its first frame too, as the screen shows it.
            int loads = Engine.SceneLoads;
            Engine.Frame();
            if (Engine.SceneLoads != loads) Engine.Frame();
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            // Only these three exception types are reported here; any other escapes Command.
            Engine.Print("cannot do: " + line);
        }
    }

    // Calls the public method on the active component, as a button's OnClick does.
    static void Click(string target, string argument)
    {
        // The target is "TypeName.MethodName". Without a dot, name[1] throws, and Command reports
        // "cannot do".
        var name = target.Split('.');
        // The match is on the short type name only, and the first active component found wins when
        // several share it.
        var component = Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == name[0]);
        // This is null when no such component is active or it has no public method of that name.
        var method = component?.GetType().GetMethod(name[1]);
        if (method == null)
        {
            Engine.Print("nothing active to click: " + target);
            return;
        }
        var parameters = method.GetParameters();
        try
        {
            // Only the first parameter takes the typed argument, converted with the invariant
            // culture ("3" becomes 3 for an int). Every other parameter, and the first when no
            // argument was typed, gets its declared default value.
            method.Invoke(component, parameters.Select((p, i) => i == 0 && argument != null
                ? Convert.ChangeType(argument, p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray());
        }
        catch (System.Reflection.TargetInvocationException e)
        {
            // An exception thrown inside the clicked method arrives wrapped. The inner one is
            // printed, and the command still runs its frames.
            Engine.Print("Exception: " + e.InnerException);
        }
    }

    static void Show()
    {
        var save = CargarGuardar2dot0.cargarguardar;
        Engine.Print($"scene {Engine.ActiveScene} | mode {save.currentGameMode} | score {save.InfiniteScore} | best {save.BestInfiniteScore}"
            + $" | levels won {string.Join(",", save.LevelsWon)} | game over {save.gameOver} | music {(audioManager.audiomanager.audioSource_MUSIC.isPlaying ? "on" : "off")}");
        var ball = Object.FindObjectOfType<GravityBall>();
        if (ball)
        {
            // Orbitable planets within 12 units of the ball are listed from lowest to highest y.
            var near = GameObject.FindGameObjectsWithTag("orbitable").Select(p => p.transform.position)
                .Where(p => Vector3.Distance(p, ball.transform.position) < 12).OrderBy(p => p.y);
            Engine.Print($"ball {(Vector2)ball.transform.position} orbiting {GravityBall.orbitating} | planets near: {string.Join(" ", near.Select(p => (Vector2)p))}");
        }
        var moving = Object.FindObjectsOfType<Planet>().Where(p => p.movingPlanet || p.blade).Select(p => (Vector2)p.transform.position);
        if (moving.Any()) Engine.Print("moving: " + string.Join(" ", moving));
        var camera = Object.FindObjectOfType<CameraShaker>();
        if (camera) Engine.Print("camera " + camera.transform.position);
        var canvas = GameObject.Find("Canvas");
        // Canvas children are listed when active themselves, which shows which panels are switched
        // on.
        if (canvas) Engine.Print("open: " + string.Join(", ", Enumerable.Range(0, canvas.transform.childCount)
            .Select(i => canvas.transform.GetChild(i).gameObject).Where(g => g.activeSelf).Select(g => g.name)));
        Engine.Print("texts: " + string.Join(", ", Object.FindObjectsOfType<Text>().Select(t => $"{t.name} \"{t.text}\"")));
    }
}
