/*
 * Plays one-shot sound effects through a single AudioSource kept in a static field, so other
 * scripts can call Play without a reference. Every call is skipped while sounds are disabled in
 * settings.
 */
using UnityEngine;

public class GameSounds : MonoBehaviour
{
    static AudioSource source;

    void Start()
    {
        // The static source is set only here, so Play and ChangeVolume rely on this Start having
        // run.
        source = GetComponent<AudioSource>();
    }

    public void ButtonClicked()
    {
        if (Initialization.data.general.soundsActive == true)
        {
            source.PlayOneShot(Initialization.data.sounds.buttonClick);
        }
    }

    public static void Play(AudioClip sound)
    {
        if (Initialization.data.general.soundsActive == true)
        {
            source.PlayOneShot(sound);
        }
    }

    public static void ChangeVolume(float value)
    {
        if (Initialization.data.general.soundsActive == true)
        {
            source.volume = value;
        }
        else
        {
            Debug.LogError("<b>(Sounds)</b> Error: Can't change sounds volume because sounds are disabled in settings.");
        }
    }
}
