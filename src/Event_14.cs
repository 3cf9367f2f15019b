/*
 * Runs a two-choice event panel. Turning on the first toggle closes the panel at once. Turning on
 * the second raises stats 0 to 6 by one, saves them, shows the outcome text and closes the panel
 * five seconds later. OnGUI draws whatever message holds on every GUI pass, so the text appears as
 * soon as the handler sets it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class Event_14 : MonoBehaviour
{
    [Header("Выбор")]
    [SerializeField] private Toggle choice_1;
    [SerializeField] private Toggle choice_2;

    [SerializeField] private LevelUPPLayer levelUPPLayer;

    [Header("Шрифт")]
    [SerializeField] private Font font;
    void Start()
    {
        choice_1.onValueChanged.AddListener((a) => Choice_1(choice_1));
        choice_2.onValueChanged.AddListener((a) => Choice_2(choice_2));
    }

    void OnGUI()
    {
        GUIStyle textStyle = new GUIStyle();
        textStyle.font = font;
        textStyle.fontSize = 90;
        textStyle.normal.textColor = Color.yellow;
        textStyle.wordWrap = true;

        // The label spans the screen width less 20 pixels on each side at y 500, and its height is
        // CalcSize's height rounded up. While message is empty, nothing visible is drawn.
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
            gameObject.SetActive(false);
        }
    }

    public void Choice_2(Toggle toggle)
    {
        // Only the first choice counts: once its outcome is shown, toggling again changes nothing.
        if (toggle.isOn && message == "")
        {
            message = "You surrender yourself to divine repentance. You pray sincerely and feel that your prayers have been heard. This is a divine blessing. (+ All Stats)";
            levelUPPLayer.stats[0]++;
            levelUPPLayer.stats[1]++;
            levelUPPLayer.stats[2]++;
            levelUPPLayer.stats[3]++;
            levelUPPLayer.stats[4]++;
            levelUPPLayer.stats[5]++;
            levelUPPLayer.stats[6]++;
            // UpdateUI has to follow the increments so the stat texts match the array, and
            // SaveDataStat writes the new values to PlayerPrefs.
            levelUPPLayer.UpdateUI();
            levelUPPLayer.SaveDataStat();

            StartCoroutine(Wait());
        }
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(5);
        gameObject.SetActive(false);
    }
}
