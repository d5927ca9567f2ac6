using UnityEngine;

// Marker: the big crosshair shows over objects that carry it.
public class Crosshair : MonoBehaviour
{
}
