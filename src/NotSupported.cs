/*
 * Keeps this object's Animation in a static field after Start so OpenWindow can play its grow
 * animation.
 */
using UnityEngine;

public class NotSupported : MonoBehaviour
{
    private static Animation anim;

    private void Start()
    {
        anim = GetComponent<Animation>();
    }

    public static void OpenWindow()
    {
        anim.Play("MenuGrow");
    }
}
