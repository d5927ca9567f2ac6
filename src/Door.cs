using UnityEngine;

// The door's Animator, on the same object, holds "open".
public class Door : MonoBehaviour
{
    public bool locked;
    public bool jumpscaredDoor;
}
