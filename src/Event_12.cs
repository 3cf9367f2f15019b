/*
 * Presents two stat checks for the same obstacle. Each toggle, when switched on, compares one
 * stats entry with 7 and sets the text that OnGUI draws. On success the text stays up for 5
 * seconds. On failure the player dies at once and the panel hides after 3 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Event_12 : MonoBehaviour
{
    [Header("Выбор")]
    [SerializeField] private Toggle choice_1;
    [SerializeField] private Toggle choice_2;
    [Header("Проверка чека")]
    [SerializeField] private LevelUPPLayer levelUPPLayer;
    [Header("Проверка на смерть")]
    [SerializeField] private PlayerDeathController playerDeathController;
    /// <summary>
    /// Set by whichever check runs. Before then the label is empty and draws nothing.
    /// </summary>
    private string message = "";
    [Header("Шрифт")]
    [SerializeField] private Font font;
    private void Start()
    {
        choice_1.onValueChanged.AddListener((a) =>
        {
            CheckAgilityStat(choice_1);
        });
        choice_2.onValueChanged.AddListener((a) =>
        {
            CheckDisciplineStat(choice_2);
        });
    }
    private void OnGUI()
    {
        GUIStyle style = new GUIStyle();
        style.font = font;
        style.fontSize = 90;
        style.normal.textColor = Color.yellow;
        style.wordWrap = true;
        // Only the height of this measurement is used; the label spans the screen width less 40
        // pixels.
        Vector2 size = style.CalcSize(new GUIContent(message));
        float width = Screen.width - 40;
        float height = Mathf.Ceil(size.y);
        float x = (Screen.width - width) / 2f;
        float y = 500;
        GUI.Label(new Rect(x, y, width, height), message, style);
    }
    public void CheckAgilityStat(Toggle toggle)
    {
        if (toggle.isOn)
        {
            // Passes at 7 or more, so stats[2] = 6 fails.
            if (levelUPPLayer.stats[2] >= 7)
            {
                message = "You dive into a flooded room. You managed to swim out from the other side and continue on your way.";
                StartCoroutine(Wait(5));
            }
            else
            {
                message = "You dive into a flooded room. After a while, you feel that your foot is stuck among the beams. You're trying to get her out, but there's not enough air.";
                StartCoroutine(Wait(3));
                // PlayerDeath runs in the same frame as the message change, before the panel
                // hides.
                playerDeathController.PlayerDeath(true);
            }
        }
    }
    public void CheckDisciplineStat(Toggle toggle)
    {
        // Runs when choice_2 turns on. Passes with stats[6] at 7 or more, and below that the
        // player dies.
        if (toggle.isOn)
        {
            if (levelUPPLayer.stats[6] >= 7)
            {
                message = "Recall your training and dive as you were taught.";
                StartCoroutine(Wait(5));
            }
            else
            {
                message = "You dive in, feeling the pressure of the water and the air in your lungs dwindling. " +
                    "But you remember how to manage it wisely, and that knowledge is just enough to get you through the flooded passage..";
                StartCoroutine(Wait(3));
                playerDeathController.PlayerDeath(true);
            }
        }
    }
    IEnumerator Wait(int wait)
    {
        yield return new WaitForSeconds(wait);
        // Deactivating the object ends OnGUI and stops any other coroutine still running on it.
        gameObject.SetActive(false);
    }
}
