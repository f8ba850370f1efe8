/*
 * Plays menu, game and pause music through one AudioSource held in a static field. Every switch
 * runs through the ChangeMusic fade coroutine. Start picks menu or game music from
 * StartMenu.restarted. Game music either picks a random clip or walks the list by n, and when
 * looping is off, Loop schedules the next StartGameMusic call. All playback requests do nothing
 * while music is disabled in settings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameMusic : MonoBehaviour
{
    /// <summary>
    /// The field is static so ChangeVolume can reach the source without an instance; Awake fills it
    /// before any Start runs.
    /// </summary>
    static AudioSource source;
    float speed = 0.2f;
    int n;

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    void Start()
    {
        if (StartMenu.restarted == false)
        {
            StartMenuMusic();
        }
        else
        {
            StartGameMusic();
        }
    }

    void StartMenuMusic()
    {
        if (Initialization.data.general.musicActive == true)
        {
            StartCoroutine(ChangeMusic(speed, PlayerPrefs.GetFloat("MusicVolume"), Initialization.data.music.menuMusic, true));
        }
    }

    public void StartGameMusic()
    {
        if (Initialization.data.general.musicActive == true)
        {
            // Stops a fade still in progress, so two coroutines don't move the volume in opposite
            // directions.
            StopAllCoroutines();
            if (Initialization.data.music.shuffleSongs == true)
            {
                int rand = Random.Range(0, Initialization.data.music.gameMusic.Count);
                StartCoroutine(ChangeMusic(speed, PlayerPrefs.GetFloat("MusicVolume"), Initialization.data.music.gameMusic[rand], true));
                Loop(Initialization.data.music.gameMusic[rand]);
            }
            else
            {
                // Wraps the index: with three songs, n reaches 3 after the third plays and the
                // next call goes back to 0.
                if (n >= Initialization.data.music.gameMusic.Count)
                {
                    n = 0;
                }

                StartCoroutine(ChangeMusic(speed, PlayerPrefs.GetFloat("MusicVolume"), Initialization.data.music.gameMusic[n], true));
                Loop(Initialization.data.music.gameMusic[n]);
            }
        }
    }

    public void StartPauseMusic()
    {
        if (Initialization.data.general.musicActive == true)
        {
            StopAllCoroutines();
            StartCoroutine(ChangeMusic(speed, PlayerPrefs.GetFloat("MusicVolume"), Initialization.data.music.pauseMusic, true));
        }
    }

    public void StopMusic()
    {
        if (Initialization.data.general.musicActive == true)
        {
            StopAllCoroutines();
            StartCoroutine(ChangeMusic(speed, PlayerPrefs.GetFloat("MusicVolume"), null, false));
        }
    }

    public void Loop(AudioClip music)
    {
        if (Initialization.data.music.loopSong == false)
        {
            source.loop = false;
            // n advances after the current index was used, so the next StartGameMusic picks the
            // following song.
            n++;
            // The delay is the new song's length: source.clip still holds the old one while
            // ChangeMusic fades it out.
            Invoke("StartGameMusic", music.length);
        }
    }

    IEnumerator ChangeMusic(float speed, float maxVolume, AudioClip music, bool change)
    {
        // The step scales with the target volume: speed 0.2 and volume 0.5 give 0.1 per 0.1 second
        // tick, so each fade takes about half a second.
        speed *= maxVolume;

        while (source.volume > 0f)
        {
            source.volume -= speed;
            yield return new WaitForSeconds(0.1f);
        }

        // With change false, as StopMusic passes it, the source is left silent and no clip is
        // swapped in.
        if (change == true)
        {
            source.clip = music;
            source.Play();
           
            while (source.volume < maxVolume)
            {
                source.volume += speed;
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    public static void ChangeVolume(float value)
    {
        if (Initialization.data.general.musicActive == true)
        {
            // Sets the volume at once, without a fade.
            source.volume = value;
        }
        else
        {
            Debug.LogError("<b>(Music)</b> Error: Can't change music volume because music is disabled in settings.");
        }
    }
}
