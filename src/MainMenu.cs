/*
 * Main menu button handlers for a Unity Android game, working through shared save state in
 * CargarGuardar2dot0.cargarguardar and sounds from audioManager.audiomanager. Each mode button
 * sends a first-time player to the tutorial scene instead of the chosen mode; otherwise it plays a
 * click, starts music, records the mode and loads that mode's scene. Other handlers hand off to
 * Android activities for sharing, rating, leaderboards and achievements. The leaderboards and
 * achievements screens come as Google Play Games intents opened through a proxy activity. Start
 * initializes Unity Ads if needed, hides the no-ads icon once that flag is set, refreshes the mute
 * icons and may sign in silently.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;

using SA.Android.GMS.Auth;
using SA.Android.GMS.Games;
using SA.Android.App;
using SA.Android.Content;
using SA.Android.Utilities;

public class MainMenu : MonoBehaviour {

	[Space(10)]
	public GameObject LeaderboardButon;
	[Space(10)]
	public GameObject AchievementsButton;
	[Space(10)]
	public GameObject GPGButton;
	public GameObject IAPButton;

	[Space(10)]
	[SerializeField] private string androidGameId = "YOUR_UNITY_ADS_GAME_ID";
	[SerializeField] private bool testMode = false;

	[Space(10)]
	public GameObject noAdsIcon;

	/// <summary>
	/// The firstConection flag is cleared before the tutorial loads, so it diverts only the first
	/// tap on any of the three mode buttons. That path skips the click sound and music and leaves
	/// currentGameMode unchanged.
	/// </summary>
	public void StartLevels(){
		if (CargarGuardar2dot0.cargarguardar.firstConection) {
			CargarGuardar2dot0.cargarguardar.firstConection = false;
			SceneManager.LoadScene ("tutorial");
			return;
		}

		audioManager.audiomanager.soundAudio ("button");
		audioManager.audiomanager.StartMusic (true);
		CargarGuardar2dot0.cargarguardar.currentGameMode = CargarGuardar2dot0.gameModes.levels;
		SceneManager.LoadScene ("levels");
	}

	public void StartInfinite(){
		if (CargarGuardar2dot0.cargarguardar.firstConection) {
			CargarGuardar2dot0.cargarguardar.firstConection = false;
			SceneManager.LoadScene ("tutorial");
			return;
		}

		audioManager.audiomanager.soundAudio ("button");
		audioManager.audiomanager.StartMusic (true);
		CargarGuardar2dot0.cargarguardar.currentGameMode = CargarGuardar2dot0.gameModes.endless;
		SceneManager.LoadScene ("infinite");
	}

	public void StartOneLive(){
		if (CargarGuardar2dot0.cargarguardar.firstConection) {
			CargarGuardar2dot0.cargarguardar.firstConection = false;
			SceneManager.LoadScene ("tutorial");
			return;
		}

		audioManager.audiomanager.soundAudio ("button");
		audioManager.audiomanager.StartMusic (true);
		CargarGuardar2dot0.cargarguardar.currentGameMode = CargarGuardar2dot0.gameModes.onelive;
		SceneManager.LoadScene ("onelive");
	}

	/// <summary>
	/// Unlike the mode starters, this sets the tutorial mode explicitly and does not start music.
	/// </summary>
	public void StartTutorial(){
		audioManager.audiomanager.soundAudio ("button");
		CargarGuardar2dot0.cargarguardar.currentGameMode = CargarGuardar2dot0.gameModes.tutorial;
		SceneManager.LoadScene ("tutorial");
	}

	public void Share(){
		audioManager.audiomanager.soundAudio ("button");

		AN_Intent _intent = new AN_Intent();
		_intent.SetAction("android.intent.action.SEND");
		var body = "Have you played this amazing game for android? It's called Orbit Project and it's super fun! " + "\n" + "#OrbitProject " + "\n" + "https://orbitproject.example/download";
		// The extra text is passed as a two-element array: a prompt line followed by the message
		// body.
		_intent.PutExtra("android.intent.extra.TEXT", new string[] {"Share it to your friends!", body});
		_intent.SetType("text/plain");
		AN_MainActivity.Instance.StartActivity(_intent);

		//analytics
		Analytics.CustomEvent("Share", new Dictionary<string, object>
			{
				{ "Share Site", "Menu" }
			});
	}

	public void ShowLeaderboards(){
		audioManager.audiomanager.soundAudio ("button");
		// The intent arrives in an asynchronous callback. On success, a proxy activity shows it
		// and is finished once that activity returns a result. A failure is only logged.
		AN_Games.GetLeaderboardsClient().GetAllLeaderboardsIntent(delegate(AN_IntentResult result) {
			if(result.IsSucceeded) {

				AN_Intent _intent = result.Intent;
				AN_ProxyActivity proxy =  new AN_ProxyActivity();
				proxy.StartActivityForResult(_intent, delegate(AN_ActivityResult intentResult) {
					//Activity Finished
					proxy.Finish();
				});

			}else {
				Debug.Log("Failed to Get leaderboards Intent " +  result.Error.FullMessage);
			}
		});
	}

	public void ShowAchievements(){
		audioManager.audiomanager.soundAudio ("button");
		AN_Games.GetAchievementsClient().GetAchievementsIntent(delegate(AN_IntentResult result) {
			if(result.IsSucceeded) {

				AN_Intent _intent = result.Intent;
				AN_ProxyActivity proxy =  new AN_ProxyActivity();
				proxy.StartActivityForResult(_intent, delegate(AN_ActivityResult intentResult) {
					//Activity Finished
					proxy.Finish();
				});

			}else {
				Debug.Log("Failed to Get Achievements Intent " +  result.Error.FullMessage);
			}
		});
	}

	public void Rate(){
		audioManager.audiomanager.soundAudio ("button");
		Application.OpenURL("market://details?id=com.belsalix.orbitaljump");

		//analytics
		Analytics.CustomEvent("Rate", new Dictionary<string, object>
			{
			});
	}

	public void Mute(){
		audioManager.audiomanager.soundAudio ("button");
		audioManager.audiomanager.Mute ();
	}

	/// <summary>
	/// On Android, Escape corresponds to the back button, so pressing back on this menu quits the
	/// app.
	/// </summary>
	void LateUpdate(){
		if (Input.GetKey (KeyCode.Escape)) {
			Application.Quit ();
		}
	}

	void Start () {

		#region ads
		// The isInitialized check keeps a reload of this scene from initializing ads a second
		// time.
		if (Advertisement.isSupported && !Advertisement.isInitialized) {
			Advertisement.Initialize (androidGameId, testMode);
		}
		#endregion

		Debug.Log ("NO Ads:" + CargarGuardar2dot0.cargarguardar.noAds);

		if (CargarGuardar2dot0.cargarguardar.noAds) {
			noAdsIcon.SetActive (false);
		}


		audioManager.audiomanager.SetMuteIcons ();

		// Silent sign-in runs only for players who connected before. A first connection has to
		// come from ConectarGPG being called directly, which asks the player.
		if (CargarGuardar2dot0.cargarguardar.conectarGPG) {
			ConectarGPG (true);
		}

	}

	#region GPG Connect
	/// <summary>
	/// Adds id, email and profile requests to the default games sign-in options. The silent
	/// argument swaps the interactive SignIn for SilentSignIn; both take the same callback.
	/// </summary>
	public void ConectarGPG(bool silent = false){
		AN_GoogleSignInOptions.Builder gsob = new AN_GoogleSignInOptions.Builder(AN_GoogleSignInOptions.DEFAULT_GAMES_SIGN_IN);
		gsob.RequestId();
		gsob.RequestEmail();
		gsob.RequestProfile();
		AN_GoogleSignInClient client = AN_GoogleSignIn.GetClient(gsob.Build());

		AN_Logger.Log("SignInNoSilent Start ");
		System.Action<System.Action<AN_GoogleSignInResult>> signIn = client.SignIn;
		if (silent) signIn = client.SilentSignIn;
		signIn(delegate(AN_GoogleSignInResult signInResult) {
			AN_Logger.Log("Sign In StatusCode: " + signInResult.StatusCode);
			if(signInResult.IsSucceeded) {
				AN_Logger.Log("SignIn Succeeded");
				// Storing and saving the flag makes later Start calls try a silent sign-in.
				CargarGuardar2dot0.cargarguardar.conectarGPG = true;
				CargarGuardar2dot0.cargarguardar.Guardar();
			} else {
				AN_Logger.Log("SignIn failed: " + signInResult.Error.FullMessage);	
				// Only a failure whose message is exactly "CANCELED" clears and saves conectarGPG,
				// so a player who dismisses the prompt is not signed in silently on later Starts.
				// Any other failure shows an error dialog and leaves the stored flag as it was.
				if (signInResult.Error.FullMessage == "CANCELED") {
					CargarGuardar2dot0.cargarguardar.conectarGPG = false;
					CargarGuardar2dot0.cargarguardar.Guardar();
				} else {
					AN_AlertDialog alert = new AN_AlertDialog(AN_DialogTheme.AlertDialog);
					alert.Title = "Error";
					alert.Message = "Error connecting to Google Play Games";
					alert.SetPositiveButton("Oh Okay", delegate() {
					});
					alert.Show();
				}
			}
		});
	}
	#endregion
}
