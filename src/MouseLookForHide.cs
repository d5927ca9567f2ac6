using UnityEngine;

// Sits on the hide placeholder camera and turns it by the mouse while enabled.
public class MouseLookForHide : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(-Input.GetAxis("Mouse Y"), Input.GetAxis("Mouse X"), 0);
    }
}
