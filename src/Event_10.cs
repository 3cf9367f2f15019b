/*
 * Runs a three-option stat check. Each toggle, when switched on, compares one entry of
 * LevelUPPLayer.stats with a threshold, sets the outcome text that OnGUI draws every frame, and
 * hides this object after a delay. On a failed check PlayerDeath(true) runs at once, while the
 * text is still on screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Event_10 : MonoBehaviour
{
    [Header("Выбор")]
    [SerializeField] private Toggle choice_1;
    [SerializeField] private Toggle choice_2;
    [SerializeField] private Toggle choice_3;
    [Header("Проверка чека")]
    [SerializeField] private LevelUPPLayer levelUPPLayer;
    [Header("Проверка на смерть")]
    [SerializeField] private PlayerDeathController playerDeathController;
    /// <summary>
    /// Empty until a choice is made.
    /// </summary>
    private string message = "";
    [Header("Шрифт")]
    [SerializeField] private Font font;
    private void Start()
    {
        choice_1.onValueChanged.AddListener((a) =>
        {
            CheckSpeedStat(choice_1);
        });
        choice_2.onValueChanged.AddListener((a) =>
        {
            CheckStrenghStat(choice_2);
        });
        choice_3.onValueChanged.AddListener((a) =>
        {
            CheckDefenseStat(choice_3);
        });
    }
    private void OnGUI()
    {
        GUIStyle style = new GUIStyle();
        style.font = font;
        style.fontSize = 90;
        style.normal.textColor = Color.yellow;
        style.wordWrap = true;
        // Only the measured height is used. The width is the screen width minus 20 pixels on each
        // side, so a 1920-pixel screen gives a label 1880 wide at x = 20.
        Vector2 size = style.CalcSize(new GUIContent(message));
        float width = Screen.width - 40;
        float height = Mathf.Ceil(size.y);
        float x = (Screen.width - width) / 2f;
        // The label always starts 500 pixels from the top, whatever the resolution.
        float y = 500;
        GUI.Label(new Rect(x, y, width, height), message, style);
    }
    public void CheckSpeedStat(Toggle toggle)
    {
        if (toggle.isOn)
        {
            // Passes at 6 or more, so stats[1] = 5 fails and kills the player.
            if (levelUPPLayer.stats[1] >= 6)
            {
                message = "You're running as fast as you can. In the last seconds, you manage to run to a more fortified room and escape.";
                StartCoroutine(Wait(7));
            }
            else
            {
                message = "You try to escape to the blockage and already see the way out of this flimsy corridor, but you don't have time to do it";
                StartCoroutine(Wait(3));
                // Death runs in this frame; the 3-second coroutine only delays hiding the panel.
                playerDeathController.PlayerDeath(true);
            }
        }
    }
    public void CheckStrenghStat(Toggle toggle)
    {
        if (toggle.isOn)
        {
            // stats[0] must be at least 9, so 8 fails.
            if (levelUPPLayer.stats[0] >= 9)
            {
                message = "You wrap your arms around the beam and try to keep it intact. You manage to hold back the beam and survive the shaking.";
                StartCoroutine(Wait(7));
            }
            else
            {
                message = "You wrap your arms around the beam and try to keep it intact. Despite all your efforts, the beam cracks, the ceiling falls behind it and you remain buried here forever.";
                StartCoroutine(Wait(3));
                playerDeathController.PlayerDeath(true);
            }
        }
    }
    public void CheckDefenseStat(Toggle toggle)
    {
        if (toggle.isOn)
        {
            // Passes when stats[3] is 5 or more. The longer success text stays up for 12 seconds.
            if (levelUPPLayer.stats[3] >= 5)
            {
                message = "The wooden plank, though it seemed fragile, turned out to be surprisingly sturdy. Gritting your teeth and summoning all your strength, you push forward step by step, enduring the blows of falling rocks and soil. Eventually, you reach a safe place, leaving the danger behind..";
                StartCoroutine(Wait(12));
            }
            else
            {
                message = "The wooden plank held up at first, but the relentless flow of earth proved too much. It crushes your makeshift shield and buries you beneath a mountain of debris. Darkness engulfs you forever..";
                StartCoroutine(Wait(4));
                playerDeathController.PlayerDeath(true);
            }
        }
    }
    IEnumerator Wait(int wait)
    {
        yield return new WaitForSeconds(wait);
        // Deactivating the object stops OnGUI, which removes the text, and also stops this
        // object's coroutines.
        gameObject.SetActive(false);
    }
}
