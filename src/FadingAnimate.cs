/*
 * Starts loading the main map scene and, if a LevelUPPLayer exists, calls its CompleteLevel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Animator))]
public class FadingAnimate : MonoBehaviour
{
    public void Transition()
    {
        SceneManager.LoadScene("MainMapScene");
        var levelUp = FindFirstObjectByType<LevelUPPLayer>();
        if (levelUp != null)
        {
            levelUp.CompleteLevel();
        }
    }
}
