/*
 * Plays music and interface sounds through one AudioSource that Awake adds and gives the music
 * clip. Start begins the music, and the click and gem clips play as one-shots on that same source
 * alongside it.
 */
using UnityEngine;

/// <summary>
/// Plays the music and the interface sounds.
/// </summary>
public class SoundTrigger : MonoBehaviour {

    public static SoundTrigger Instance;

    public AudioSource musicSource;
    public AudioClip clipButtonClick = new AudioClip { name = "buttonClick" };
    public AudioClip clipGemsEarned = new AudioClip { name = "gemsEarned" };

    void Awake() {
        // The static points to whichever instance woke last.
        Instance = this;
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.clip = new AudioClip { name = "music" };
    }

    void Start() {
        SetMusicOn();
    }

    public void SetMusicOn() {
        musicSource.Play();
    }

    public void TurnMusicOff() {
        musicSource.Stop();
    }

    public void PlayButtonClick() {
        musicSource.PlayOneShot(clipButtonClick);
    }

    public void PlayGemsEarned() {
        musicSource.PlayOneShot(clipGemsEarned);
    }
}
