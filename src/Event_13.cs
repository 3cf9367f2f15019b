/*
 * Deactivates its own object and loads the configured scene when the single toggle is switched on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Event_13 : MonoBehaviour
{
    [SerializeField] private Toggle choice_1;
    [SerializeField] private string scene;
    private void Start()
    {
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
            gameObject.SetActive(false);
            // Loads in the default single mode, which replaces the current scene; the load
            // finishes in a later frame, not inside this call.
            SceneManager.LoadScene(scene);
        }
    }
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(2);
    }
}
