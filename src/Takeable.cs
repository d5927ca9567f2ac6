using UnityEngine;

// Marker: the player can take objects that carry it; the tag names the item.
public class Takeable : MonoBehaviour
{
}
