/*
 * Single-choice panel: turning its toggle on hides the panel and loads the scene whose name is set
 * in scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Event_2 : MonoBehaviour
{
    [SerializeField] private Toggle choice_1;
    [SerializeField] private string scene;

    void Start()
    {
        choice_1.onValueChanged.AddListener((a) => Choice_1(choice_1));
    }

    public void Choice_1(Toggle toggle)
    {
        if (toggle.isOn)
        {
            StartCoroutine(Wait());

            gameObject.SetActive(false);
            SceneManager.LoadScene(scene);
        }
    }

    /// <summary>
    /// Yields for two seconds and does nothing after that.
    /// </summary>
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(2);
    }
}
