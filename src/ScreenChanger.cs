/*
 * Drives screen transitions. The methods ending in Anim only play clips on one shared Animation.
 * The others do the actual switch: they swap the menu, game and end canvases, reset or enable the
 * player, restart, quit or load the tutorial scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScreenChanger : MonoBehaviour
{
    [Tooltip("Gameobjects in Canvas")]
    public GameObject menu;

    [Tooltip("Gameobjects in Canvas")]
    public GameObject game;

    [Tooltip("Gameobjects in Canvas")]
    public GameObject end;

    /// <summary>
    /// Static so the static methods can reach it; it is assigned in Start, so those calls must come
    /// after Start.
    /// </summary>
    private static Animation anim;

    public static ScreenChanger instance;

    private void Awake()
    {
        // Exposes this component to code that holds no reference to it.
        instance = this;
    }

    private void Start()
    {
        anim = gameObject.GetComponent<Animation>();

        // Play, Sample and Stop apply the first frame of "ToStart" at once and then halt the clip.
        // The screen therefore opens in that clip's start pose without running it.
        anim.Play("ToStart");
        anim.Sample();
        anim.Stop("ToStart");
    }

    public static void ToStartAnim()
    {
        anim.Play("ToStart");
    }

    public void ToGameAnim()
    {
        anim.Play("ToGame");
    }

    /// <summary>
    /// Plays the same "ToMenu" clip as ToMenuAnim.
    /// </summary>
    public static void ToRestartAnim()
    {
        anim.Play("ToMenu");
    }

    public static void ToResumeAnim()
    {
        anim.Play("ToResume");
    }

    public void ToMenuAnim()
    {
        anim.Play("ToMenu");
    }

    public void ToEndAnim()
    {
        anim.Play("ToEnd");
    }

    public void ToExitAnim()
    {
        anim.Play("ToExit");
    }

    public void ToTutorialAnim()
    {
        anim.Play("ToTutorial");
    }

    public void ToGame()
    {
        menu.SetActive(false);
        game.SetActive(true);

        // The player position is reset each time the game canvas is shown.
        PlayerController.ResetPosition();
    }

    public void EnableControls()
    {
        PlayerController.EnableControls();
    }

    public void ToEnd()
    {
        game.SetActive(false);
        end.SetActive(true);
    }

    public void ToMenu()
    {
        // Reloads the active scene, so the menu comes back through the scene's own startup.
        Tools.RestartGame();
    }

    public void ToExit()
    {
        Tools.ExitGame();
    }

    public void ToTutorial()
    {
        SceneManager.LoadScene("Tutorial");
    }
}
