/*
 * Runs the level-progression mode. On load it reads the saved list of won levels and spawns the
 * level after the last win. Wins save the list, losses show the end panel, and both open their
 * panel after half a second in openUI, which also destroys the finished level's clone. ClosePanel
 * then spawns the current level. The canvasActived flag is set while a panel is up and cleared in
 * ClosePanel, which stops a loss from being handled twice. Banner ads are shown or hidden around
 * each level unless the saved no-ads flag is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SA.Android.App;
using SA.Android.Content;


public class LevelsManager : MonoBehaviour {

	/// <summary>
	/// Static handle set in Awake so other scripts can reach this scene's instance; the last
	/// instance to wake replaces it.
	/// </summary>
	public static LevelsManager levelmanager;

	[Header("Levels")]
	public List<GameObject> levelsPrefab;
	/// <summary>
	/// Same list object as the saved LevelsWon; the last entry is the highest level won, and a 0
	/// entry means none, as RestartLevels seeds it.
	/// </summary>
	private List<int> levelsWon;

	public int levelPlaying;
	public bool canvasActived;

	[Header("UI")]
	[Space(5)]
	public GameObject planetsUI;
	public GameObject nextLevelPanel, endLevelPanel, noLevelsPanel;
	[Space(2)]
	public Text ActualLevelText, NextLevelText;

	//Animations Player	
	private Animator actualPlayerAnim;

	private void Awake(){
		levelmanager = this;
		levelsWon = CargarGuardar2dot0.cargarguardar.LevelsWon;
		// Plays the level after the last win, e.g. LevelsWon [0,1,2] gives level 3, which
		// InstantiateLevel maps to prefab index 2.
		levelPlaying = levelsWon[levelsWon.Count - 1] +  1;
		InstantiateLevel (levelPlaying);
		canvasActived = false;
	}

	void Start(){
		ShowLevelsAd();
		CargarGuardar2dot0.cargarguardar.gameOver = false;
	}

	void Update(){
		if (Input.GetKey (KeyCode.Escape)) {
			if (noLevelsPanel.activeInHierarchy) {
				SceneManager.LoadScene ("menu");
			} 
		}

	}



	public void NextLevel(bool levelSkiped = false){
		canvasActived = true;
		// Records the level just beaten before advancing, so openUI later destroys levelPlaying -
		// 1, the clone still in the scene.
		levelsWon.Add (levelPlaying);
		levelPlaying++;
		NextLevelText.text = levelPlaying.ToString();
		StartCoroutine("openUI","next");
		CargarGuardar2dot0.cargarguardar.LevelsWon = levelsWon;
		CargarGuardar2dot0.cargarguardar.Guardar ();
		Analytics.CustomEvent ("Level Achieved", new Dictionary<string, object> () {{"Level", levelPlaying - 1}});
		Achievements (levelPlaying -1);
		HideLevelsAd ();
		// On skip the player object is left active; only a normal win deactivates it.
		if (!levelSkiped) {
		GameObject.FindGameObjectWithTag ("player").SetActive (false);
		}
	}

	public void EndLevel(){
		// Only the first loss before ClosePanel plays the sound and animation and opens the end
		// panel.
		if (!canvasActived) {
			audioManager.audiomanager.soundAudio ("gameover");
			GameObject.FindWithTag ("player").GetComponent<Animator>().SetTrigger ("gameover");
			ActualLevelText.text = levelPlaying.ToString ();
			StartCoroutine ("openUI", "end");
			canvasActived = true;
			HideLevelsAd ();
			Analytics.CustomEvent ("Level Failed", new Dictionary<string, object> () {{"Level", levelPlaying}});
		}
	}



	IEnumerator openUI(string panel){
		yield return new WaitForSeconds (0.5f);
		if (panel == "next") {
			nextLevelPanel.SetActive(true);
			DestroyLevel(levelPlaying - 1);
		} else if (panel == "end") {
			endLevelPanel.SetActive(true);
			DestroyLevel(levelPlaying);
		}
		planetsUI.SetActive (true);
		audioManager.audiomanager.SetMuteIcons ();
	}
		

	private void InstantiateLevel(int num){
		ShowLevelsAd();
		// Levels are numbered from 1, so level num uses prefab num - 1. Past the last prefab, e.g.
		// num 21 with 20 prefabs, the no-levels panel appears and the banner just shown is hidden
		// again.
		if (num - 1 < levelsPrefab.Count) {
			Instantiate (levelsPrefab[num - 1], Vector3.zero, Quaternion.identity);
		} else {
			HideLevelsAd();
			noLevelsPanel.SetActive (true);
			Analytics.CustomEvent ("Levels Finished", new Dictionary<string, object> () { });
			CargarGuardar2dot0.cargarguardar.UnlockAchievement ("ACHIEVEMENT_ID_LEVELS_FINISHED");
		}
	}

	private void DestroyLevel(int num){
		// Finds the spawned copy by the "(Clone)" suffix Unity adds to the prefab name;
		// GameObject.Find returns a single match, so one copy per level is expected.
		Destroy(GameObject.Find(levelsPrefab[num - 1].name + "(Clone)"));
	}


	//Public Methods


	public void RestartLevels(){
		audioManager.audiomanager.soundAudio ("button");
		levelsWon.Clear();
		// Seeds the 0 entry so Awake's last entry + 1 starts again at level 1 when the scene
		// reloads.
		levelsWon.Add(0);
		CargarGuardar2dot0.cargarguardar.LevelsWon = levelsWon;
		CargarGuardar2dot0.cargarguardar.Guardar ();
		SceneManager.LoadScene ("levels");
		Debug.Log ("Restart alll Levels");
	}

	public void ClosePanel(string panel){
		audioManager.audiomanager.soundAudio ("button");
		audioManager.audiomanager.StartMusic (panel == "next" ? false : true);
		planetsUI.SetActive(false);
		InstantiateLevel(levelPlaying);
		if (panel == "end") {
			endLevelPanel.SetActive(false);
		} else if (panel == "next") {
			nextLevelPanel.SetActive (false);
		}
		canvasActived = false;
	}

	public void ResetLevel(){
		StartCoroutine("resetLevel");
	}

	IEnumerator resetLevel(){
		Debug.Log ("Reset Level");
		DestroyLevel(levelPlaying);
		// Destroy takes effect only at the end of the frame, so waiting lets the old clone go
		// before the new one is spawned and later found by name.
		yield return new WaitForSeconds (0.1f);
		InstantiateLevel(levelPlaying);
	}

	public void SkipLevel(){
		endLevelPanel.SetActive(false);
		planetsUI.SetActive(false);
		NextLevel (true);
	}





	public void GoHome(){
		audioManager.audiomanager.soundAudio ("button");
		CargarGuardar2dot0.cargarguardar.currentGameMode = CargarGuardar2dot0.gameModes.menu;
		HideLevelsAd ();
		SceneManager.LoadScene ("menu");
	}

	public void Share(bool finished){
		audioManager.audiomanager.soundAudio ("button");
		if (!finished) {
			AN_Intent intent = new AN_Intent ();
			intent.SetAction ("android.intent.action.SEND");
			intent.PutExtra ("android.intent.extra.TEXT",
				new string[]{
					"Share it to your friends!",
					"I'm trying to pass the level " + levelPlaying + " in OrbitProject. Can you help me? \nhttps://orbitproject.example/get"
				}
			);
			intent.SetType ("text/plain");

			AN_MainActivity.Instance.StartActivity (intent);
		} else {
			AN_Intent intent = new AN_Intent ();
			intent.SetAction ("android.intent.action.SEND");
			intent.PutExtra ("android.intent.extra.TEXT",
				new string[]{
					"Share it to your friends!",
					"I have achieved the level " + levelPlaying + " in OrbitProject \nhttps://orbitproject.example/get"
				}
			);
			intent.SetType ("text/plain");
			AN_MainActivity.Instance.StartActivity (intent);
		}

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
	/// <summary>
	/// The thresholds nest, so beating level 35 unlocks the 10, 20 and 30 achievements and asks
	/// again for the lower ones on every later win.
	/// </summary>
	private void Achievements(int levelBeat){
		if (levelBeat >= 10) {
			CargarGuardar2dot0.cargarguardar.UnlockAchievement ("ACHIEVEMENT_ID_LEVEL_10");
			if (levelBeat >= 20) {
				CargarGuardar2dot0.cargarguardar.UnlockAchievement ("ACHIEVEMENT_ID_LEVEL_20");
				if (levelBeat >= 30) {
					CargarGuardar2dot0.cargarguardar.UnlockAchievement ("ACHIEVEMENT_ID_LEVEL_30");
					if (levelBeat >= 40) {
						CargarGuardar2dot0.cargarguardar.UnlockAchievement ("ACHIEVEMENT_ID_LEVEL_40");
						if (levelBeat >= 50) {
							CargarGuardar2dot0.cargarguardar.UnlockAchievement ("ACHIEVEMENT_ID_LEVEL_50");
						}
					}
				}
			}
		}
	}


}
