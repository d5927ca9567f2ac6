using UnityEngine;

public class Drawer : MonoBehaviour
{
    public bool open, close;
    public float pullDistance = 0.4f;

    Vector3 closedPosition;

    void Start()
    {
        closedPosition = transform.position;
    }

    void Update()
    {
        // Slides out along its forward while open, and back to where it started while close.
        if (open)
            transform.position = Vector3.Lerp(transform.position, closedPosition + transform.forward * pullDistance, Time.deltaTime * 5);
        if (close)
            transform.position = Vector3.Lerp(transform.position, closedPosition, Time.deltaTime * 5);
    }
}
