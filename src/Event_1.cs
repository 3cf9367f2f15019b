/*
 * Loads the configured scene when the single toggle is switched on. Switching it off does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Event_1 : MonoBehaviour
{
    [SerializeField] private Toggle choice_1;
    [SerializeField] private string scene;
    private void Start()
    {
        // The lambda ignores the new value passed in and rereads toggle.isOn instead.
        choice_1.onValueChanged.AddListener((a) =>
        {
            Choice_1(choice_1);
        });
    }
    public void Choice_1(Toggle toggle)
    {
        if (toggle.isOn)
        {
            StartCoroutine(Wait());
            SceneManager.LoadScene(scene);
        }
    }
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(2);
    }
}
