/*
 * Runs a room-search event. The first choice rolls a random outcome once, behind the empty-message
 * guard, and each branch shows its text and closes the panel six seconds later. The second choice
 * closes the panel at once. Stat changes go through LevelUPPLayer, which refreshes its UI and
 * saves to PlayerPrefs, while healing writes the static PlayerHealth.playerHP.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Event_6 : MonoBehaviour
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
        // Only the first choice counts: once its outcome is shown, toggling again changes nothing.
        if (choice_1.isOn && message == "")
        {
            // Random.Range with int arguments excludes the upper bound, so roll is 0 to 10. Rolls
            // 0 to 3 (4 of 11) lower stats[5], 4 to 6 (3 of 11) heal, and 7 to 10 (4 of 11) raise
            // stats[0].
            int roll = Random.Range(0, 11);
            if (roll <= 3)
            {
                message = "While searching the room, you decided to check under the hospital beds. As you leaned down, a giant rat suddenly leaped onto your face. You managed to quickly knock it off and scare it away, but now the dungeon weighs even heavier on your mind. (-1 Morale)";
                levelUPPLayer.stats[5]--;
                levelUPPLayer.UpdateUI();
                levelUPPLayer.SaveDataStat();
                StartCoroutine(Wait());
            }
            else if (roll > 3 && roll <= 6)
            {
                // Healing only happens below 100 HP and adds the full 18, so 95 becomes 113. At
                // 100 or more, only the text is shown.
                if(PlayerHealth.playerHP < 100)
                {
                    PlayerHealth.playerHP += 18;
                    message = "You found a few bandages and healing herbs here. You tended to your wounds, and you feel a bit better. (+18 HP)";
                    StartCoroutine(Wait());
                }
                else
                {
                    message = "You found some useful items, but you’re already feeling fine. Time to move on.";
                    StartCoroutine(Wait());
                }   
            }
            else
            {
                message = "In one of the drawers, you found a special stimulant potion meant only for the guard's combat division. After drinking it, you feel noticeably stronger. (+1 Strength)";
                // UpdateUI and SaveDataStat run after each stat change so the shown and saved
                // values match stats.
                levelUPPLayer.stats[0]++;
                levelUPPLayer.UpdateUI();
                levelUPPLayer.SaveDataStat();
                StartCoroutine(Wait());
            }
            
        }
    }

    public void Choice_2(Toggle toggle)
    {
        // This reads the field rather than the parameter; Start passes the same toggle, so the two
        // agree.
        if (choice_2.isOn)
        {
            gameObject.SetActive(false);
        }
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(6);
        gameObject.SetActive(false);
    }
}
