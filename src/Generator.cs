/*
 * Runs the endless mode: it spawns pooled wall pairs and planets as a tracked object climbs at a
 * fixed speed, and it handles the game-over, continue, restart and share buttons. Update compares
 * the climbed height with two spawn cursors, and Generate takes walls and planets from pools that
 * grow on demand. The chance of dead walls, blades and moving planets rises with the shared score
 * in cargarguardar. GameOverInfinite records where the player stopped, ContinueInfinite pushes the
 * player toward the nearest active orbitable, and cargarguardar.gameOver stays true until
 * GravityBall.orbitating is set again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EZCameraShake;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static CargarGuardar2dot0;
using SA.Android.App;
using SA.Android.Content;

public class Generator : MonoBehaviour
{
    /// <summary>
    /// Static handle to the running instance, assigned in Start.
    /// </summary>
    public static Generator generator;

    [Header("Generation Spots")]
    public Transform wallRight;
    public Transform wallLeft;
    /// <summary>
    /// Object whose height drives spawning; Update sets its upward velocity every frame.
    /// </summary>
    public Transform gameObjTr;
    public Rigidbody2D gameObjRb;

    [Header("Prefabs")]
    public GameObject wall;
    public GameObject deadWall;
    public GameObject planet;
    public GameObject blade;

    // Pools
    public int wallPoolQuantity = 40;
    public int deadWallPoolQuantity = 20;
    /// <summary>
    /// The pool loop runs wallPoolQuantity times, so this and deadWallPoolQuantity only fill up to
    /// that count.
    /// </summary>
    public int planetPoolQuantiity = 5;
    [Header("Lists")]
    public List<GameObject> wallPool;
    public List<GameObject> deadWallPool;
    public List<GameObject> planetPool;

    [Header("Spawn Control")]
    public float planetSeparation = 5;
    /// <summary>
    /// When false, an exhausted pool returns null instead of instantiating another object.
    /// </summary>
    public bool CreateMore = true;
    /// <summary>
    /// Starts at -1 and is incremented after each wall row, so the first row sees -1 and rows seen
    /// at 0, 4, 8 and so on may become dead rows.
    /// </summary>
    private int bladeCount = -1;

    // Control to maintain spawn the walls closed to the player
    private int lastWallSpawnPos = 14;
    /// <summary>
    /// Height of the next planet step, which advances by planetSeparation.
    /// </summary>
    private int lastPLanetSpawnPos = 14;

    [Header("Infinite Manager")]
    public GameObject endPanel;
    public GameObject endPlanets;
    public Text nowText;
    public Text bestText;

    [Space(5)]
    [Header("Components")]
    public CircleCollider2D playerColl;
    public Rigidbody2D playerRb;
    public Animator playerAnim;
    public Transform playerTr;
    public Animator ProgressBarAnim;

    // Position where the player died, used for moving the character after the player
    private Vector3 playerDeadPosition;

    private float wallLeftXPos;
    private float wallRighXPos;

    private void Start()
    {
        // Other scripts reach this instance through the static field, so it has to be set before
        // anything calls it.
        generator = this;

        StartCoroutine("CreatePool");

        // A reloaded scene starts with a zero score and a live game, which also resets the
        // dead-wall odds in getWall.
        cargarguardar.InfiniteScore = 0;
        cargarguardar.gameOver = false;

        Analytics.CustomEvent("Infinite Game Start", new Dictionary<string, object>());

        // Stores the wall x positions once; every wall, blade and planet x is computed from them.
        wallLeftXPos = wallLeft.position.x;
        wallRighXPos = wallRight.position.x;
    }

    // Update is called once per frame
    private void Update()
    {
        // Current height reached
        var meters = (int)gameObjTr.position.y;

        // Spawn planets sucesivelly if is passing the limit
        while ((meters - planetSeparation) >= lastPLanetSpawnPos)
        {
            Generate(false, true);
            lastPLanetSpawnPos += (int)planetSeparation;
        }

        // Spawn platform sucesivelly if is passing the limit
        while (meters >= lastWallSpawnPos)
        {
            CreateWall();
            lastWallSpawnPos++;
        }

        // The climb is slower while the ball is orbiting (6) than while it is free (7).
        if (GravityBall.orbitating)
        {
            gameObjRb.velocity = new Vector2(0, 6f);
        }
        else
        {
            gameObjRb.velocity = new Vector2(0, 7f);
        }
    }

	public void CreateWall()
	{
        // Generate runs before the counter changes, so the dead-row test sees the count from the
        // previous row.
        Generate (true, false);
        bladeCount++;
    }

    IEnumerator CreatePool()
	{
        // Waits one frame before building the pools.
        yield return null;
		// Each list starts filled with null slots so they can be set by index below.
		wallPool  = new List<GameObject>(new GameObject[wallPoolQuantity]);
		planetPool  = new List<GameObject>(new GameObject[planetPoolQuantiity]);
        deadWallPool = new List<GameObject>(new GameObject[deadWallPoolQuantity]);

		GameObject obj;
		for (int i = 0; i < wallPoolQuantity; i++)
        {
			// Planets and dead walls share the wall loop and are created only while the index is
			// below their own quantity.
			if(i < planetPoolQuantiity){				
				obj = Instantiate(planet);
				obj.SetActive(false);
				planetPool[i] = obj;
			}

            if (i < deadWallPoolQuantity)
            {
                obj = Instantiate(deadWall);
                obj.SetActive(false);
                deadWallPool[i] = obj;
            }

            obj = Instantiate(wall);
			obj.SetActive(false);
			wallPool[i] = obj;		
		}
    }

	// Will instantiate a prefab into the scene
	private void Generate(bool wall, bool planet)
	{
        // True = wall, False = planet
        if (wall == true)
        {
            // A dead row needs bladeCount divisible by 4 and a roll under score × 0.015; at a
            // score of 20 that is a 30% chance on each such row.
            var isDeadBlade = false;
            if (bladeCount % 4 == 0 && Random.value < cargarguardar.InfiniteScore * 0.015)
            {
                isDeadBlade = true;
            }

            if (!isDeadBlade)
            {
                var actived = false;
                // Without the assigned flag getWall rolls again, so each side of a normal row can
                // still turn into a dead wall.
                var objOne = getWall("normal");
                if (objOne != null)
                {
                    actived = true;
                    objOne.transform.position = new Vector2(wallRighXPos, lastWallSpawnPos);
                    objOne.SetActive(true);
                }
                // The left wall is placed only if the right one was found, so a row is never
                // left-only.
                if (actived)
                {
                    var objTwo = getWall("normal");
                    if (objTwo)
                    {
                        objTwo.transform.position = new Vector2(wallLeftXPos, lastWallSpawnPos);
                        objTwo.SetActive(true);
                        return;
                    }
                }
            }
            else
            {
                var actived = false;
                var objOne = getWall("dead", true);
                if (objOne != null)
                {
                    actived = true;
                    objOne.transform.position = new Vector2(wallRighXPos, lastWallSpawnPos);
                    objOne.SetActive(true);
                }
                if (actived)
                {
                    var objTwo = getWall("dead", true);
                    if (objTwo)
                    {
                        objTwo.transform.position = new Vector2(wallLeftXPos, lastWallSpawnPos);
                        objTwo.SetActive(true);
                    }
                }

                // Blades are instantiated fresh on every dead row rather than taken from a pool.
                var obj = Instantiate(blade);
                obj.SetActive(false);
                obj.GetComponent<Planet>().smoothTime = Random.Range(1.5f, 5.0f);
                // The 1.45 inset from each wall keeps the spawn x away from both walls; planets
                // use the same range.
                obj.transform.position = new Vector2(Random.Range(wallLeftXPos + 1.45f, wallRighXPos - 1.45f), lastWallSpawnPos);
                obj.SetActive(true);
            }
        }
        else
        {
            if (planet == true)
            {
                var objOne = getPlanet();
                // The planet sits one unit below the cursor that Update has not yet advanced.
                objOne.transform.position = new Vector2(Random.Range(wallLeftXPos + 1.45f, wallRighXPos - 1.45f), lastPLanetSpawnPos - 1);

                // Uniform size between 0.8 and 1.1 on both axes.
                var objOneScale = Random.Range(0.8f, 1.1f);
                objOne.transform.localScale = new Vector2(objOneScale, objOneScale);
                objOne.SetActive(true);
            }
        }
    }

	private GameObject getWall(string wallType = "normal", bool assigned = false)
	{
        if (!assigned)
        {
            // Dead probability is score × 0.025: a score of 10 gives 25%, and from 40 upward every
            // unassigned wall is dead.
            if (Random.value > cargarguardar.InfiniteScore * 0.025)
                wallType = "normal";
            else
                wallType = "dead";
        }


        // Returns the first inactive pooled wall; otherwise a new one is added to the pool,
        // inactive, for the caller to place and activate.
        if (wallType == "normal")
        {
            for (int i = 0; i < wallPool.Count; i++)
            {
                if (!wallPool[i].activeInHierarchy)
                {
                    return wallPool[i];
                }
            }
            if (CreateMore)
            {
                GameObject obj = Instantiate(wall);
                obj.SetActive(false);
                wallPool.Add(obj);
                return obj;
            }
            return null;
        }

        if (wallType == "dead")
        {
            for (int i = 0; i < deadWallPool.Count; i++)
            {
                if (!deadWallPool[i].activeInHierarchy)
                {
                    return deadWallPool[i];
                }
            }
            if (CreateMore)
            {
                GameObject obj = Instantiate(deadWall);
                obj.SetActive(false);
                deadWallPool.Add(obj);
                return obj;
            }
            return null;
        }

        return null;
	}

	private GameObject getPlanet()
	{
        var planetType = "";
        // Moving probability is score × 0.018, so a score of 50 gives 90% moving planets.
        if (Random.value > cargarguardar.InfiniteScore * 0.018)
            planetType = "stationary";
        else
            planetType = "moving";

        for (int i = 0; i < planetPool.Count; i++)
        {
            if (!planetPool[i].activeInHierarchy)
            {
                if (planetType == "stationary")
                    return planetPool[i];
                else if (planetType == "moving")
                {
                    // A moving planet gets a random smoothTime between 1.1 and 2.5.
                    var actualPlanet = planetPool[i].GetComponent<Planet>();
                    actualPlanet.movingPlanet = true;
                    actualPlanet.smoothTime = Random.Range(1.1f, 2.5f);
                    return planetPool[i];
                }
                return null;
            }
        }

        // A newly created moving planet keeps the prefab's smoothTime, since only movingPlanet is
        // set.
        if (CreateMore)
        {
            GameObject obj = Instantiate(planet);
            obj.SetActive(false);
            planetPool.Add(obj);

            if (planetType == "stationary")
                return obj;
            else if (planetType == "moving")
            {
                obj.GetComponent<Planet>().movingPlanet = true;
                return obj;
            }
            return null;
        }
        return null;
    }

    private GameObject FindClosestOrbitable()
    {
        GameObject[] gos;
        // Searches only by the tag and distance from the recorded death position; inactive tagged
        // objects are skipped.
        gos = GameObject.FindGameObjectsWithTag("orbitable");
        GameObject closest = null;
        float distance = Mathf.Infinity;
        foreach (GameObject go in gos)
        {
            float curDistance = Vector3.Distance(go.transform.position, playerDeadPosition);
            if (curDistance < distance && go.activeInHierarchy)
            {
                closest = go;
                distance = curDistance;
            }
        }

        var closestPlanet = closest.GetComponent<Planet>();
        // Stops the chosen planet and marks it touched before the player is sent toward it.
        closestPlanet.movingPlanet = false;
        closestPlanet.touchedByPlayer = true;


        return closest;
    }

    public void GameOverInfinite()
    {
        playerRb.velocity = Vector3.zero;
        // FindClosestOrbitable measures from this position, so it must be set before a continue.
        playerDeadPosition = playerTr.position;
        cargarguardar.gameOver = true;

        playerAnim.SetTrigger("gameover");
        ProgressBarAnim.SetTrigger("gameover");

        // The best score is saved only when it is beaten.
        if (cargarguardar.InfiniteScore > cargarguardar.BestInfiniteScore)
        {
            cargarguardar.BestInfiniteScore = cargarguardar.InfiniteScore;
            cargarguardar.Guardar();
        }
        // Runs the end-panel coroutine, which fills the score texts at once and shows the panel
        // after 0.55 seconds.
        StartCoroutine("EnableEndPanel");

        UploadToGameServices();

        audioManager.audiomanager.soundAudio("gameover");
    }

    IEnumerator EnableEndPanel()
    {
        nowText.text = cargarguardar.InfiniteScore.ToString();
        bestText.text = cargarguardar.BestInfiniteScore.ToString();

        yield return new WaitForSeconds(0.55f);

        endPanel.SetActive(true);
        endPlanets.SetActive(true);
        audioManager.audiomanager.SetMuteIcons();
    }

    public void ContinueInfinite()
    {
        Debug.Log("Continue player realPos-> " + playerTr.position);
        // Makes the player collider a trigger for the flight back to a planet.
        playerColl.isTrigger = true;

        playerAnim.SetTrigger("continue");

        endPanel.SetActive(false);
        endPlanets.SetActive(false);

        ProgressBarAnim.SetTrigger("continue");
        
        GameObject closestOrbitable = FindClosestOrbitable();

        StartCoroutine(GoToClosestOrbitable(closestOrbitable.transform));
    }

    IEnumerator GoToClosestOrbitable(Transform closest)
    {
        yield return new WaitForSeconds(0.35f);
        Debug.Log("Continue closestPos-> " + closest.position);
        Debug.Log("Continue actualPos-> " + playerDeadPosition);
        // The direction is taken from the current player position, not the recorded one, and
        // scaled by 3 as an impulse.
        Vector2 direction = closest.position - playerTr.position;
        Debug.Log("Continue direction-> " + direction*3);
        playerRb.AddForceAtPosition(direction * 3, playerTr.position, ForceMode2D.Impulse);

        cargarguardar.UnlockAchievement("YOUR_ACHIEVEMENT_SECOND_CHANCE_ID");

        yield return 0;

        // The game goes on once the ball orbits again.
        while (!GravityBall.orbitating) yield return null;
        cargarguardar.gameOver = false;
    }

    public void RestartInfinite()
	{
        audioManager.audiomanager.soundAudio("button");
        // Reloading the scene runs Start again, which resets the score and the game-over flag.
        SceneManager.LoadScene("infinite");
        audioManager.audiomanager.StartMusic(true);
    }

    public void GoHome()
	{
        cargarguardar.gameOver = false;
        audioManager.audiomanager.soundAudio("button");
        // Sets the mode before loading so the next scene reads the menu mode.
        cargarguardar.currentGameMode = gameModes.menu;
        SceneManager.LoadScene("menu");
    }

    public void Share()
    {
        audioManager.audiomanager.soundAudio("button");
        AN_Intent Intent = new AN_Intent();
        // Sends the score as plain text through an Android send intent.
        Intent.SetAction(AN_Intent.ACTION_SEND);                      //If you want to share something
        Intent.PutExtra(AN_Intent.EXTRA_TEXT, new string[] { "Share it to your friends!",
            "I reached " + cargarguardar.InfiniteScore + " orbits in in Orbit Project!,"
            + " Can you beat me?" + " \n" + "#OrbitProject" + " \n" + "https://goo.gl/zgrwRV"}); // in case you want to pass some text to a activity(it can be anything)
        Intent.SetType("text/plain");
        AN_MainActivity.Instance.StartActivity(Intent);

        Analytics.CustomEvent("Share", new Dictionary<string, object>
        {
            { "Share Site", "Infinite" }
        });
    }

    public void Rate()
    {
        audioManager.audiomanager.soundAudio("button");
        // Opens the app's store page through a market URI.
        Application.OpenURL("market://details?id=com.belsalix.orbitaljump");
        Analytics.CustomEvent("Rate", new Dictionary<string, object>{});
    }

    public void Mute()
    {
        audioManager.audiomanager.Mute();
    }

    private void UploadToGameServices()
    {
        // Upload the score to the given leaderboard
        var actualScore = cargarguardar.InfiniteScore;
        cargarguardar.SubmitScore("YOUR_LEADERBOARD_INFINITE_ID", actualScore);

        // Achievements
        if (actualScore >= 10)
        {
            cargarguardar.UnlockAchievement("YOUR_ACHIEVEMENT_MASS_POWER_ID");
            if (actualScore >= 20)
            {
                cargarguardar.UnlockAchievement("YOUR_ACHIEVEMENT_COSMIC_MASTER_ID");
                if (actualScore >= 50)
                {
                    cargarguardar.UnlockAchievement("YOUR_ACHIEVEMENT_SPEED_ID");
                    if (actualScore >= 100)
                    {
                        cargarguardar.UnlockAchievement("YOUR_ACHIEVEMENT_ENERGY_ID");
                    }
                }
            }
        }
    }
}
