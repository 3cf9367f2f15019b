/*
 * Runs a three-option encounter that changes the static PlayerHealth.playerHP. Each of the first
 * two toggles flips a coin between a heal (+15 or +20, refused at 100 HP or more) and damage (-35
 * or -24). The third toggle just hides the panel. OnGUI draws the outcome text, and each Wait
 * coroutine deactivates the object after its delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Events_5 : MonoBehaviour
{
    [Header("Выбор")]
    [SerializeField] private Toggle choice_1;
    [SerializeField] private Toggle choice_2;
    [SerializeField] private Toggle choice_3;
    [Header("Проверка на смерть")]
    [SerializeField] private PlayerDeathController playerDeathController;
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
        choice_3.onValueChanged.AddListener((a) =>
        {
            Choice_3(choice_3);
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
        if (choice_1.isOn && message == "")
        {
            // Integer Range(0, 2) returns 0 or 1, an even split between the heal and the harm.
            if (Random.Range(0, 2) == 0)
            {
                // Checked before adding, so 90 HP becomes 105, while 100 HP gets the full text.
                if (PlayerHealth.playerHP < 100)
                {
                    PlayerHealth.playerHP += 15;
                    message = "He shares some supplies with you, restoring a bit of your health. (+15 HP)";
                    StartCoroutine(Wait(5));
                }
                else
                {
                    message = "You're already full";
                    StartCoroutine(Wait(3));
                }
            }
            else
            {
                // For example, 30 HP drops to -5, which is at or below 0 and so triggers death
                // below.
                PlayerHealth.playerHP -= 35;
                if (PlayerHealth.playerHP <= 0)
                {
                    // On death two Wait coroutines run, for 3 and 7 seconds. The first one to
                    // finish deactivates the object, which stops the other.
                    StartCoroutine(Wait(3));
                    playerDeathController.PlayerDeath(true);
                }
                // Set even after death, so the damage text is still shown until the panel hides.
                message = "He promises to take you to the hiding place, but as soon as you turn away, a brick flies into your temple. You fall unconscious, and the prisoner escapes (-35 HP).";
                StartCoroutine(Wait(7));
            }
        }
    }
    public void Choice_2(Toggle toggle)
    {
        // Reads the field rather than the toggle argument; both refer to choice_2 here.
        if (choice_2.isOn && message == "")
        {
            if (Random.Range(0, 2) == 0)
            {
                if (PlayerHealth.playerHP < 100)
                {
                    PlayerHealth.playerHP += 20;
                    message = "You thought it was easy prey and that it was worth gaining a little strength. You quickly deprived the prisoner of suffering and began to devour his flesh. You've had enough and gained strength (+20 HP)";
                    StartCoroutine(Wait(7));
                }
                else
                {
                    message = "You're already full";
                    StartCoroutine(Wait(3));
                }
            }
            else
            {
                // For example, 20 HP becomes -4, which triggers death below.
                PlayerHealth.playerHP -= 24;
                if (PlayerHealth.playerHP <= 0)
                {
                    StartCoroutine(Wait(3));
                    playerDeathController.PlayerDeath(true);
                }
                message = "As you took the first bite and swallowed, you noticed worms writhing and rot oozing from the spot you had bitten. The meat is likely poisoned.";
                StartCoroutine(Wait(6));
            }
        }
    }
    public void Choice_3(Toggle toggle)
    {
        // Runs on any value change of choice_3, on or off, unlike the other two handlers, which
        // need the toggle on.
        gameObject.SetActive(false);
    }
    IEnumerator Wait(int timer)
    {
        yield return new WaitForSeconds(timer);
        // Deactivating the object ends OnGUI and stops any other Wait still running.
        gameObject.SetActive(false);
    }
}
