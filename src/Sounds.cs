/*
 * Plays a clip once on the attached AudioSource, fetched on each use, at a random pitch between
 * minPitch and maxPitch.
 */
using UnityEngine;

public class Sounds : MonoBehaviour
{
    public AudioClip[] sounds;
    private AudioSource audioSrc => GetComponent<AudioSource>();

    public void PlaySounds(AudioClip clip, float minPitch = 1, float maxPitch = 1.2f)
    {
        audioSrc.pitch = Random.Range(minPitch, maxPitch);
        audioSrc.PlayOneShot(clip);
    }
}
