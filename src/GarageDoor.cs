using UnityEngine;

public class GarageDoor : MonoBehaviour
{
    public Animator garageAnimator;
    public bool timerdown;
    public float openTime = 10;

    float timer;

    /// <summary>
    /// Starts the countdown again from its full time. The caller sets timerdown.
    /// </summary>
    public void SetTimer()
    {
        timer = openTime;
    }

    void Update()
    {
        if (timerdown)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                timerdown = false;
                garageAnimator.SetBool("open", false);
            }
        }
    }
}
