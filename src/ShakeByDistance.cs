using UnityEngine;

// Shake the camera more the closer the player gets to this object.
public class ShakeByDistance : MonoBehaviour
{
    public GameObject Player;
    public float Distance = 10.0f; // Distance at which the shake is 0

    private EZCameraShake.CameraShakeInstance _shakeInstance;

    void Start()
    {
        // The shake lasts for this object's lifetime at magnitude 2, roughness 14, with no
        // fade-in. Update only scales it.
        _shakeInstance = EZCameraShake.CameraShaker.Instance.StartShake(2.0f, 14, 0f);
    }

    // Every frame determine the distance and scale the shake magnitude accordingly
    void Update()
    {
        float _distance = Vector3.Distance(Player.transform.position, transform.position);
        // Example: Distance 10 and the player 4 away gives scale 0.6. At 10 or farther it is 0.
        _shakeInstance.ScaleMagnitude = 1.0f - Mathf.Clamp01(_distance / Distance);
    }
}
