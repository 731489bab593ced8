/*
 * Plays background tracks on one AudioSource: other scripts switch the clip by index, set the
 * volume or stop playback, and a bad index or an unassigned source logs an error and changes
 * nothing.
 */
using UnityEngine;

public class BackgroundMusicController : MonoBehaviour
{
    public AudioSource backgroundMusic;
    public AudioClip[] musicClips; // Tüm müzik klipleri buraya atanacak

    public void ChangeMusic(int clipIndex)
    {
        // Valid indices run from 0 to Length-1, so with three clips index 3 is rejected and the
        // current track keeps playing.
        if (clipIndex < 0 || clipIndex >= musicClips.Length)
        {
            Debug.LogError("Invalid music clip index: " + clipIndex);
            return;
        }

        backgroundMusic.clip = musicClips[clipIndex];
        backgroundMusic.Play();
    }
    public void changeVolume(float volume)
    {
        if (backgroundMusic == null)
        {
            Debug.LogError("Background music AudioSource is not assigned.");
            return;
        }

        // Clamp01 keeps the volume in 0..1, so 1.5 becomes 1 and -0.2 becomes 0.
        backgroundMusic.volume = Mathf.Clamp01(volume);
    }
    
    public void StopMusic()
    {
        if (backgroundMusic == null)
        {
            Debug.LogError("Background music AudioSource is not assigned.");
            return;
        }

        backgroundMusic.Stop();
    }
}
