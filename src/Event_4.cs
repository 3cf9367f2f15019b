/*
 * Runs a cliff-crossing event with two stat checks: choice 2 tests stats[5] and choice 3 tests
 * stats[2], and each passes at 5 or more. A pass shows its text and closes the panel after seven
 * seconds. A fail calls PlayerDeathController at once and closes after three. Neither handler
 * checks message, so each time a toggle turns on, its check runs again and replaces the text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Event_4 : MonoBehaviour
{
    [Header("Выбор")]
    [SerializeField] private Toggle choice_2;
    [SerializeField] private Toggle choice_3;

    [Header("Проверка чека")]
    [SerializeField] private LevelUPPLayer levelUPPLayer;

    [Header("Проверка на смерть")]
    [SerializeField] private PlayerDeathController playerDeathController;

    [Header("Шрифт")]
    [SerializeField] private Font font;

    void Start()
    {
        choice_2.onValueChanged.AddListener((a) => CheckMoraleStat(choice_2));
        choice_3.onValueChanged.AddListener((a) => CheckAgilityStat(choice_3));
    }

    void OnGUI()
    {
        GUIStyle textStyle = new GUIStyle();
        textStyle.font = font;
        textStyle.fontSize = 90;
        textStyle.normal.textColor = Color.yellow;
        textStyle.wordWrap = true;

        Vector2 textSize = textStyle.CalcSize(new GUIContent(message));
        float textWidth = Screen.width - 40;
        float textHeight = Mathf.Ceil(textSize.y);

        float x = (Screen.width - textWidth) / 2;
        float y = 500;

        GUI.Label(new Rect(x, y, textWidth, textHeight), message, textStyle);
    }

    string message = "";

    public void CheckMoraleStat(Toggle toggle)
    {
        if (toggle.isOn)
        {
            // With LevelUPPLayer's starting values (stats[5] is 3, stats[2] is 4), both checks
            // fail unless points have been added.
            if (levelUPPLayer.stats[5] >= 5)
            {
                message = "You held your breath and slowly, step by step, walked along the thin board to the other side of the cliff.";
                StartCoroutine(Wait(7));
            }
            else
            {
                message = "You stepped on a thin plank over a precipice, but you couldn't shake off the excitement. And you snapped. The thorns pierced your whole body";
                StartCoroutine(Wait(3));
                // PlayerDeath(true) runs in the same call that sets the fail text, and the panel
                // stays up for three more seconds.
                playerDeathController.PlayerDeath(true);
            }
        }
    }

    public void CheckAgilityStat(Toggle toggle)
    {
        if (toggle.isOn)
        {
            if (levelUPPLayer.stats[2] >= 5)
            {
                message = "You accelerated as fast as you could and jumped through the abyss. You managed to cling to the edge of the abyss and survive.";
                StartCoroutine(Wait(7));
            }
            else
            {
                message = "You accelerated and jumped. Your speed was not enough and you did not reach the other side.";
                StartCoroutine(Wait(3));
                playerDeathController.PlayerDeath(true);
            }
        }
    }

    /// <summary>
    /// wait is in seconds: 7 after a pass and 3 after a fail.
    /// </summary>
    IEnumerator Wait(int wait)
    {
        yield return new WaitForSeconds(wait);
        gameObject.SetActive(false);
    }
}
