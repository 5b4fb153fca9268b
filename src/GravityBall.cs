/*
 * Drives the player ball: it launches with an impulse, snaps into orbit when it enters an
 * orbitable trigger, rotates around that planet while inside it and jumps outward on tap.
 * Collisions with dead walls or blades, or a near stop outside orbit in levels and one-life modes,
 * call gameOver, which sends the ending to the manager for the current mode. The static orbitating
 * flag is shared with the endless generator, which uses it for climb speed and to end a continue.
 * With rotateUI set, the ball is a menu decoration that orbits only UI-layer planets and has no
 * jumping, effects or deaths. With tutorial set, jumping is allowed only inside tutorial triggers.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using EZCameraShake;
using static CargarGuardar2dot0;
using UnityEngine.Analytics;
using SA.CrossPlatform;

[RequireComponent(typeof(Rigidbody2D))]
public class GravityBall : MonoBehaviour
{
    /// <summary>
    /// Applied once as an impulse in Start.
    /// </summary>
    public Vector2 speed = new Vector2(2, 0);
    /// <summary>
    /// Degrees per second around the planet; its sign sets the direction of the orbit.
    /// </summary>
    public float rotationVelocity = 200;
    public float rotationVelocityAcceleration = 2;
    public float orbitImpulse = 5;
    private int planetsTouched;

    [Header("Components")]
    public Rigidbody2D playerRb;
    public SpriteRenderer playerSr;
    public TrailRenderer playerTrailR;
    public Transform playerTr;
    public Animator playerAnim;
    private CircleCollider2D playerCollider;
    [HideInInspector]
    public GameObject smokeCollision;
    [HideInInspector]
    public GameObject pulseCreator;
    [HideInInspector]
    public Animator pulseCreatorAnim;
    private Vector3 primitiveScale;
    private float primitiveRadius;

    [Header("Rotation Var's")]
    public bool rotateUI;
    private Vector3 planetCenter;
    /// <summary>
    /// Static, so every GravityBall and other scripts share one orbit state.
    /// </summary>
    public static bool orbitating;
    public static Color playerColor;

    [Header("Tutorial")]
    public bool tutorial;
    private bool ableToJump;
    private GameObject tapTutorial,endTutorial,deadTutorial;
    private  bool playingTutorial;

    [Header("Events")]
    public UnityEvent OnTouchDeadWall;

    private void Start()
    {
        if (!rotateUI)
        {
            // Only the playable ball creates the smoke and pulse effects; a rotateUI ball would
            // get null references if it reached code that uses them.
            smokeCollision = Instantiate(Resources.Load("smokeColision", typeof(GameObject))) as GameObject;
            smokeCollision.SetActive(false);
            pulseCreator = Instantiate(Resources.Load("pulseCreator", typeof(GameObject))) as GameObject;
            pulseCreatorAnim = pulseCreator.GetComponent<Animator>();
            //LEVELS Sets parent 
            if (cargarguardar.currentGameMode == gameModes.levels)
            {
                // In levels the effects are parented to the ball's parent, and the smoke is halved
                // to match the smaller scale there.
                smokeCollision.transform.parent = this.gameObject.transform.parent;
                pulseCreator.transform.parent = this.gameObject.transform.parent;
                smokeCollision.transform.localScale = smokeCollision.transform.localScale * 0.5f;
            }
        }

        playerRb.AddForce(speed, ForceMode2D.Impulse);

        if (!rotateUI)
        {
            playerColor = playerSr.color;
        }

        if(rotateUI)
        {
            playerTrailR.startColor = playerSr.color;
            playerTrailR.endColor = playerSr.color;
        }

        // Clears orbit state carried over in the static from a previous scene.
        orbitating = false;

        if(rotateUI)
        {
            playerTrailR.sortingLayerName = "UI";
            playerTrailR.sortingOrder = 1;
        }

        if(tutorial)
        {
            // GameObject.Find returns only active objects, so these tutorial objects must be
            // active when the scene loads; they are hidden here.
            tapTutorial = GameObject.Find("tapTutorial");
            tapTutorial.SetActive(false);
            GameObject.Find("spaceTutorial").SetActive(false);
            endTutorial = GameObject.Find("endTutorial");
            endTutorial.SetActive(false);
            deadTutorial = GameObject.Find("deadTutorial");
            deadTutorial.SetActive(false);
            cargarguardar.gameOver = false;
        }

        playerCollider = GetComponent<CircleCollider2D>();
        // Original scale and collider radius, which StopDeformation restores.
        primitiveScale = playerTr.localScale;
        primitiveRadius = playerCollider.radius;

        planetsTouched = 0;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.DownArrow)
            || Input.GetKeyDown(KeyCode.Space)
            || Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            // A jump needs an orbit, a playable ball and a live game; in the tutorial it also
            // needs ableToJump from a tutorial trigger.
            if (orbitating && !rotateUI && !cargarguardar.gameOver)
            {
				if (!tutorial)
				{
					// Pushes outward from the planet center with a fixed-size impulse, whatever
					// the orbit radius.
					Vector2 direction = playerTr.position - planetCenter;
					playerRb.AddForce(direction.normalized * orbitImpulse, ForceMode2D.Impulse);

					pointTo(-direction);

					//Deformacion
					StartDeformation();
				}
				else
				{
					if (ableToJump)
					{
						Vector2 direction = playerTr.position - planetCenter;
						playerRb.AddForce(direction.normalized * orbitImpulse, ForceMode2D.Impulse);

						pointTo(-direction);

						//Deformacion
						StartDeformation();
					}
				}
            }
        }

        // The speed grows in the direction of its sign until it reaches 575; with the defaults 200
        // and 2, that takes about 187 seconds.
        if (rotationVelocity > 0)
        {
            if (rotationVelocity < 575 && !cargarguardar.gameOver)
            {
                rotationVelocity = rotationVelocity + rotationVelocityAcceleration * Time.deltaTime;
            }
        }
        else
        {
            if (rotationVelocity > -575 && !cargarguardar.gameOver)
            {
                rotationVelocity = rotationVelocity - rotationVelocityAcceleration * Time.deltaTime;
            }
        }

		if (!rotateUI && !orbitating)
		{
			// In levels and one-live modes a ball that has almost stopped outside an orbit ends the
			// level. The threshold is about 0.21 units per second.
			if (playerRb.velocity.magnitude <= new Vector2(0.15f, 0.15f).magnitude && (cargarguardar.currentGameMode == gameModes.levels || cargarguardar.currentGameMode == gameModes.onelive))
			{                
				gameOver();
			}
		}

		//Deformacion
		if (!rotateUI && !orbitating && cargarguardar.currentGameMode == gameModes.levels)
		{
			// Stretches the ball along its flight only in levels mode and only while it flies
			// free.
			calulateDeformation();
		}
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("orbitable"))
        {
            if (!rotateUI)
            {
                // Entering a planet cancels the flight velocity; from then on the ball moves only
                // by RotateAround in OnTriggerStay2D.
                audioManager.audiomanager.soundAudio ("point");
                playerRb.velocity = Vector2.zero;
                StopDeformation();

                planetCenter = collision.transform.position;
                orbitating = true;

                pointTo(transform.position - planetCenter);


                //Dont create if its the firs orbitable in Levels
                if (!(cargarguardar.currentGameMode == gameModes.levels && planetsTouched == 0))
				{
					// Turning the pulse off and on again restarts it for every planet touched.
					pulseCreator.SetActive(false);
					pulseCreator.SetActive(true);
					pulseCreator.transform.position = new Vector3(planetCenter.x, planetCenter.y, 10);
					pulseCreatorAnim.SetTrigger("pulse");
				}

                //Camera shake
				if (cargarguardar.currentGameMode == gameModes.endless
                    || cargarguardar.currentGameMode == gameModes.tutorial)
                {
                    //Camera Shake
                    playerAnim.SetTrigger("hit");
                    CameraShaker.Instance.ShakeOnce(2f, 3f, 0f, 0.7f);
                }
                else if (cargarguardar.currentGameMode == gameModes.levels)
                {
                    //Camera Shake
                    playerAnim.SetTrigger("hitLevel");
                    CameraShaker.Instance.ShakeOnce(1f, 2f, 0f, 0.7f);
                }

                // Sets the orbit direction from which side of the center the ball arrives on,
                // keeping the current speed.
                if (playerTr.position.x <= planetCenter.x)
                {
                    rotationVelocity = -Mathf.Abs(rotationVelocity);
                }
                else
                {
                    rotationVelocity = Mathf.Abs(rotationVelocity);
                }

                planetsTouched += 1;
                
            }
            else
            {
                // A rotateUI ball orbits only UI-layer planets and plays no sound or effects.
                if (collision.gameObject.layer == LayerMask.NameToLayer("UI"))
                {
                    playerRb.velocity = Vector2.zero;
                    planetCenter = collision.transform.position;
                    orbitating = true;

                    if (playerTr.position.x <= planetCenter.x)
                    {
                        rotationVelocity = -Mathf.Abs(rotationVelocity);
                    }
                    else
                    {
                        rotationVelocity = Mathf.Abs(rotationVelocity);
                    }
                }
            }
        }
        else
        {
            //win
            if(collision.CompareTag("win"))
            {
				if (!rotateUI)
				{
                    audioManager.audiomanager.soundAudio("win");
                    audioManager.audiomanager.StopMusic();
					smokeCollision.SetActive(false);
					// One-life and levels modes each advance through their own manager.
					if (cargarguardar.currentGameMode == gameModes.onelive)
						OneliveManager.oneliveManager.NextLevel();
					else
						LevelsManager.levelmanager.NextLevel(false);
                    collision.gameObject.GetComponent<Animator>().SetTrigger("win");
				}
            }

            if (collision.CompareTag("tutorial"))
            {
                // The trigger named progressBar is excluded; the others stop the ball and allow a
                // jump.
                if (collision.name != "progressBar")
                {
                    playingTutorial = true;
                    playerRb.velocity = Vector2.zero;
                    ableToJump = true;
                } 
            }

            if(collision.CompareTag("tutorialwin"))
            {
                endTutorial.SetActive(true);
				playerRb.velocity = Vector2.zero;
                // Saves when the tutorial is finished.
                cargarguardar.Guardar();
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("orbitable") && !playingTutorial)
        {
            // Moves the ball around the stored center every physics step it remains inside; a
            // paused tutorial suppresses the rotation.
            playerTr.RotateAround(planetCenter, Vector3.forward, rotationVelocity * Time.deltaTime);
        }
        else if(collision.gameObject.CompareTag("tutorial"))
        {
            tapTutorial.SetActive(true);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("orbitable"))
        {
            audioManager.audiomanager.soundAudio("stop");
            // Leaving any orbitable ends the orbit, which releases a pending continue and allows
            // the near-stop check to end the level.
            orbitating = false;
            playingTutorial = false;
        }
        else if(collision.gameObject.CompareTag("tutorial"))
        {
            if(tutorial)
            {
                tapTutorial.SetActive(false);
                ableToJump = false;
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Dead blades and dead walls are handled the same: stop the ball, then end the run.
        if(collision.gameObject.CompareTag("deadblade"))
        {
            if (!rotateUI)
            {
                playerRb.velocity = Vector3.zero;

                gameOver();
            }
        }

        if (collision.gameObject.CompareTag("deadwall"))
        {
            if (!rotateUI)
            {
                playerRb.velocity = Vector3.zero;

                gameOver();
            }
        }

        if (!rotateUI && collision.gameObject.CompareTag("wall"))
        {
            // The smoke is toggled off before moving it so it replays at each wall hit.
            smokeCollision.SetActive(false);
            smokeCollision.transform.position = collision.gameObject.transform.position;
            smokeCollision.SetActive(true);

            //Camera Shake
            if (cargarguardar.currentGameMode == gameModes.endless
                || cargarguardar.currentGameMode == gameModes.tutorial)
            {
                CameraShaker.Instance.ShakeOnce(9f, 4f, 0f, 0.5f);
            }
            else if (cargarguardar.currentGameMode == gameModes.levels)
            {
                CameraShaker.Instance.ShakeOnce(4f, 2f, 0f, 0.3f);
            }
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (!rotateUI && collision.gameObject.CompareTag("wall"))
        {
            // After bouncing off a wall the ball turns using its reversed velocity.
            pointTo(-playerRb.velocity);
        }
    }

    public void tutorialDead()
    {
        deadTutorial.SetActive(true);
    }

	public void loadScene(string name)
	{
        if(name == "infinite")
        {
            // Sets the game mode before the load so the new scene's scripts see it in Start.
            cargarguardar.currentGameMode = gameModes.endless;
        }
        else if(name == "levels")
        {
            cargarguardar.currentGameMode = gameModes.levels;
        }
		SceneManager.LoadScene(name);
	}

	//Force the transform direction to a direction
	private void pointTo(Vector3 vec)
    {      

        // LookRotation uses forward as the up axis, then x and y are zeroed so only rotation about
        // z is kept.
        Quaternion rotation = Quaternion.LookRotation(vec, Vector3.forward);

        rotation.x = 0;
        rotation.y = 0;

        playerTr.localRotation = rotation;
    }

	//Calculate the current scale based on the player velocity
	private void calulateDeformation()
	{
        // Squash factor (25 − speed) / 25, with height set to keep scale x × y constant: at speed
        // 5 and unit scale, x becomes 0.8 and y 1.25.
        var vel = (25 - playerRb.velocity.magnitude) / 25;
        var scaleX = primitiveScale.x * vel;
        var scaleY = primitiveScale.x * primitiveScale.y / scaleX;
        playerTr.localScale = new Vector3(scaleX, scaleY, 1);
	}

	//Start deformation when the game object is touched
	private void StartDeformation()
	{
		// The animator is turned off so it does not overwrite the scale set here; StopDeformation
		// turns it back on.
		playerAnim.enabled = false;
		if (!playerCollider.enabled)
		{
			playerCollider.enabled = true;
		}
		//Deformation
		if (cargarguardar.currentGameMode == gameModes.endless)
		{
			// Endless mode squashes to 70% width and about 143% height for a unit scale, keeping
			// the area.
			var scaleX = primitiveScale.x * 0.7f;
			var scaleY = primitiveScale.x * primitiveScale.y / scaleX;
			playerTr.localScale = new Vector3(scaleX, scaleY, 1);
		}
		// The collider shrinks to a fixed 0.09 radius during the jump until StopDeformation
		// restores it.
		playerCollider.radius = 0.09f;
	}

	//Stop the deformation of the player
	public void StopDeformation()
	{
		playerAnim.enabled = true;
		playerTr.localScale = primitiveScale;
		playerCollider.radius = primitiveRadius;
	}

	//When player die
	public void gameOver()
	{
        smokeCollision.SetActive(false);
		StopDeformation();

		audioManager.audiomanager.StopMusic();

		//Infinite mode
		if (cargarguardar.currentGameMode == gameModes.endless)
		{
			// Endless mode ends through the inspector-wired event rather than a direct manager
			// call.
			OnTouchDeadWall.Invoke();
		}
		//Levels mode
		else if (cargarguardar.currentGameMode == gameModes.levels)
		{
			LevelsManager.levelmanager.EndLevel();
		}
		//One live mode
		else if (cargarguardar.currentGameMode == gameModes.onelive)
		{
			OneliveManager.oneliveManager.EndOneLive();
		}
	}
}
