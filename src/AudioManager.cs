using UnityEngine;

public class AudioManager : MonoBehaviour {

    public AudioClip dashClip;
    public AudioClip deathClip;
    private AudioSource audioS;

    // Use this for initialization
    void Start () {
        audioS = GetComponent<AudioSource>();
        audioS.volume = PlayerPrefs.GetFloat("SoundsVolume");
    }

    /// <summary>
    /// Emite a sou de dash
    /// </summary>
    public void AudioDash() {
        // A dash never interrupts a sound already playing, so it cannot cut off a death sound.
        if (!audioS.isPlaying)
        {
            audioS.priority = 255;
            audioS.clip = dashClip;
            audioS.Play();
        }
    }

    /// <summary>
    /// Emite o só de death
    /// </summary>
    public void AudioDeath() {
        // Death always plays, restarting the source, with top priority (lower number wins in
        // Unity).
        audioS.priority = 1;
        audioS.clip = deathClip;
        audioS.Play();
    }

}
