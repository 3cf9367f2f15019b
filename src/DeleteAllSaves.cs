/*
 * Deletes every PlayerPrefs key when the application quits and writes that state to disk.
 */
using UnityEngine;

public class DeleteAllSaves : MonoBehaviour
{
    public void OnApplicationQuit()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }
}
