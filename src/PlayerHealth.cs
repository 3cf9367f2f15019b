/*
 * Tracks player HP in a static field restored from PlayerPrefs at start. Three damage entry points
 * each subtract, clamp to 0–100, redraw the bar, check for death and then save. At zero HP, death
 * disables the movement controller and fires the death animation trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerHealth : MonoBehaviour, SpikeDamage, EventDamage, WeaponDamage
{
    [SerializeField] private Image playerHPImage;
    [SerializeField] private PlayerDeathController deathController;
    [SerializeField] private PlayerMoveController player;

    public bool isDamage;
    /// <summary>
    /// Being static, the value is shared by all instances and kept across scene loads, but Start
    /// overwrites it from PlayerPrefs.
    /// </summary>
    public static float playerHP = 100f;

    void Start()
    {
        LoadPlayerHP();
        PlayerUpdateHP();
        playerHPImage.fillAmount = playerHP / 100f;
    }

    private void PlayerUpdateHP()
    {
        // The fill runs from 0 to 1: 75 HP gives 0.75.
        playerHPImage.fillAmount = playerHP / 100f;
        CheckPlayerDeath();
    }
    private void CheckPlayerDeath()
    {
        if (playerHP <= 0)
        {
            deathController.PlayerDeath(true);
            player.enabled = false;
            player.anim.SetTrigger("isDeath");
        }
    }

    private void SavePlayerHP()
    {
        // Only positive HP is stored, so a death leaves the last positive value saved. For
        // example, 20 HP taking 30 damage clamps to 0, and 20 stays in PlayerPrefs.
        if (playerHP > 0)
        {
            PlayerPrefs.SetFloat("HP", playerHP);
            PlayerPrefs.Save();
        }
    }

    private void LoadPlayerHP()
    {
        playerHP = PlayerPrefs.GetFloat("HP", 100);
    }

    public void SpikeDamage(float damage)
    {
        playerHP -= damage;
        playerHP = Mathf.Clamp(playerHP, 0, 100);
        isDamage = true;
        PlayerUpdateHP();
        SavePlayerHP();
    }

    public void EventDamage(float eventDamage)
    {
        playerHP -= eventDamage;
        playerHP = Mathf.Clamp(playerHP, 0, 100);
        PlayerUpdateHP();
        SavePlayerHP();
    }

    public void WeaponDamage(float damage)
    {
        playerHP -= damage;
        playerHP = Mathf.Clamp(playerHP, 0, 100);
        isDamage = true;
        PlayerUpdateHP();
        SavePlayerHP();
    }
}
