/*
 * Applies and stores the audio and vibration settings. On first run, when NewSettings is 0, each
 * enabled channel defaults to volume 1. Start then feeds the saved volumes through the same
 * methods the sliders use, which set the audio, save the value and move the slider. Vibration is
 * on only when its saved flag is 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{
    [Tooltip("Music gameobject in Settings Menu/Window")]
    public Slider musicSlider;
    [Tooltip("Sounds gameobject in Settings Menu/Window")]
    public Slider soundSlider;

    public static bool isVibration;

    private void Start()
    {
        if (PlayerPrefs.GetInt("NewSettings") == 0)
        {
            if (Initialization.data.general.musicActive) PlayerPrefs.SetFloat("MusicVolume", 1);
            if (Initialization.data.general.soundsActive) PlayerPrefs.SetFloat("SoundVolume", 1);

            PlayerPrefs.SetInt("NewSettings", 1);
        }

        if(Initialization.data.general.musicActive) ChangeMusicVolume(PlayerPrefs.GetFloat("MusicVolume"));
        if(Initialization.data.general.soundsActive) ChangeSoundVolume(PlayerPrefs.GetFloat("SoundVolume"));

        if (PlayerPrefs.GetInt("Vibration") == 1) isVibration = true;
        else isVibration = false;
    }

    public void ResetGame()
    {
        // Clears every PlayerPrefs key, including NewSettings, so the first-run defaults apply
        // again on the next Start.
        PlayerPrefs.DeleteAll();
    }

    public void ChangeMusicVolume(float value)
    {
        GameMusic.ChangeVolume(value);
        PlayerPrefs.SetFloat("MusicVolume", value);

        musicSlider.value = value;
    }

    public void ChangeSoundVolume(float value)
    {
        GameSounds.ChangeVolume(value);
        PlayerPrefs.SetFloat("SoundVolume", value);

        soundSlider.value = value;
    }
}
