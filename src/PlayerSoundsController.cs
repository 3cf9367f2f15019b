/*
 * Walking plays sounds[0] at a pitch from 1 to 1.1; running plays sounds[1] at pitch 1.
 */
using UnityEngine;

public class PlayerSoundsController : Sounds
{
    public void WalkSound()
    {
        PlaySounds(sounds[0], 1, 1.1f);
    }

    public void RunSound()
    {
        PlaySounds(sounds[1], 1, 1);
    }
}
