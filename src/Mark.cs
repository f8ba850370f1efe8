/*
 * Animates a notification mark on a menu item. Its pending flag is the PlayerPrefs key made from
 * the parent's name plus "Mark", where 1 means pending.
 */
using UnityEngine;

public class Mark : MonoBehaviour
{
    private GameObject menu;

    private Animation markAnimation;

    private void Start()
    {
        menu = transform.parent.gameObject;

        markAnimation = transform.GetComponent<Animation>(); 

        // A pending mark grows as soon as the scene starts.
        if (PlayerPrefs.GetInt(menu.name + "Mark") == 1)
        {
            markAnimation.Play("MarkGrow");
        }
    }

    public void DisableMark()
    {
        // Clears the flag before shrinking, so the shrink plays once per pending mark.
        if (PlayerPrefs.GetInt(menu.name + "Mark") == 1)
        {
            PlayerPrefs.SetInt(menu.name + "Mark", 0);
            markAnimation.Play("MarkShrink");
        }
    }

    public void OpenMark()
    {
        transform.GetComponent<Animation>().Play("MarkGrow");
    }

    public void CloseMark()
    {
        transform.GetComponent<Animation>().Play("MarkShrink");
    }
}
