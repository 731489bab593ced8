/*
 * Offers one-shot sound playback through a static instance that the first SoundEffectManager to
 * wake claims. Each play call clones the serialized AudioSource template at the given transform's
 * position, assigns the clip and volume, plays it, and destroys the clone after the clip's length.
 */
using UnityEngine;

public class SoundEffectManager : MonoBehaviour
{

    public static SoundEffectManager instance;

    [SerializeField] private AudioSource soundFXObject;

    private void Awake()
    {
        // Later managers leave the existing instance in place but are not destroyed.
        if (instance == null)
        {
            instance = this;
        }

    }

    public void PlaySoundEffect(AudioClip clip, Transform transform, float volume)
    {

        AudioSource audioSource = Instantiate(soundFXObject, transform.position, Quaternion.identity);

        audioSource.clip = clip;

        audioSource.volume = volume;

        audioSource.Play();

        float clipLength = clip.length;

        // Scheduling destruction after clip.length removes the clone once playback would have
        // finished.
        Destroy(audioSource.gameObject, clipLength);

    }

    public void PlayRandomSoundEffect(AudioClip[] clips, Transform transform, float volume)
    {
        // Any index in the array can be chosen, so clips needs at least one entry.
        int randomIndex = Random.Range(0, clips.Length);
        AudioSource audioSource = Instantiate(soundFXObject, transform.position, Quaternion.identity);

        audioSource.clip = clips[randomIndex];

        audioSource.volume = volume;

        audioSource.Play();

        float clipLength = clips[randomIndex].length;

        Destroy(audioSource.gameObject, clipLength);

    }
}
