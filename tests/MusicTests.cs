/*
 * Checks the music player: the menu and game tracks fade in to the saved volume, the game playlist
 * advances and wraps, a new fade replaces one that is still running, and the loop and shuffle
 * settings change which track plays. All times are test-host seconds.
 */
using UnityEngine;
using Xunit;

public class MusicTests : GameTest
{
    /// <summary>
    /// Setup callback that saves a music volume of 0.5, giving the fades a target.
    /// </summary>
    static void Volume()
    {
        PlayerPrefs.SetInt("NewSettings", 1);
        PlayerPrefs.SetFloat("MusicVolume", 0.5f);
    }

    [Fact]
    public void MenuThenGameMusicFadeInAndThePlaylistAdvancesAndWraps()
    {
        Returning(Volume);
        var music = Find("General/Music").GetComponent<AudioSource>();
        host.Wait(3);
        Assert.Equal("Menu Theme", music.clip.name);
        // Compared to two decimal places, since the fade only approaches its target over time.
        Assert.Equal(0.5f, music.volume, 2);

        host.Click("General/Music", "StartGameMusic");
        host.Wait(1.5f);
        Assert.Equal("Highway Run", music.clip.name);
        Assert.Equal(0.5f, music.volume, 2);
        Assert.False(music.loop);
        // Counting from StartGameMusic, Highway Run is still playing at 96.5 s, Night Drive has
        // started by 121.5 s, and the list has wrapped back to Highway Run by 261.5 s.
        host.Wait(95);
        Assert.Equal("Highway Run", music.clip.name);
        host.Wait(25);
        Assert.Equal("Night Drive", music.clip.name);
        host.Wait(140);
        Assert.Equal("Highway Run", music.clip.name);

        host.Click("General/Sounds", "ButtonClicked");
        Assert.Equal("Button Click", Find("General/Sounds").GetComponent<AudioSource>().LastOneShot.name);
    }

    [Fact]
    public void ANewFadeEndsTheOneStillRunning()
    {
        Returning(Volume);
        QuietRoad();
        var music = Find("General/Music").GetComponent<AudioSource>();
        host.Wait(3);
        StartRun();
        // Pausing and then resuming starts fades in quick succession, and the track must still end
        // at the full saved volume.
        host.Escape();
        host.Wait(0.2f);
        host.Click("UI/Game/HUD", "ResumeGame");
        host.Wait(1);
        Assert.Equal("Highway Run", music.clip.name);
        Assert.Equal(0.5f, music.volume, 2);
    }

    [Fact]
    public void ALoopedSongStaysAndShuffleDrawsFromThePlaylist()
    {
        Returning(Volume);
        var music = Find("General/Music").GetComponent<AudioSource>();
        // Edits the shared data directly, so the change applies on the next StartGameMusic.
        Initialization.data.music.loopSong = true;
        host.Wait(3);
        host.Click("General/Music", "StartGameMusic");
        host.Wait(200);
        Assert.Equal("Highway Run", music.clip.name);

        Initialization.data.music.loopSong = false;
        Initialization.data.music.shuffleSongs = true;
        // With shuffle on and the first entry removed, the draw is expected to give Night Drive.
        Initialization.data.music.gameMusic.RemoveAt(0);
        host.Click("General/Music", "StartGameMusic");
        host.Wait(1.5f);
        Assert.Equal("Night Drive", music.clip.name);
    }
}
