using UnityEngine;

public class jumpscare : MonoBehaviour
{
    public GameObject scareObject;
    public AudioClip scareSound;

    /// <summary>
    /// Shows scareObject and plays scareSound at full volume; AudioManager.Instance must already be
    /// set.
    /// </summary>
    public void JUMPSCARED()
    {
        scareObject.SetActive(true);
        AudioManager.Instance.PlaySound(scareSound, 1.0f);
    }
}
