// The scenes, built in code as the Unity scenes would hold them: just what the scripts look up by
// field, name, tag or layer, wired as they expect. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EZCameraShake;
using UnityEngine;
using UnityEngine.UI;

static class Scenes
{
    /// <summary>
    /// These names are the ones that Host's second argument and Engine.Open take.
    /// </summary>
    public static void Register()
    {
        Engine.Scenes["menu"] = Menu;
        Engine.Scenes["infinite"] = Infinite;
        Engine.Scenes["tutorial"] = Tutorial;
        Engine.Scenes["levels"] = Levels;
        Engine.Scenes["onelive"] = Onelive;
        Engine.Scenes["test"] = Test;
    }

    static void Menu()
    {
        var canvas = Common();
        // The no-ads icon sits under the canvas, and MainMenu is given a reference to it.
        Obj("MainMenu").Add<MainMenu>(m => m.noAdsIcon = Obj("noAds", 0, 0, canvas));
        Obj("IAP").Add<IAPScript>();
        Orbitable(0, 0).layer = LayerMask.NameToLayer("UI");
        // The menu ball is passed the "Untagged" tag instead of the default "player", and it turns
        // as a UI element.
        Ball(-3, 0, null, "Untagged").rotateUI = true;
    }

    static void Infinite()
    {
        var canvas = Common();
        Label(canvas, "ScoreText", "0");
        // The end panel starts inactive.
        var endPanel = Obj("endPanel", 0, 0, canvas, active: false);
        var ball = Ball(-1.6f, 0);
        // The starting planet counts as already touched by the player.
        Orbitable(0, 0).GetComponent<Planet>().touchedByPlayer = true;
        var bar = Obj("progressBar", 0, 0, canvas);
        var barAnim = bar.Add<Animator>();
        bar.Add<ProgressBar>(p =>
        {
            // The fill's width of 300 matches the bar's maxWidth of 300.
            p.progresBarFill = Obj("fill", 0, 0, bar).Add<RectTransform>(r => r.sizeDelta = new Vector2(300, 20));
            p.progresBarAnim = barAnim;
            Set(p, ("maxWidth", 300f), ("reductionVelocity", 100f), ("augmentVelocity", 200f));
            // A full bar ends the run through the ball's gameOver.
            p.OnComplete.AddListener(ball.gameOver);
        });
        // Range(-6, 20) gives rows at y = -6 to 13, each with a wall at x = -3.5 and another at x
        // = 3.5. The generator is handed walls[0], the bottom pair at y = -6, as its side walls.
        var walls = Enumerable.Range(-6, 20).Select(y => (left: Wall(-3.5f, y), right: Wall(3.5f, y))).ToList();
        // The generator rises ahead of the ball, spawning at its height.
        var spawner = Obj("Generator", 0, 20);
        var body = spawner.Add<Rigidbody2D>();
        var generator = spawner.Add<Generator>(g =>
        {
            (g.wallLeft, g.wallRight, g.gameObjTr, g.gameObjRb) = (walls[0].left.transform, walls[0].right.transform, spawner.transform, body);
            (g.wall, g.deadWall, g.planet) = (Engine.Prefab(Wall(0, 0)), Engine.Prefab(Wall(0, 0, null, 1, "deadwall")), Engine.Prefab(Orbitable(0, 0)));
            // The blade is tagged "deadblade" and flagged with Planet.blade, which is what makes
            // Host's show list it as moving.
            g.blade = Obj("blade", 0, 0, null, "deadblade");
            g.blade.Add<CircleCollider2D>(c => c.radius = 0.4f);
            g.blade.Add<Planet>(b => b.blade = true);
            g.blade.Add<Animator>();
            Engine.Prefab(g.blade);
            (g.endPanel, g.endPlanets, g.nowText, g.bestText) = (endPanel, Obj("endPlanets", active: false), Label(endPanel, "nowText"), Label(endPanel, "bestText"));
            (g.playerColl, g.playerRb, g.playerAnim, g.playerTr, g.ProgressBarAnim) = (ball.GetComponent<CircleCollider2D>(), ball.playerRb, ball.playerAnim, ball.transform, barAnim);
        });
        // Touching a dead wall ends the run through the generator's GameOverInfinite, a path
        // separate from the progress bar's.
        ball.OnTouchDeadWall.AddListener(generator.GameOverInfinite);
        Obj("AdManager").Add<AdManager>();
        var rig = Obj("cameraRig", 0, 3);
        // CameraMovement follows the ball by moving the rig, not the camera itself.
        rig.Add<CameraMovement>(c => (c.pursued, c.gameObjTr) = (ball.transform, rig.transform));
        // The camera is a child of the rig, and CameraShaker offsets its local position. Shakes
        // therefore add to the rig's movement instead of overwriting it.
        Camera(rig);
        // Below the view, the destructor recycles what the camera has left behind.
        var destructor = Obj("destructor", 0, -12, rig, "destructor");
        destructor.Add<Rigidbody2D>();
        destructor.Add<BoxCollider2D>(c => (c.size, c.isTrigger) = (new Vector2(20, 1), true));
    }

