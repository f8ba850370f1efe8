/*
 * Stores this object's MenuState in a static field on Start so the static ShowPanel can open it.
 */
using UnityEngine;

public class NoInternetConnection : MonoBehaviour
{
    private static MenuState panel;
    public void Start() {
        panel = GetComponent<MenuState>();
    }

    public static void ShowPanel()
    {
        panel.OpenMenu();
    }
}
