/*
 * Drains a bar whose value is the trail renderer's time. While the ball is not orbiting,
 * SmoothStep moves the bar from its last value toward minValue. Reaching minValue ends the game on
 * the top-level player ball and fires OnComplete. While the ball orbits, the bar refills at
 * augmentVelocity per second and the drain curve is re-anchored to the refilled value.
 */
using UnityEngine;
using UnityEngine.Events;

// Orbiting Project
public class DeadBar : MonoBehaviour
{
    //Variables secretes
    float maxValue, minValue;
    [HideInInspector]public float actualValue;
    float startTime, startValue;

    //Variables publicas
    public Animator ScoreHolder;
    public TrailRenderer tr;

    [Space(10)]
    [SerializeField, Range(0, 2)]float reductionVelocity;
    [SerializeField, Range(0, 2)]float augmentVelocity;

    //Events
    [Header("Dead Event")]
    public UnityEvent OnComplete;

    #region Initialization
    void Awake()
    {
        // The full bar equals the trail time set in the inspector.
        maxValue = tr.time;
        actualValue = maxValue;
        tr.time = actualValue;
        startTime = Time.time;
        startValue = actualValue;
    }
    #endregion


    // Update is called once per frame
    void Update()
    {
        if (!GravityBall.orbitating)
        {
            if (actualValue > 0.0f)
            {
                // SmoothStep clamps its t to the range 0 to 1, so the drain lasts
                // reductionVelocity / 2 seconds. For example, with 1 the bar goes from startValue
                // to 0 in 0.5 s.
                actualValue = Mathf.SmoothStep(startValue, minValue, (Time.time - startTime) * 2 / reductionVelocity);
            }

            // This runs every frame in which the bar is at or below minValue while the shared
            // gameOver flag is still false.
            if (actualValue <= minValue && !CargarGuardar2dot0.cargarguardar.gameOver)
            {
                GameObject[] PlayerAndFigure = GameObject.FindGameObjectsWithTag("player");
                GravityBall ball = null;
                
                foreach (var item in PlayerAndFigure)
                {
                    // Only the parentless object tagged "player" is taken as the ball; tagged
                    // children are skipped.
                    if (item.transform.parent == null)
                    {
                        ball = item.GetComponent<GravityBall>();
                        break;
                    }
                }

                if (ball != null)
                    ball.gameOver();
                
                OnComplete.Invoke();
            }
        }
        else
        {
            // Holding startTime and startValue at now means the drain starts its curve from the
            // refilled value.
            startTime = Time.time;
            if (actualValue < maxValue)
            {
                // There is no clamp, so the value can pass maxValue by up to one frame's
                // increment.
                actualValue += augmentVelocity * Time.smoothDeltaTime;
            }
            startValue = actualValue;
        }

        tr.time = actualValue;
    }

    /// <summary>
    /// Refills the bar, restarts the drain curve and clears the shared gameOver flag.
    /// </summary>
    public void reset()
    {
        actualValue = maxValue;
        tr.time = actualValue;
        startTime = Time.time;
        startValue = actualValue;
        CargarGuardar2dot0.cargarguardar.gameOver = false;
    }
}
