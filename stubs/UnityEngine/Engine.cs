// Stand-in for the Unity player loop (not a Unity API): it sends the messages, runs coroutines and
// physics, clones and destroys objects, loads the scenes that the host registers, and starts afresh.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame here advances Time.time by exactly FrameTime, so Update always sees a
        /// deltaTime of 1/60, whereas Unity's frame time follows the real frame rate.
        /// </summary>
        public const float FrameTime = 1f / 60, FixedTime = 0.02f;
        internal const BindingFlags AnyMember = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int hold, frame;
        static float fixedClock;
        static string nextScene;

        /// <summary>Builders of the scenes by name, registered by the host.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        /// <summary>Every line printed since the last Reset.</summary>
        public static readonly List<string> Lines = new List<string>();
        public static string ActiveScene { get; private set; }
        public static bool Quit { get; internal set; }
        public static int SceneLoads { get; private set; }

        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public float until; public int frame; }

        public static void Print(string line)
        {
            Lines.Add(line);
            Console.WriteLine(line);
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.activeInHierarchy && g.InScene).ToList();

        /// <summary>Takes the object's tree out of every scene: it gets no messages and is never found.</summary>
        public static GameObject Prefab(GameObject root)
        {
            root.prefab = true;
            objects.RemoveAll(root.Tree().Contains);
            return root;
        }

        /// <summary>Destroys every object, the kept ones too, and clears time, input and the stand-ins' state.</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToList()) Kill(g);
            objects.Clear();
            doomed.Clear();
            routines.Clear();
            Physics2D.contacts.Clear();
            Lines.Clear();
            Input.Clear();
            Time.time = fixedClock = 0;
            frame = 0;
            Random.rng = new System.Random(1);
            nextScene = null;
            Quit = false;
            UnityEngine.Advertisements.Advertisement.Reset();
            UnityEngine.Purchasing.UnityPurchasing.Paid.Clear();
            SA.Android.GMS.Auth.AN_GoogleSignInClient.Answer = SA.Android.GMS.Auth.AN_GoogleSignInClient.NoAccount;
            SA.Android.GMS.Auth.AN_GoogleSignInClient.SignedIn = false;
            SA.CrossPlatform.GameServices.UM_GameService.Reset();
        }

        /// <summary>Builds the named scene at once, as opening it in the editor and pressing Play does.</summary>
        public static void Open(string scene)
        {
            ActiveScene = scene;
            SceneLoads++;
            hold++;
            Scenes[scene]();
            hold--;
            foreach (var g in objects.ToList()) Refresh(g);
        }

        internal static void LoadScene(string scene) => nextScene = scene;

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !Quit; i--) Frame();
        }

        public static void Frame()
        {
            frame++;
            Time.time += FrameTime;
            StartNew();
            while (fixedClock + FixedTime <= Time.time + 1e-4f)
            {
                fixedClock += FixedTime;
                Time.deltaTime = FixedTime;
                Send("FixedUpdate");
                Physics2D.Step();
                StartNew();
            }
            Time.deltaTime = FrameTime;
            Send("Update");
            foreach (var r in routines.ToList())
                if (r.frame < frame && Time.time >= r.until && routines.Remove(r)) Resume(r);
            Send("LateUpdate");
            Input.Clear();
            foreach (var g in doomed.ToList()) Kill(g);
            doomed.Clear();
            if (nextScene != null)
            {
                foreach (var g in objects.Where(g => !g.kept && g.transform.parent == null).ToList()) Kill(g);
                var s = nextScene;
                nextScene = null;
                Open(s);
            }
        }

        static void StartNew()
        {
            foreach (var c in Alive().Where(c => !c.started).ToList())
                if (c.on && !c.started)
                {
                    c.started = true;
                    Call(c, "Start");
                }
        }

        /// <summary>
        /// Only whether the object is live decides: a Behaviour's enabled field is never read here,
        /// so a disabled script still gets Start, Update and the rest, unlike Unity, which skips
        /// them.
        /// </summary>
        internal static IEnumerable<Component> Alive() => objects.SelectMany(g => g.components).Where(c => c.on);

        static void Send(string message)
        {
            foreach (var c in Alive().Where(c => c.started).ToList())
                if (c.on) Call(c, message);
        }

        internal static void Call(Component c, string message, params object[] args)
        {
            var key = (c.GetType(), message);
            if (!messages.TryGetValue(key, out var m)) messages[key] = m = c.GetType().GetMethod(message, AnyMember);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Print("Exception: " + e.InnerException); }
        }

        internal static void RefreshTree(GameObject g)
        {
            foreach (var o in g.Tree().ToList()) Refresh(o);
        }

        // Sends Awake and OnEnable to the components that come alive, OnDisable to those that go.
        internal static void Refresh(GameObject g)
        {
            if (hold > 0) return;
            foreach (var c in g.components.ToList())
            {
                bool on = g.activeInHierarchy && g.InScene;
                if (on == c.on) continue;
                c.on = on;
                if (on && !c.awake)
                {
                    c.awake = true;
                    Call(c, "Awake");
                }
                if (on) Call(c, "OnEnable");
                else
                {
                    routines.RemoveAll(r => r.owner == c);
                    Call(c, "OnDisable");
                }
            }
        }

        internal static void Resume(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Print("Exception: " + e); return; }
            if (!more || !r.owner.on) return;
            r.frame = frame;
            // Any yielded value other than WaitForSeconds, such as null, a nested IEnumerator or
            // WaitForFixedUpdate, resumes on the next frame after Update; Unity instead runs a
            // yielded IEnumerator as a nested coroutine and resumes only after it ends, and
            // resumes WaitForFixedUpdate after the fixed step.
            r.until = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            routines.Add(r);
        }

        static void Kill(GameObject root)
        {
            foreach (var g in root.Tree().ToList())
            {
                g.SetActive(false);
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
            root.transform.parent = null;
        }

        // Clones the tree with its components; references into the original's tree point into the clone's.
        internal static GameObject Clone(GameObject original, (Vector3, Quaternion)? place)
        {
            var map = new Dictionary<Object, Object>();
            hold++;
            var root = Copy(original, null, map);
            root.name = original.name + "(Clone)";
            if (place is (Vector3 p, Quaternion q)) (root.transform.position, root.transform.rotation) = (p, q);
            // Every instance field is copied, private unserialized ones too, and a list or other
            // reference that is not a mapped Object is shared with the original; Unity copies only
            // serialized fields and gives the clone its own lists.
            foreach (var (from, to) in map.Where(e => e.Key is Component && !(e.Key is Transform)))
                for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(AnyMember | BindingFlags.DeclaredOnly))
                    {
                        var v = f.GetValue(from);
                        f.SetValue(to, v is Object o && map.TryGetValue(o, out var m) ? m : v);
                    }
            hold--;
            RefreshTree(root);
            return root;
        }

        static GameObject Copy(GameObject o, Transform parent, Dictionary<Object, Object> map)
        {
            var c = new GameObject(o.name) { tag = o.tag, layer = o.layer };
            c.SetActive(o.activeSelf);
            c.transform.parent = parent;
            (c.transform.localPosition, c.transform.localRotation, c.transform.localScale) = (o.transform.localPosition, o.transform.localRotation, o.transform.localScale);
            map[o] = c;
            map[o.transform] = c.transform;
            foreach (var k in o.components.Where(k => !(k is Transform)))
                map[k] = c.Add((Component)Activator.CreateInstance(k.GetType(), true));
            foreach (var child in o.transform.children) Copy(child.gameObject, c.transform, map);
            return c;
        }
    }
}
