/*
 * Offers a random search or a skip. The first toggle rolls 0 to 10 and either kills the player,
 * adds 2 to stats[3] or adds 1 to stats[1], then refreshes and saves the stats. The second toggle
 * hides the panel at once. OnGUI draws the outcome text until Wait deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Event_11 : MonoBehaviour
{
    [Header("Выбор")]
    [SerializeField] private Toggle choice_1;
    [SerializeField] private Toggle choice_2;
    [Header("Проверка на смерть")]
    [SerializeField] private PlayerDeathController playerDeathController;
    [SerializeField] private LevelUPPLayer levelUPPLayer;
    private string message = "";
    [Header("Шрифт")]
    [SerializeField] private Font font;
    private void Start()
    {
        choice_1.onValueChanged.AddListener((a) =>
        {
            Choice_1(choice_1);
        });
        choice_2.onValueChanged.AddListener((a) =>
        {
            Choice_2(choice_2);
        });
    }
    private void OnGUI()
    {
        GUIStyle style = new GUIStyle();
        style.font = font;
        style.fontSize = 90;
        style.normal.textColor = Color.yellow;
        style.wordWrap = true;
        Vector2 size = style.CalcSize(new GUIContent(message));
        float width = Screen.width - 40;
        float height = Mathf.Ceil(size.y);
        float x = (Screen.width - width) / 2f;
        float y = 500;
        GUI.Label(new Rect(x, y, width, height), message, style);
    }
    public void Choice_1(Toggle toggle)
    {
        // Only the first choice counts: once its outcome is shown, toggling again changes nothing.
        if (toggle.isOn && message == "")
        {
            // Integer Range excludes 11, so roll is 0 to 10: 0–3 (4 of 11) is death, 4–6 (3 of 11)
            // is the defense bonus, and 7–10 (4 of 11) is the speed bonus.
            int roll = Random.Range(0, 11);
            if (roll <= 3)
            {
                message = "You put your hand in the crack to find something useful. Your hand gets caught in a trap and you bleed. you try to open it, but to no avail.";
                StartCoroutine(Wait(4));
                // Death runs at once; Wait only delays hiding the text.
                playerDeathController.PlayerDeath(true);
            }
            else if (roll > 3 && roll <= 6)
            {
                message = "You found sturdy bracers that are clearly capable of withstanding more than a few hits. (+2 Defense)";
                // The stat changes first and is then shown and saved, so the saved values include
                // the bonus.
                levelUPPLayer.stats[3] += 2;
                levelUPPLayer.UpdateUI();
                levelUPPLayer.SaveDataStat();
                StartCoroutine(Wait(7));
            }
            else
            {
                message = "You came across a decent pair of shoes. They seem quite comfortable, and you’ll clearly be able to move faster in them. (+1 Speed)";
                levelUPPLayer.stats[1]++;
                levelUPPLayer.UpdateUI();
                levelUPPLayer.SaveDataStat();
                StartCoroutine(Wait(7));
            }
        }
    }
    public void Choice_2(Toggle toggle)
    {
        if (toggle.isOn)
        {
            // Hides the panel at once, with no message or stat change.
            gameObject.SetActive(false);
        }
    }
    IEnumerator Wait(int wait)
    {
        yield return new WaitForSeconds(wait);
        // Deactivating the object ends OnGUI drawing and stops its coroutines.
        gameObject.SetActive(false);
    }
}
