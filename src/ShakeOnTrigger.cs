using UnityEngine;
using EZCameraShake;

// Example: Shake the camera while inside a box, fade out when leaving
public class ShakeOnTrigger : MonoBehaviour
{
    private CameraShakeInstance _shakeInstance;

    void Start()
    {
        _shakeInstance = EZCameraShake.CameraShaker.Instance.StartShake(2.0f, 15.0f, 2.0f);
        // Fading out at once makes the shake start silent until the player enters.
        _shakeInstance.StartFadeOut(0.0f);
        _shakeInstance.DeleteOnInactive = true;
    }

    void OnTriggerEnter(Collider c)
    {
        // Only colliders tagged "Player", with a capital P, trigger the shake.
        if (c.CompareTag("Player"))
        {
            _shakeInstance.StartFadeIn(1); // Overwride the 'Fade In' settings with 1s
        }
    }

    void OnTriggerExit(Collider c)
    {
        if (c.CompareTag("Player"))
        {
            _shakeInstance.StartFadeOut(3); // Overwride the 'Fade Out' settings with 3s
        }
    }
}
