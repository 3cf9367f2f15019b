/*
 * On start, applies the float saved under volumeParametr to the mixer parameter of that name, or 0
 * if nothing was saved.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Volume_Save : MonoBehaviour
{
    public string volumeParametr;
    public AudioMixer mixer;

    void Start()
    {
        float v = PlayerPrefs.GetFloat(volumeParametr);
        mixer.SetFloat(volumeParametr, v);
    }
}
