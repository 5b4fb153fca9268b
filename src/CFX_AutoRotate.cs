using UnityEngine;

public class CFX_AutoRotate : MonoBehaviour
{
    public Vector3 rotation; // Rotation in degrees/second
    public Space space = Space.Self; // Affects how the rotation is applied

    void Update()
    {
        // Scaling by deltaTime keeps the rate per second. For example, (0,90,0) turns a quarter
        // turn each second.
        transform.Rotate(rotation * Time.deltaTime, space);
    }
}
