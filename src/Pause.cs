/*
 * Pauses and resumes play. PauseGame opens the pause menu, switches to pause music, sets both
 * flags and stops the player's speed, and ResumeGame reverses each step. Escape pauses only while
 * pauseActive is false, so further presses do nothing until resume.
 */
using UnityEngine;

public class Pause : MonoBehaviour
{
    [Tooltip("Pause Menu in UI/Game")]
    public MenuState pause;
    [Tooltip("Music in General")]
    public GameMusic music;

    /// <summary>
    /// pauseGame is public for other code to read, while pauseActive only gates the Escape key
    /// here.
    /// </summary>
    public static bool pauseGame;
    private static bool pauseActive;
    private static Pause instance;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        pauseActive = false;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !pauseActive) //Pause Game(Android)
        {
            PauseGame();
            Tools.DisplayLog("<b>(Game)</b> Pause Game(Android).");
        }
    }

    public void PauseGame()
    {
        pause.OpenMenu();
        music.StartPauseMusic();

        pauseActive = true;
        pauseGame = true;

        PlayerController.StopSpeed();
    }

    public void ResumeGame()
    {
        pause.CloseMenu();
        music.StartGameMusic();

        pauseActive = false;
        pauseGame = false;

        PlayerController.playerController.ResetSpeed();
    }
}
