/*
 * Runs a wound event with two choices, and both end by closing the panel seven seconds after the
 * outcome text appears. The first choice checks stats[6], and the second always costs HP. Both
 * write the static PlayerHealth.playerHP, which other events share, and call PlayerDeathController
 * when it reaches zero or below.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Event_3 : MonoBehaviour
{
    [Header("Выбор")]
    [SerializeField] private Toggle choice_1;
    [SerializeField] private Toggle choice_2;


    [Header("Проверка чека")]
    [SerializeField] private LevelUPPLayer levelUPPLayer;

    [Header("Проверка на смерть")]
    [SerializeField] private PlayerDeathController playerDeathController;

    [Header("Шрифт")]
    [SerializeField] private Font font;

    void Start()
    {
        choice_1.onValueChanged.AddListener((a) => CheckDisciplineStat(choice_1));
        choice_2.onValueChanged.AddListener((a) => WashCut(choice_2));
    }

    /// <summary>
    /// Redrawn on every GUI pass from message, so the outcome text appears on the frame a handler
    /// sets it and stays until the panel is disabled.
    /// </summary>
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

    public void CheckDisciplineStat(Toggle toggle)
    {
        // Only the first choice counts: once its outcome is shown, toggling again changes nothing.
        if (toggle.isOn && message == "")
        {
            // stats[6] passes at 5 or more. Failing costs 50 HP, which can kill, as WashCut's 25
            // does. Both branches start the seven-second close.
            if (levelUPPLayer.stats[6] >= 5)
            {
                message = "You heated an iron rod sharper in the flame of a torch and cauterized your wound.";
                StartCoroutine(Wait());
            }
            else
            {
                PlayerHealth.playerHP -= 50;
                message = "You didn't burn the floor of your body with a red-hot rod, but you couldn't stop the infection (-50 hp).";
                StartCoroutine(Wait());

                if (PlayerHealth.playerHP <= 0)
                {
                    playerDeathController.PlayerDeath(true);
                }
            }
        }
    }

    public void WashCut(Toggle toggle)
    {
        // Setting message here also blocks the first choice afterwards, because both handlers
        // share the empty-message guard.
        if (toggle.isOn && message == "")
        {
            PlayerHealth.playerHP -= 25;
            message = "-25 hp from infection";
            StartCoroutine(Wait());

            // HP 40 leaves 15 and the player survives; HP 20 drops to -5 and triggers the death
            // call.
            if (PlayerHealth.playerHP <= 0)
            {
                playerDeathController.PlayerDeath(true);
            }
        }
    }

    /// <summary>
    /// Disabling the object ends the event. message stays set, so the panel would not accept
    /// another choice if it were enabled again.
    /// </summary>
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(7);
        gameObject.SetActive(false);
    }
}
