/*
 * Runs the one-life mode. Awake clears the shared game-over flag and spawns the level numbered in
 * levelPlaying. Each NextLevel call destroys that level's clone and spawns the next one, and no
 * progress is saved. EndOneLive handles a loss only once, using the shared gameOver flag as its
 * guard. Banner ads follow the same no-ads check as the levels mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SA.Android.App;
using SA.Android.Content;

public class OneliveManager : MonoBehaviour {

	public static OneliveManager oneliveManager;

	[Header("Levels")]
	public List<GameObject> levelsPrefab;

	/// <summary>
	/// Level number starting from 1, taken from the inspector for the first spawn and raised by
	/// NextLevel.
	/// </summary>
	public int levelPlaying;


	void Awake(){
		oneliveManager = this;
		CargarGuardar2dot0.cargarguardar.gameOver = false;
		InstantiateLevel (levelPlaying);
	}

	public void EndOneLive(){
		// The flag is shared saved-data state reset in Awake, so the loss sound and animation play
		// once per scene load.
		if (!CargarGuardar2dot0.cargarguardar.gameOver) {
			CargarGuardar2dot0.cargarguardar.gameOver = true;
			audioManager.audiomanager.soundAudio ("gameover");
			GameObject.FindWithTag ("player").GetComponent<Animator>().SetTrigger ("gameover");
			HideLevelsAd ();
		}
	}

	public void NextLevel(){
		// Removes the current level by its clone name before the number advances.
		Destroy(GameObject.Find(levelsPrefab[levelPlaying - 1].name + "(Clone)"));
		levelPlaying++;
		InstantiateLevel (levelPlaying);
		audioManager.audiomanager.StartMusic (false);
	}

	private void InstantiateLevel(int num){
		ShowLevelsAd();
		if (num - 1 < levelsPrefab.Count) {
			Instantiate (levelsPrefab[num - 1], Vector3.zero, Quaternion.identity);
		} else {
			HideLevelsAd();
			Analytics.CustomEvent ("One Live Finished", new Dictionary<string, object> () { });
		}
	}

	public void GoHome(){
		audioManager.audiomanager.soundAudio ("button");
		CargarGuardar2dot0.cargarguardar.currentGameMode = CargarGuardar2dot0.gameModes.menu;
		HideLevelsAd ();
		SceneManager.LoadScene ("menu");
	}

	public void Share(){
		audioManager.audiomanager.soundAudio ("button");
		AN_Intent intent = new AN_Intent ();
		intent.SetAction ("android.intent.action.SEND");
		intent.PutExtra ("android.intent.extra.TEXT",
			new string[]{
				"Share it to your friends!",
				"I'm trying to pass the level " + levelPlaying + " in \n#OrbitProject. Can you help me? \nhttps://orbitproject.example/get"
			}
		);
		intent.SetType ("text/plain");

		AN_MainActivity.Instance.StartActivity (intent);

		Analytics.CustomEvent ("Share", new Dictionary<string, object> () {{"Share Site","Levels"}});

	}

	public void Rate(){ 
		audioManager.audiomanager.soundAudio ("button");
		Application.OpenURL ("market://details?id=com.belsalix.orbitaljump");
		Analytics.CustomEvent ("Rate", new Dictionary<string, object> () { });

	}


	public void Mute(){
		audioManager.audiomanager.soundAudio ("button");
		audioManager.audiomanager.Mute ();		
	}


	private void ShowLevelsAd(){
		if (!CargarGuardar2dot0.cargarguardar.noAds) {
			CargarGuardar2dot0.cargarguardar.levelsBanner.Banner.Show(()=> {return;});
			Debug.Log("Show Ad");


		}
	}

	private void HideLevelsAd(){
		if (!CargarGuardar2dot0.cargarguardar.noAds) {
			CargarGuardar2dot0.cargarguardar.levelsBanner.Banner.Hide();
			Debug.Log("Hide AD");
		}
	}

}
