using UnityEngine;

public class Sounds : MonoBehaviour
{
    public AudioClip[] sounds;
    /// <summary>
    /// Looked up on every access, so an AudioSource must sit on the same object.
    /// </summary>
    private AudioSource audioSrc => GetComponent<AudioSource>();

    public void PlaySounds(AudioClip clip, float p1 = 1, float p2 = 1.2f)
    {
        audioSrc.pitch = Random.Range(p1, p2);
        audioSrc.PlayOneShot(clip);
    }
}
