/*
 * Plays the set clip through the shared audio manager, using the set volume and delay.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
    public AudioClip sfx;
    public float delay;
    public float volume = 1;

    public void PlaySoundSFX()
    {
        AudioManager.Instance.PlaySound(sfx, volume,delay);
    }
}
