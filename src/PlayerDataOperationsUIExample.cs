using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerDataOperationsUIExample : MonoBehaviour
{
    [Header("XP UI Elements")]
    public TMP_Text strengthXPLabelText;
    public TMP_Text speedXPLabelText;
    public TMP_Text agilityXPLabelText;
    public TMP_Text defenseXPLabelText;
    public TMP_Text attackXPLabelText;
    public TMP_Text moraleXPLabelText;
    public TMP_Text disciplineXPLabelText;

    [Header("Level UI Elements")]
    public TMP_Text strengthLevelLabelText;
    public TMP_Text speedLevelLabelText;
    public TMP_Text agilityLevelLabelText;
    public TMP_Text defenseLevelLabelText;
    public TMP_Text attackLevelLabelText;
    public TMP_Text moraleLevelLabelText;
    public TMP_Text disciplineLevelLabelText;

    [Header("Interactive UI Elements")]
    public TMP_Dropdown skillDropdown;
    public TMP_InputField xpInputField;
    public Button AddXPButton;
    public Button RemoveXPButton;
    public Button ResetSkillsButton;

    void Start()
    {
        // Without PlayerData no listeners are attached and no labels are filled, so the buttons do
        // nothing.
        if (PlayerData.Instance == null)
        {
            Debug.LogError("PlayerData instance is not available.");
            return;
        }

        // Assign button listeners
        AddXPButton.onClick.AddListener(AddXPButtonClicked);
        RemoveXPButton.onClick.AddListener(RemoveXPButtonClicked);
        ResetSkillsButton.onClick.AddListener(ResetSkillsButtonClicked);
        
        
        // Update all skill texts
        UpdateSkillTextsWithCurrentValues();

    }

    /// <summary>
    /// Every one of the fourteen label fields must be assigned, or the first unassigned one throws
    /// NullReferenceException. PlayerData raises no change events, so this is called after every
    /// operation.
    /// </summary>
    public void UpdateSkillTextsWithCurrentValues()
    {
        // Update XP labels
        strengthXPLabelText.text = "XP: " + PlayerData.Instance.GetCurrentExperience(SkillCategory.Strength);
        speedXPLabelText.text = "XP: " + PlayerData.Instance.GetCurrentExperience(SkillCategory.Speed);
        agilityXPLabelText.text = "XP: " + PlayerData.Instance.GetCurrentExperience(SkillCategory.Agility);
        defenseXPLabelText.text = "XP: " + PlayerData.Instance.GetCurrentExperience(SkillCategory.Defense);
        attackXPLabelText.text = "XP: " + PlayerData.Instance.GetCurrentExperience(SkillCategory.Attack);
        moraleXPLabelText.text = "XP: " + PlayerData.Instance.GetCurrentExperience(SkillCategory.Morale);
        disciplineXPLabelText.text = "XP: " + PlayerData.Instance.GetCurrentExperience(SkillCategory.Discipline);

        // Update Level labels
        strengthLevelLabelText.text = "Level: " + PlayerData.Instance.GetCurrentLevel(SkillCategory.Strength);
        speedLevelLabelText.text = "Level: " + PlayerData.Instance.GetCurrentLevel(SkillCategory.Speed);
        agilityLevelLabelText.text = "Level: " + PlayerData.Instance.GetCurrentLevel(SkillCategory.Agility);
        defenseLevelLabelText.text = "Level: " + PlayerData.Instance.GetCurrentLevel(SkillCategory.Defense);
        attackLevelLabelText.text = "Level: " + PlayerData.Instance.GetCurrentLevel(SkillCategory.Attack);
        moraleLevelLabelText.text = "Level: " + PlayerData.Instance.GetCurrentLevel(SkillCategory.Morale);
        disciplineLevelLabelText.text = "Level: " + PlayerData.Instance.GetCurrentLevel(SkillCategory.Discipline);
    }

    //functions for buttons

    public void AddXPButtonClicked()
    {
        // Get the selected skill from the dropdown
        SkillCategory selectedSkill = (SkillCategory)skillDropdown.value;

        // Get the XP amount from the input field
        int xpAmount = int.Parse(xpInputField.text);

        // Add XP to the selected skill
        PlayerData.Instance.AddExperience(selectedSkill, xpAmount);

        // Update the UI to reflect the new XP and level
        UpdateSkillTextsWithCurrentValues();
    }
    
    /// <summary>
    /// As in the add handler, the dropdown index is cast straight to SkillCategory, so the options
    /// must list skills in enum order. int.Parse throws on empty or non-numeric text, and then
    /// neither the XP change nor the label refresh runs. A negative amount passed to AddExperience
    /// lowers XP without lowering the level.
    /// </summary>
    public void RemoveXPButtonClicked()
    {
        // Get the selected skill from the dropdown
        SkillCategory selectedSkill = (SkillCategory)skillDropdown.value;

        // Get the XP amount from the input field
        int xpAmount = int.Parse(xpInputField.text);

        // Remove XP from the selected skill
        PlayerData.Instance.RemoveExperience(selectedSkill, xpAmount);

        // Update the UI to reflect the new XP and level
        UpdateSkillTextsWithCurrentValues();
    }

    public void ResetSkillsButtonClicked()
    {
        // Resets and saves every skill before the labels are refreshed, so they show level 1 and 0
        // XP.
        PlayerData.Instance.ResetAllSkills();
        UpdateSkillTextsWithCurrentValues();
        Debug.Log("All skills have been reset.");
    }

    public void RoutineExample(SkillCategory skill, int xp)
    {
        // Checked here as well, because this method may be called before or without Start.
        if (PlayerData.Instance == null)
        {
            Debug.LogError("PlayerData instance is not available.");
            return;
        }

        // Add experience to a skill
        PlayerData.Instance.AddExperience(skill, xp);
        Debug.Log($"Added {xp} XP to skill '{skill}'.");

        // Get and display current experience for a skill
        int currentXP = PlayerData.Instance.GetCurrentExperience(skill);
        Debug.Log($"Current experience for skill '{skill}': {currentXP} XP");

        // Get and display current level for a skill
        int currentLevel = PlayerData.Instance.GetCurrentLevel(skill);
        Debug.Log($"Current level for skill '{skill}': Level {currentLevel}");
    }
}
