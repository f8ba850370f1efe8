/*
 * Plays the "Flash" clip through a static handle that is set in Start, so Show must run after
 * Start.
 */
using UnityEngine;

public class Flash : MonoBehaviour
{
    public static Animation anim;

    private void Start()
    {
        anim = GetComponent<Animation>();
    }

    public static void Show()
    {
        anim.Play("Flash");
    }
}
