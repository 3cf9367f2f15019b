/*
 * Runs a voices event with three choices, and only the first one taken counts because each handler
 * requires message to be empty. The two stat checks change LevelUPPLayer stats and save them. A
 * pass raises the tested stat by one and closes the panel after five seconds; a fail lowers both
 * stats[6] and stats[5] by one and closes after seven. Ignoring costs 20 HP from the static
 * PlayerHealth.playerHP, may trigger the death call, and closes the panel after three seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Event_8 : MonoBehaviour
{
    [Header("Выбор")]
    [SerializeField] private Toggle choice_1;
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
        choice_1.onValueChanged.AddListener((a) => CheckDisciplineStat(choice_1));
        choice_2.onValueChanged.AddListener((a) => CheckMoraleStat(choice_2));
        choice_3.onValueChanged.AddListener((a) => Ignore(choice_3));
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

    public void CheckDisciplineStat(Toggle toggle)
    {
        // Only the first choice counts: once its outcome is shown, toggling again changes nothing.
        if (toggle.isOn && message == "")
        {
            // A pass also adds one to the stat it tested, so 6 becomes 7.
            if (levelUPPLayer.stats[6] >= 6)
            {
                message = "You managed to pull yourself together and silence the voices (+1 Discipline)";
                levelUPPLayer.stats[6]++;
                levelUPPLayer.UpdateUI();
                levelUPPLayer.SaveDataStat();
                StartCoroutine(Wait(5));
            }
            else
            {
                message = "By trying to pull yourself together, you only made the situation worse, the voices got louder and louder until everything fell silent (-1 Discipline, -1 Morale)";
                levelUPPLayer.stats[6]--;
                levelUPPLayer.stats[5]--;
                levelUPPLayer.UpdateUI();
                levelUPPLayer.SaveDataStat();
                StartCoroutine(Wait(7));
            }
        }
    }

    public void CheckMoraleStat(Toggle toggle)
    {
        if (toggle.isOn && message == "")
        {
            // The starting values are stats[6] 6 and stats[5] 3, so the discipline check passes
            // and this one fails unless stats[5] was raised.
            if (levelUPPLayer.stats[5] >= 5)
            {
                message = "You started counting sheep and it ended at 98 sheep (+1 Morale)";
                levelUPPLayer.stats[5]++;
                levelUPPLayer.UpdateUI();
                levelUPPLayer.SaveDataStat();
                StartCoroutine(Wait(5));
            }
            else
            {
                // This fail branch matches CheckDisciplineStat's: both stats drop by one,
                // whichever stat was tested.
                message = "When you tried to relax, you just let loose the demons inside, the voices got louder and louder until everything fell silent (-1 Discipline, -1 Morale)";
                levelUPPLayer.stats[6]--;
                levelUPPLayer.stats[5]--;
                levelUPPLayer.UpdateUI();
                levelUPPLayer.SaveDataStat();
                StartCoroutine(Wait(7));
            }
        }
    }


    public void Ignore(Toggle toggle)
    {
        if (toggle.isOn && message == "")
        {
            // HP 20 reaches exactly 0, which counts as death because the check is <= 0.
            PlayerHealth.playerHP -= 20;
            message = "Ouch!";
            StartCoroutine(Wait(3));

            if (PlayerHealth.playerHP <= 0)
            {
                playerDeathController.PlayerDeath(true);
            }
        }
    }

    /// <summary>
    /// wait is in seconds: 5 after a passed check, 7 after a failed one, and 3 after ignoring.
    /// </summary>
    IEnumerator Wait(int wait)
    {
        yield return new WaitForSeconds(wait);
        gameObject.SetActive(false);
    }
}
