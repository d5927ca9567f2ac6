using UnityEngine;

public class Hide : MonoBehaviour
{
    // Where the hidden camera goes.
    public Transform hideCam;
    // The hiding place's door.
    public Animator anim;
    public AudioClip openSfx, closeSfx;
}