    static void Tutorial()
    {
        var canvas = Common();
        Label(canvas, "ScoreText", "0");
        foreach (var hint in new[] { "tapTutorial", "spaceTutorial", "endTutorial", "deadTutorial" }) Obj(hint, 0, 0, canvas);
        Camera();
        var ball = Ball(-1.6f, 0);
        ball.tutorial = true;
        // Planets sit at y = 0, 5.5 and 11.
        for (int i = 0; i < 3; i++) Orbitable(0, 5.5f * i);
        // A jump leads on from the top of the first two orbits; the end lies inside the last orbit.
        Trigger("tutorial", 0, 1.5f, null, 0.01f);
        Trigger("tutorial", 0, 6.7f, null, 0.01f);
        Trigger("tutorialwin", 0, 11, null, 1);
        Obj("deadBar").Add<DeadBar>(d =>
        {
            // The dead bar is given the ball's trail renderer. When full, it calls the ball's
            // tutorialDead.
            d.tr = ball.playerTrailR;
            Set(d, ("reductionVelocity", 2f), ("augmentVelocity", 1f));
            d.OnComplete.AddListener(ball.tutorialDead);
        });
    }

    static void Levels()
    {
        var canvas = Common();
        // The order of the names matters, because panel[0] to panel[3] are wired by position
        // below. All four panels start inactive.
        var panel = new[] { "planetsUI", "nextLevelPanel", "endLevelPanel", "noLevelsPanel" }.Select(n => Obj(n, 0, 0, canvas, active: false)).ToArray();
        Obj("LevelsManager").Add<LevelsManager>(m =>
        {
            (m.levelsPrefab, m.planetsUI, m.nextLevelPanel, m.endLevelPanel, m.noLevelsPanel) = (LevelPrefabs(), panel[0], panel[1], panel[2], panel[3]);
            (m.NextLevelText, m.ActualLevelText) = (Label(panel[1], "NextLevelText"), Label(panel[2], "ActualLevelText"));
        });
        Obj("AdManager").Add<AdManager>();
        Camera();
    }

    static void Onelive()
    {
        Common();
        Obj("OneliveManager").Add<OneliveManager>(m => (m.levelsPrefab, m.levelPlaying) = (LevelPrefabs(), 1));
        Camera();
    }

    // Each level: the ball on a planet's orbit, the win above it (higher each level), a dead wall below
    // and a wall on each side.
    static List<GameObject> LevelPrefabs() => Enumerable.Range(1, 3).Select(n =>
    {
        // Levels and Onelive each call this, so each scene builds its own three level templates,
        // for n = 1 to 3.
        var root = Obj("level" + n);
        Wall(-8, 0, root, 16);
        Wall(8, 0, root, 16);
        Orbitable(0, 0, root);
        Wall(0, -4, root, 1, "deadwall");
        // The win trigger rises with the level, to y = 5, 6 and 7 for levels 1 to 3. An Animator
        // is added through the returned object.
        Trigger("win", 0, 4 + n, root).Add<Animator>();
        // The ball starts 1.4 left of the planet's centre, with a drag of 1 on its body.
        Ball(-1.4f, 0, root).playerRb.drag = 1;
        // The level root, with all its children, is what becomes the prefab.
        return Engine.Prefab(root);
    }).ToList();

    static void Test()
    {
        Common();
        Wall(-4, 0, null, 4);
        Wall(4, 0, null, 4);
        var mover = Orbitable(0, 0);
        // The mover is tagged "Player" with a capital P, unlike the ball's "player". It also
        // serves as ShakeByDistance's Player below.
        mover.tag = "Player";
        mover.GetComponent<Planet>().movingPlanet = true;
        mover.Add<Collider>();
        Obj("shakeOnTrigger", 2.5f, 0).Add<Collider>(c => c.isTrigger = true).gameObject.Add<ShakeOnTrigger>();
        Obj("shakeByDistance", -2.5f, 0).Add<ShakeByDistance>(s => s.Player = mover);
        // The key-press shake sits on the camera object, whose CameraShaker sets
        // CameraShaker.Instance when it wakes.
        Camera().gameObject.Add<ShakeOnKeyPress>();
        Obj("rotator").Add<CFX_AutoRotate>(r => r.rotation = new Vector3(0, 0, 90));
    }

