/*
 * Shows a random damage overlay while the player is alive and marked as damaged, keeps it up for
 * coolDown seconds, then clears the player's damage flag and hides the overlay. A single
 * coroutine, started once, checks this every frame, and isDamageInput stops a second overlay from
 * starting during the hold.
 */
using System.Collections;
using UnityEngine;

public class DamageUIController : MonoBehaviour
{
    [Header("Задержка")]
    [SerializeField] private float coolDown = 1.2f;
    [Header("Здоровье игрока")]
    [SerializeField] private PlayerHealth playerHealth;
    [Header("Объект анимации")]
    [SerializeField] private GameObject[] damagePanel;
    private bool isDamageInput = false;
    private void Start()
    {
        StartCoroutine(ShowDamagePanels());
    }
    private IEnumerator ShowDamagePanels()
    {
        while (true)
        {
            if (PlayerHealth.playerHP > 0)
            {
                if (playerHealth.isDamage && !isDamageInput && damagePanel != null)
                {
                    isDamageInput = true;
                    // Integer Range excludes the maximum, so 3 panels give index 0, 1 or 2.
                    int randIndex = Random.Range(0, damagePanel.Length);
                    damagePanel[randIndex].SetActive(true);
                    yield return new WaitForSeconds(coolDown);
                    // isDamage is cleared only after the wait, so hits that land during the hold
                    // do not queue another overlay.
                    playerHealth.isDamage = false;
                    isDamageInput = false;
                    damagePanel[randIndex].SetActive(false);
                }
                yield return null;
            }
            yield return null;
        }
    }
}
