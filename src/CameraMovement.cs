/*
 * Each LateUpdate, eases the camera toward x 0, z -10 and 3 units above the followed transform,
 * and holds it still while the ball orbits or the game is over.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour {

    public float smoothness = 20f;
    public Transform pursued;
    public Transform gameObjTr;
    
    void LateUpdate()
    {
        if (!GravityBall.orbitating && !CargarGuardar2dot0.cargarguardar.gameOver)
            gameObjTr.position = Vector3.Slerp(gameObjTr.position, new Vector3(0, pursued.position.y + 3, -10), smoothness * Time.deltaTime);
    }
}