    // The persistent object (audioManager, then CargarGuardar2dot0), the resources, and a canvas with a mute icon.
    static GameObject Common()
    {
        var keeper = Obj("audioManager");
        keeper.Add<audioManager>(a =>
        {
            a.audioSource = keeper.Add<AudioSource>();
            // Both AudioSources sit on the same object, and only the music one gets a clip.
            a.audioSource_MUSIC = keeper.Add<AudioSource>(s => s.clip = new AudioClip { name = "music" });
            (a.muted, a.noMuted) = (new Sprite { name = "muted" }, new Sprite { name = "noMuted" });
        });
        keeper.Add<CargarGuardar2dot0>();
        // Clips are registered as "audio/" plus their name, such as "audio/death". The two effects
        // are registered under their bare names.
        foreach (var clip in new[] { "button", "ballCol", "point2", "death", "win" }) Resources.Register("audio/" + clip, new AudioClip { name = clip });
        Resources.Register("smokeColision", Effect("smokeColision"));
        Resources.Register("pulseCreator", Effect("pulseCreator").Add<Animator>().gameObject);
        var canvas = Obj("Canvas");
        // The mute icon carries the "mute" tag and an Image.
        Obj("muteIcon", 0, 0, canvas, "mute").Add<Image>();
        // Scenes parent their UI to the canvas returned here.
        return canvas;
    }

    static GameObject Effect(string name)
    {
        // Each effect is a particle system with CFX_AutoDestructShuriken set to OnlyDeactivate,
        // built once and made a prefab.
        var g = Obj(name);
        g.Add<ParticleSystem>();
        g.Add<CFX_AutoDestructShuriken>(c => c.OnlyDeactivate = true);
        return Engine.Prefab(g);
    }

    static GravityBall Ball(float x, float y, GameObject parent = null, string tag = "player")
    {
        var g = Obj("ball", x, y, parent, tag);
        var body = g.Add<Rigidbody2D>();
        g.Add<CircleCollider2D>(c => (c.radius, c.isTrigger) = (0.3f, true));
        // The returned GravityBall is wired to the components added in this same call, with a
        // trail time of 1 and an orbitImpulse of 10.
        return g.Add<GravityBall>(b => (b.playerRb, b.playerSr, b.playerTrailR, b.playerTr, b.playerAnim, b.orbitImpulse)
            = (body, g.Add<SpriteRenderer>(), g.Add<TrailRenderer>(t => t.time = 1), g.transform, g.Add<Animator>(), 10));
    }

    static GameObject Orbitable(float x, float y, GameObject parent = null)
    {
        // Every orbitable planet has the "orbitable" tag, which Host's show searches for, plus a
        // 1.2-radius trigger and a Planet.
        var g = Obj("planet", x, y, parent, "orbitable");
        g.Add<CircleCollider2D>(c => (c.radius, c.isTrigger) = (1.2f, true));
        g.Add<Planet>();
        return g;
    }

    // A wall flashes through its Animator and the sprite on its first child.
    static GameObject Wall(float x, float y, GameObject parent = null, float height = 1, string tag = "wall")
    {
        // The object's name equals its tag. Its collider is 1 wide and height tall.
        var g = Obj(tag, x, y, parent, tag);
        g.Add<BoxCollider2D>(c => c.size = new Vector2(1, height));
        // Every wall, dead or not, also carries a Planet component.
        g.Add<Planet>();
        // Only the "wall" tag gets the Animator and the "sprite" child.
        if (tag == "wall")
        {
            g.Add<Animator>();
            Obj("sprite", 0, 0, g).Add<SpriteRenderer>();
        }
        return g;
    }

    /// <summary>
    /// Name and tag are both the given tag. The GameObject is returned so callers can add
    /// components, as the level win trigger does.
    /// </summary>
    static GameObject Trigger(string tag, float x, float y, GameObject parent = null, float radius = 0.3f) =>
        Obj(tag, x, y, parent, tag).Add<CircleCollider2D>(c => (c.radius, c.isTrigger) = (radius, true)).gameObject;

    /// <summary>
    /// "Main Camera" carries a CameraShaker and no Camera component.
    /// </summary>
    static CameraShaker Camera(GameObject parent = null) => Obj("Main Camera", 0, 0, parent).Add<CameraShaker>();

    static Text Label(GameObject parent, string name, string text = "") => Obj(name, 0, 0, parent).Add<Text>(t => t.text = text);

    static GameObject Obj(string name, float x = 0, float y = 0, GameObject parent = null, string tag = "Untagged", bool active = true)
    {
        var g = new GameObject(name) { tag = tag };
        // A null parent leaves the object at the root, so x and y are world positions.
        g.transform.parent = parent?.transform;
        g.transform.localPosition = new Vector3(x, y);
        // Activity is set last, after parent and position are in place.
        g.SetActive(active);
        return g;
    }

    static T Add<T>(this GameObject g, Action<T> set = null) where T : Component, new()
    {
        var c = g.AddComponent<T>();
        // The set action runs on the new component before it is returned, so each scene's wiring
        // is done while the scene is being built.
        set?.Invoke(c);
        return c;
    }

    // Sets the private fields that the inspector would.
    static void Set(object target, params (string field, float value)[] fields)
    {
        // Only private instance fields are looked up. A name that is not found gives null, so
        // SetValue throws, and each field must accept a float.
        foreach (var (field, value) in fields)
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
