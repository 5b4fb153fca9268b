// Stand-in for Stans Assets' Android Native plugin (SA.Android.*): the share sheet, other screens,
// dialogs and the log print what the device would show. Google sign-in answers as a device with no
// Google account does, unless a test answers the prompt; a silent sign-in succeeds once one has.
using System;
using System.Collections.Generic;
using System.Linq;
using SA.Android.Content;
using SA.Foundation.Templates;
using UnityEngine;

namespace SA.Android.Content
{
    public class AN_Intent
    {
        public const string ACTION_SEND = "android.intent.action.SEND";
        public const string EXTRA_TEXT = "android.intent.extra.TEXT";
        internal string action, type;
        internal readonly Dictionary<string, string[]> extras = new Dictionary<string, string[]>();
        public void SetAction(string action) => this.action = action;
        public void SetType(string type) => this.type = type;
        public void PutExtra(string name, string[] value) => extras[name] = value;
        public override string ToString() => $"{action} {type} {string.Join(" ", extras.Select(e => e.Key + "=" + string.Join(" | ", e.Value)))}".Trim();
    }

    public class AN_IntentResult : SA_Result
    {
        public AN_IntentResult(AN_Intent intent) { Intent = intent; }
        public AN_Intent Intent { get; }
    }
}

namespace SA.Android.App
{
    public enum AN_DialogTheme { Light, AlertDialog }

    public class AN_ActivityResult : SA_Result { }

    public class AN_MainActivity
    {
        public static AN_MainActivity Instance { get; } = new AN_MainActivity();
        /// <summary>
        /// The intent is printed; no chooser is opened.
        /// </summary>
        public void StartActivity(AN_Intent intent) => Engine.Print("[share sheet] " + intent);
    }

    /// <summary>Opens the intent's screen and calls back when it closes.</summary>
    public class AN_ProxyActivity
    {
        public void StartActivityForResult(AN_Intent intent, Action<AN_ActivityResult> callback)
        {
            Engine.Print("[screen opened] " + intent);
            // The callback runs at once, without waiting for any screen to close.
            callback(new AN_ActivityResult());
        }

        public void Finish() => Engine.Print("[screen closed]");
    }

    public class AN_AlertDialog
    {
        public AN_AlertDialog(AN_DialogTheme theme) { }
        public string Title { get; set; }
        public string Message { get; set; }
        string button;
        /// <summary>
        /// The callback is not kept, so it never runs, whereas a real dialog calls it when the
        /// button is pressed.
        /// </summary>
        public void SetPositiveButton(string text, Action callback) => button = text;
        public void Show() => Engine.Print($"[dialog] {Title}: {Message} [{button}]");
    }
}

namespace SA.Android.Utilities
{
    public static class AN_Logger
    {
        public static void Log(string message) => Engine.Print("[AN] " + message);
    }
}

namespace SA.Android.GMS.Auth
{
    public class AN_GoogleSignInOptions
    {
        public static readonly AN_GoogleSignInOptions DEFAULT_GAMES_SIGN_IN = new AN_GoogleSignInOptions();
        internal readonly List<string> requests = new List<string>();

        public class Builder
        {
            readonly AN_GoogleSignInOptions options = new AN_GoogleSignInOptions();
            public Builder(AN_GoogleSignInOptions from) { options.requests.AddRange(from.requests); }
            public void RequestId() => options.requests.Add("id");
            public void RequestEmail() => options.requests.Add("email");
            public void RequestProfile() => options.requests.Add("profile");
            public AN_GoogleSignInOptions Build() => options;
        }
    }

    public class AN_GoogleSignInResult : SA_Result
    {
        public AN_GoogleSignInResult(SA_Error error) : base(error) { }
        public int StatusCode => Error?.Code ?? 0;
    }

    public class AN_GoogleSignInClient
    {
        readonly AN_GoogleSignInOptions options;
        internal AN_GoogleSignInClient(AN_GoogleSignInOptions options) { this.options = options; }
        public const string NoAccount = "SIGN_IN_REQUIRED";
        /// <summary>The error the next sign-in prompt answers with; null answers success. Tests set it.</summary>
        public static string Answer = NoAccount;
        /// <summary>Set by a successful sign-in: only then does a silent one succeed.</summary>
        public static bool SignedIn;

        public void SilentSignIn(Action<AN_GoogleSignInResult> callback) => Reply("silent", SignedIn ? null : NoAccount, callback);
        public void SignIn(Action<AN_GoogleSignInResult> callback) => Reply("prompt", Answer, callback);

        void Reply(string how, string error, Action<AN_GoogleSignInResult> callback)
        {
            SignedIn |= error == null;
            Engine.Print($"[sign-in] {how}, asking for {string.Join(", ", options.requests)}: {error ?? "signed in"}");
            callback(new AN_GoogleSignInResult(error == null ? null : new SA_Error(error == NoAccount ? 4 : 16, error)));
        }
    }

    public static class AN_GoogleSignIn
    {
        public static AN_GoogleSignInClient GetClient(AN_GoogleSignInOptions options) => new AN_GoogleSignInClient(options);
    }
}

namespace SA.Android.GMS.Games
{
    public class AN_LeaderboardsClient
    {
        public void GetAllLeaderboardsIntent(Action<AN_IntentResult> callback) => callback(Screen("leaderboards"));
        internal static AN_IntentResult Screen(string name)
        {
            var intent = new AN_Intent();
            intent.SetAction("com.google.android.gms.games.SHOW_" + name.ToUpperInvariant());
            return new AN_IntentResult(intent);
        }
    }

    public class AN_AchievementsClient
    {
        public void GetAchievementsIntent(Action<AN_IntentResult> callback) => callback(AN_LeaderboardsClient.Screen("achievements"));
    }

    public static class AN_Games
    {
        public static AN_LeaderboardsClient GetLeaderboardsClient() => new AN_LeaderboardsClient();
        public static AN_AchievementsClient GetAchievementsClient() => new AN_AchievementsClient();
    }
}
