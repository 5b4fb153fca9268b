/*
 * Drains a timer bar while the ball is not orbiting and refills it up to maxWidth while it orbits,
 * writing the width to the fill each frame.
 */
using UnityEngine.Events;
using UnityEngine;
using static GravityBall;
using static CargarGuardar2dot0;

public class ProgressBar : MonoBehaviour
{
    public RectTransform progresBarFill;
    public Animator progresBarAnim;
    [SerializeField][Space(20)]
    private float maxWidth;
    [SerializeField]
    private float minWidth;
    float actualWidth;
    float height;
    [SerializeField][Space(10)][Range(0, 1000)]
    float reductionVelocity;
    [SerializeField][Range(0, 1000)]
    float augmentVelocity;
    [Space(5)]
    public UnityEvent OnComplete;
    void OnEnable()
    {
        // Each enable restarts the bar full and keeps the fill's current height.
        actualWidth = maxWidth;
        height = progresBarFill.sizeDelta.y;
    }

    // Update is called once per frame
    void Update()
    {
        
        if (!orbitating)
        {
            if (actualWidth > 0) actualWidth -= reductionVelocity * Time.deltaTime;
        }
        else if (actualWidth < maxWidth) actualWidth += augmentVelocity * Time.deltaTime; 
        progresBarFill.sizeDelta = new Vector2(actualWidth, height);
        // Width can step just below zero; OnComplete and the gameover trigger then fire each frame
        // until gameOver is set.
        if (actualWidth <= 0 && !cargarguardar.gameOver) {OnComplete.Invoke(); progresBarAnim.SetTrigger("gameover"); }

    }
}
