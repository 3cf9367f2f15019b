/*
 * Exits the running application when Quit is called. Unity ignores the call in the editor.
 */
using UnityEngine;

public class QuiitGame : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }
}
