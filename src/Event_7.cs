/*
 * Runs a locked-door event with three stat checks. Choice 1 needs stats[0] at 6 or more, choice 2
 * needs stats[2] at 5 or more, and choice 3 needs stats[0] at 8 or more. A pass shows its text and
 * closes the panel after five seconds. A fail shows its text, calls PlayerDeathController at once
 * and closes after three.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Event_7 : MonoBehaviour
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
        // The third toggle feeds CheckStrenghStat, which tests the same stats entry as Choice_1
        // but with a higher bar.
        choice_1.onValueChanged.AddListener((a) => Choice_1(choice_1));
        choice_2.onValueChanged.AddListener((a) => Choice_2(choice_2));
        choice_3.onValueChanged.AddListener((a) => CheckStrenghStat(choice_3));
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

    public void Choice_1(Toggle toggle)
    {
        if (toggle.isOn)
        {
            // With the starting stats[0] of 6 this check passes, while CheckStrenghStat's bar of 8
            // fails until two points go into that stat.
            if (levelUPPLayer.stats[0] >= 6)
            {
                message = "You charge forward and slam into the door with all your might. It shatters, and you're free to move on.";
                StartCoroutine(Wait(5));
            }
            else
            {
                message = "You charge forward and slam into the door with all your might, but only end up injuring your shoulder. You're trapped here forever.";
                StartCoroutine(Wait(3));
                playerDeathController.PlayerDeath(true);
            }
        }
    }

    public void Choice_2(Toggle toggle)
    {
        if (toggle.isOn)
        {
            // The starting stats[2] is 4, so this fails until at least one point is added to it.
            if (levelUPPLayer.stats[2] >= 5)
            {
                message = "You climb onto the beam. With careful movements, you manage to hold on and squeeze through the gap. The path continues.";
                StartCoroutine(Wait(5));
            }
            else
            {
                message = "You climb onto the beam, but midway through, you lose your grip. The fall proves fatal.";
                StartCoroutine(Wait(3));
                playerDeathController.PlayerDeath(true);
            }
        }
    }

    public void CheckStrenghStat(Toggle toggle)
    {
        // None of the three handlers checks message, so each toggle turned on runs its check again
        // and overwrites the text.
        if (toggle.isOn)
        {
            if (levelUPPLayer.stats[0] >= 8)
            {
                message = "You aim and strike near the lock. Something clicks, and the door swings open.";
                StartCoroutine(Wait(5));
            }
            else
            {
                message = "You charge forward and slam into the door with all your might. Nothing happens. It seems you're stuck here forever.";
                StartCoroutine(Wait(3));
                playerDeathController.PlayerDeath(true);
            }
        }
    }

    /// <summary>
    /// timer is in seconds. Each call starts its own coroutine, and the first one to finish
    /// disables the panel.
    /// </summary>
    IEnumerator Wait(int timer)
    {
        yield return new WaitForSeconds(timer);
        gameObject.SetActive(false);
    }
}
