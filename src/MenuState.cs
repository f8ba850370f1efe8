/*
 * Plays grow or shrink clips on a menu and mirrors its open state in MainMenu.openMenu.
 */
using UnityEngine;

public class MenuState : MonoBehaviour
{
    public void OpenMenu()
    {
        transform.GetComponent<Animation>().Play("MenuGrow");
        MainMenu.openMenu = true;
    }

    public void CloseMenu()
    {
        transform.GetComponent<Animation>().Play("MenuShrink");
        MainMenu.openMenu = false;
    }
}
