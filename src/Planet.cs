/*
 * Moves and reacts for one playfield obstacle depending on its tag and flags. On enable, a moving
 * planet or blade raycasts sideways to find the wall on each side, and FixedUpdate then sends it
 * back and forth between them until the player touches it. Trigger contacts with a destructor
 * deactivate or destroy the object, and the first player touch on an orbitable can award a point.
 * Player hits on a wall tint its child sprite, and the destructor branch later resets that tint.
 */
using UnityEngine;
using static CargarGuardar2dot0;
using SA.Foundation;
using static audioManager;
using UnityEngine.UI;
using static GravityBall;


public class Planet : MonoBehaviour
{
    public dir orientation = dir.horizontal;
    public startDirection startDir;
    /// <summary>
    /// Set on the first player trigger contact and halts FixedUpdate's movement; only a destructor
    /// hit on an orbitable clears it again.
    /// </summary>
    public bool touchedByPlayer;
    public bool movingPlanet;
    public bool blade;
    [Header("Smooth")]
    public float smoothTime = 1.1f;
    /// <summary>
    /// Path end points, taken from the wall hits in OnEnable and then moved onto the planet's own
    /// row or column.
    /// </summary>
    Vector3 right;
    Vector3 left;
    bool goRight;
    /// <summary>
    /// Distance from an end point at which the planet turns back; stays 0 in modes other than
    /// endless, levels and test.
    /// </summary>
    float avoidColl;
    SpriteRenderer wallSr;
    Animator wallAnim;
    public enum dir { vertical, horizontal };
    public enum startDirection { random, right, left };
    void OnEnable()
    {
        if (movingPlanet || blade) {
            // Starts each ray just outside the collider's scaled radius so it does not hit the
            // planet itself; only the x scale is used.
            Vector3 awayFromPlanet = new Vector3((gameObject.GetComponent<CircleCollider2D>().radius * transform.localScale.x) + 0.1f, 0, 0);

                RaycastHit2D hRight = Physics2D.Raycast(transform.position + awayFromPlanet, transform.right);
                RaycastHit2D hLeft = Physics2D.Raycast(transform.position - awayFromPlanet, transform.right * -1);

            if (hLeft.collider != null && (hLeft.collider.gameObject.CompareTag("wall") || hLeft.collider.gameObject.CompareTag("deadwall")))
            {
                if (hRight.collider != null && (hRight.collider.gameObject.CompareTag("wall") || hRight.collider.gameObject.CompareTag("deadwall")))
                {
                    right = hRight.collider.transform.position;
                    left = hLeft.collider.transform.position;
                }
                else
                {
                    // Without a wall or deadwall on both sides, movingPlanet is cleared so the
                    // planet stays put.
                    movingPlanet = false;
                    Debug.Log("Plannet has no collider to get :c");
                }
            }
            else
            {
                movingPlanet = false;
                Debug.Log("Plannet has no collider to get :c");
            }
            //Define the start dirction of moving Planet
            if (startDir == startDirection.random && Random.value < 0.5) goRight = true; else if (startDir == startDirection.right) goRight = true; else goRight = false;
            if (orientation == dir.horizontal) 
            {
                // A horizontal path keeps only the walls' x; a left wall at x = -4 and a planet at
                // (1, 2) give left = (-4, 2).
                right = new Vector3(right.x, transform.position.y, transform.position.z);
                left = new Vector3(left.x, transform.position.y, transform.position.z);
            }
            else if (orientation == dir.vertical)
            {             
                right = new Vector3(transform.position.x, right.y, transform.position.z);
                left = new Vector3(transform.position.x, left.y, transform.position.z);
            }
            if (cargarguardar.currentGameMode == gameModes.endless)
            {
                if (movingPlanet)
                {
                    avoidColl = 1.6f;
                }else if (blade)
                {
                    avoidColl = 0.75f;
                }
            }else if(cargarguardar.currentGameMode == gameModes.levels || cargarguardar.currentGameMode == gameModes.test)
            {
                if (movingPlanet)
                {
                    avoidColl = 0.85f;
                }
                else if (blade)
                {
                    avoidColl = 0.5f;
                }
            }
            if (blade) gameObject.GetComponent<Animator>().enabled = true;
        }
    }
    private void FixedUpdate()
    {
        if (!touchedByPlayer && (movingPlanet || blade)) {
                // Inside FixedUpdate, Time.deltaTime is the fixed step, so smoothTime is in units
                // per second; MoveTowards never passes the end point.
                float planetSpeed = smoothTime * Time.deltaTime;
                if (goRight)
                {
                    transform.position = Vector3.MoveTowards(transform.position, right, planetSpeed);
                    // && binds tighter than ||, so only the current orientation's axis is tested;
                    // with right.x = 5 and avoidColl = 1.6, the planet turns at x = 3.4.
                    if (transform.position.x >= right.x - avoidColl && orientation == dir.horizontal || transform.position.y >= right.y - avoidColl && orientation == dir.vertical)
                        goRight = false;
                }
                else
                {
                    transform.position = Vector3.MoveTowards(transform.position, left, planetSpeed);
                    if (transform.position.x <= left.x + avoidColl && orientation == dir.horizontal || transform.position.y <= left.y + avoidColl && orientation == dir.vertical)
                        goRight = true;
                }
        }
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (gameObject.CompareTag("orbitable") && collision.CompareTag("destructor"))
        {
                    touchedByPlayer = false;
                    movingPlanet = false;
                    gameObject.SetActive(false);
        }
        else if (gameObject.CompareTag("orbitable") && collision.CompareTag("player"))
        {
            CircleCollider2D ballColl = collision.gameObject.GetComponent<CircleCollider2D>();
            // Makes the player ball's collider solid from its first orbitable contact on.
            if (ballColl.isTrigger)
            {

                ballColl.isTrigger = false;
            }
                    // Only the first touch counts: endless and tutorial add one point and show
                    // InfiniteScore in ScoreText, while other modes just stop the movement.
                    if (!touchedByPlayer && (cargarguardar.currentGameMode == gameModes.endless|| cargarguardar.currentGameMode == gameModes.tutorial))
                    {
                        touchedByPlayer = true;
                        cargarguardar.AugmentarPuntuacio(1);
                        GameObject.Find("ScoreText").GetComponent<Text>().text = cargarguardar.InfiniteScore.ToString();
                    }
                    else if (!touchedByPlayer)
                    {
                        touchedByPlayer = true;
                    }
        }
        else if (gameObject.CompareTag("wall") && collision.CompareTag("destructor"))
        {
            gameObject.SetActive(false);
            // wallSr is set only after a first player hit, so the child sprite is read directly
            // otherwise. The colour is reset to white before reuse.
            if (wallSr == null) gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.white; else wallSr.color = Color.white;
        }
        else if (gameObject.CompareTag("deadwall") && collision.CompareTag("destructor"))
        {
            gameObject.SetActive(false);
        }else if(gameObject.CompareTag("deadblade") && collision.CompareTag("destructor")){
            gameObject.GetComponent<Animator>().enabled = false;
            Destroy(gameObject);
        }
    }
    void OnCollisionEnter2D(Collision2D collision) {
        if (gameObject.CompareTag("wall") && collision.gameObject.CompareTag("player"))
        {
            audiomanager.soundAudio("ballCol");
            // Caches these on the first player hit, so wallSr stays null until then.
            if (wallAnim == null) { wallAnim = gameObject.GetComponent<Animator>(); wallSr = gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>(); }
            // Levels mode skips the animation while the level manager's canvas is active.
            if (cargarguardar.currentGameMode == gameModes.endless) wallAnim.SetTrigger("touch"); else if (cargarguardar.currentGameMode == gameModes.levels && !LevelsManager.levelmanager.canvasActived) wallAnim.SetTrigger("littletouch");
            wallSr.color = playerColor;
        }
    }
}
