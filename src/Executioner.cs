/*
 * Holds the playerDead flag, which the host's die command sets.
 */
using UnityEngine;

public class Executioner : MonoBehaviour
{
    public bool playerDead;
}
