/*
 * Runs a two-door event with no stat checks. The first choice always calls
 * PlayerDeathController.PlayerDeath: it sets the death text, starts a three-second close and makes
 * the call at once. The second choice closes the panel immediately.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Event_9 : MonoBehaviour
{
    [Header("Выбор")]
    [SerializeField] private Toggle choice_1;
    [SerializeField] private Toggle choice_2;


    [Header("Проверка на смерть")]
    [SerializeField] private PlayerDeathController playerDeathController;

    [Header("Шрифт")]
    [SerializeField] private Font font;

    void Start()
    {
        choice_1.onValueChanged.AddListener((a) => Choice_1(choice_1));
        choice_2.onValueChanged.AddListener((a) => Choice_2(choice_2));
    }

    /// <summary>
    /// Draws message on every GUI pass at y 500, across the screen width minus 40 pixels. It stays
    /// empty until the first choice is taken.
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

    public void Choice_1(Toggle toggle)
    {
        // There is no empty-message guard, so turning this toggle on again repeats the death call.
        if (toggle.isOn)
        {
            message = "You go inside, the door closes and you are pierced by a lot of thorns. You feel your body getting lighter and the blood draining out of it";
            StartCoroutine(Wait(3));
            playerDeathController.PlayerDeath(true);
        }
    }

    public void Choice_2(Toggle toggle)
    {
        if (toggle.isOn)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only the first choice uses this; the second disables the object directly.
    /// </summary>
    IEnumerator Wait(int wait)
    {
        yield return new WaitForSeconds(wait);
        gameObject.SetActive(false);
    }
}
