using UnityEngine;
using EZCameraShake;

// Example: Shake the camera when the left Shift key is pressed
public class ShakeOnKeyPress : MonoBehaviour 
{	
	// Update once per frame
	void Update () 
    {
		// Check if the left Shift key was pushed this frame
		if(Input.GetKeyDown(KeyCode.LeftShift))
        {
            // A one-off shake with no fade-in. It fades out over FadeOutTime seconds, 5 by
            // default.
            CameraShaker.Instance.ShakeOnce(Magnitude, Roughness, 0f, FadeOutTime);
        }
	}

    public float Magnitude = 2f;
    public float Roughness = 10f;
    public float FadeOutTime = 5f;
}
