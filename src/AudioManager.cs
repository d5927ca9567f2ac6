/*
 * Plays one-shot clips through the AudioSource on its own object, optionally after a delay run as
 * a coroutine. Awake publishes the instance in the static Instance for other components.
 */
using System.Collections;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioClip unlockDoor, carClose, carOpen, garageDoor, cupboardClose, cupboardOpen, drawerClose, drawerOpen, doorClose, doorOpen, lockedDoor, takeSound, dropSound;

    AudioSource source;

    void Awake()
    {
        // Each scene makes its own AudioManager, and the latest one to wake replaces Instance.
        Instance = this;
        source = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Plays the clip once at this volume after delay seconds of game time.
    /// </summary>
    public void PlaySound(AudioClip clip, float volume, float delay = 0)
    {
        StartCoroutine(PlayAfter(clip, volume, delay));
    }

    IEnumerator PlayAfter(AudioClip clip, float volume, float delay)
    {
        // With no positive delay, the clip plays before StartCoroutine returns.
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        source.PlayOneShot(clip, volume);
    }
}
