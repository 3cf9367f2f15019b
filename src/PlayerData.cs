/*
 * Keeps each skill's experience and level in one persistent component and writes changed skills to
 * PlayerPrefs. Awake builds one SkillProperties per SkillCategory value and fills each from stored
 * keys. AddExperience and RemoveExperience change experience, move the level up or down against
 * the LevelExperience thresholds, then save that skill. The getters read the in-memory list, so
 * Awake must have run before they are called.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SkillProperties
{
    public SkillCategory Category;
    public int Experience;
    /// <summary>
    /// Starts at 1 so a new skill counts as level 1, though LoadSkill overwrites it with the stored
    /// value or a default of 1.
    /// </summary>
    public int Level = 1;

    public SkillProperties(SkillCategory category)
    {
        Category = category;
    }
}

public class PlayerData : MonoBehaviour
{
    /// <summary>
    /// Set by the first PlayerData to wake; later ones destroy their game object, and the kept one
    /// survives scene loads.
    /// </summary>
    public static PlayerData Instance;

    public List<SkillProperties> Skills;

    /// <summary>
    /// Entry N is the total experience needed to go from level N to N+1, so the array length, 20,
    /// is also the highest reachable level; entry 0 is not read by either level loop.
    /// </summary>
    public int[] LevelExperience = new int[]{ 0, 1050, 2450, 4550, 7700, 12425, 19513, 30145, 46094, 70018, 105904, 159732, 240474, 361587, 543257, 815762, 1224520, 1837656, 2757360, 4136916 };

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        Debug.Log("Initializing player skills.");
        Skills = new List<SkillProperties>();
        // One entry per enum value, in the order Enum.GetValues returns them, so GetAllLevels
        // follows that order too.
        foreach (SkillCategory category in System.Enum.GetValues(typeof(SkillCategory)))
        {
            SkillProperties skill = new SkillProperties(category);
            LoadSkill(skill);
            Skills.Add(skill);
            Debug.Log($"Skill '{category}' initialized with level {skill.Level} and {skill.Experience} XP.");
        }
    }

    public void AddExperience(SkillCategory skill, int amount)
    {
        Debug.Log($"Adding {amount} XP to skill '{skill}'.");
        SkillProperties skillProp = null;
        foreach (SkillProperties sp in Skills)
        {
            if (sp.Category == skill)
            {
                skillProp = sp;
                break;
            }
        }

        // An unknown category changes and saves nothing.
        if (skillProp != null)
        {
            skillProp.Experience += amount;
            Debug.Log($"Skill '{skill}' new experience: {skillProp.Experience} XP.");
            // Loops so one large gain can cross several thresholds; e.g. level 1 with 1000 XP plus
            // 1500 gives 2500, which passes 1050 and 2450 but not 4550, ending at level 3. The
            // Length check stops the climb at level 20.
            while (skillProp.Level < LevelExperience.Length && skillProp.Experience >= LevelExperience[skillProp.Level])
            {
                int oldLevel = skillProp.Level;
                skillProp.Level++;
                OnLevelUp(skillProp, oldLevel, skillProp.Level);
            }
            SaveSkill(skillProp);
        }
    }

    private void OnLevelUp(SkillProperties skillProp, int oldLevel, int newLevel)
    {
        Debug.Log($"<color=red>Skill '{skillProp.Category}' leveled up from level {oldLevel} to level {newLevel}! </color>");
    }

    public void ResetAllSkills()
    {
        Debug.Log("Resetting all skills to level 1 and experience 0.");
        foreach (SkillProperties skill in Skills)
        {
            skill.Experience = 0;
            skill.Level = 1;
            SaveSkill(skill);
            Debug.Log($"Skill '{skill.Category}' has been reset.");
        }
        Debug.Log("All skills have been reset.");
    }

    public void RemoveExperience(SkillCategory skill, int amount)
    {
        Debug.Log($"Removing {amount} XP from skill '{skill}'.");
        SkillProperties skillProp = Skills.Find(sp => sp.Category == skill);
        
        if (skillProp != null)
        {
            skillProp.Experience -= amount;
            // Removing more than is held leaves the skill at zero experience.
            if (skillProp.Experience < 0)
            {
                skillProp.Experience = 0;
            }

            // Drops levels until experience reaches the threshold for the current level; e.g.
            // level 3 with 2500 XP minus 100 leaves 2400, below 2450, so level 2, and 2400 is not
            // below 1050, so it stops.
            while (skillProp.Level > 1 && skillProp.Experience < LevelExperience[skillProp.Level - 1])
            {
                int oldLevel = skillProp.Level;
                skillProp.Level--;
                OnLevelDown(skillProp, oldLevel, skillProp.Level);
            }
            
            SaveSkill(skillProp);
            Debug.Log($"Skill '{skill}' updated with new experience: {skillProp.Experience} XP.");
        }
        else
        {
            Debug.Log($"Skill '{skill}' not found, no XP removed.");
        }
    }

    private void OnLevelDown(SkillProperties skillProp, int oldLevel, int newLevel)
    {
        Debug.Log($"<color=blue>Skill '{skillProp.Category}' leveled down from level {oldLevel} to level {newLevel}! </color>");
    }
    private void SaveSkill(SkillProperties skill)
    {
        Debug.Log($"Saving skill '{skill.Category}' data to PlayerPrefs.");
        // These key names must match those built in LoadSkill, or saved values will not be found.
        string xpKey = $"{skill.Category}_XP";
        string levelKey = $"{skill.Category}_Level";

        PlayerPrefs.SetInt(xpKey, skill.Experience);
        PlayerPrefs.SetInt(levelKey, skill.Level);
        // Writes to disk on every save, so ResetAllSkills writes once per skill.
        PlayerPrefs.Save();
        Debug.Log($"Skill '{skill.Category}' saved in PlayerPrefs with keys:");
        Debug.Log($" - {xpKey}: {skill.Experience} XP");
        Debug.Log($" - {levelKey}: Level {skill.Level}");
    }

    private void LoadSkill(SkillProperties skill)
    {
        Debug.Log($"Loading skill '{skill.Category}' data from PlayerPrefs.");
        string xpKey = $"{skill.Category}_XP";
        string levelKey = $"{skill.Category}_Level";

        skill.Experience = PlayerPrefs.GetInt(xpKey, 0);
        // Missing keys fall back to 0 XP and level 1; the stored level is taken as is, not
        // recomputed from experience.
        skill.Level = PlayerPrefs.GetInt(levelKey, 1);
        Debug.Log($"Skill '{skill.Category}' loaded with {skill.Experience} XP and level {skill.Level}.");
    }

    /// <summary>
    /// Reloads into the entries already in Skills; it adds none for categories missing from the
    /// list.
    /// </summary>
    public void LoadAllSkills()
    {
        Debug.Log("Loading all skills data from PlayerPrefs.");
        foreach (SkillProperties skill in Skills)
        {
            LoadSkill(skill);
        }
        Debug.Log("All skills data loaded.");
    }

    public int GetCurrentExperience(SkillCategory skill)
    {
        Debug.Log($"Retrieving current experience for skill '{skill}'.");
        foreach (SkillProperties skillProp in Skills)
        {
            if (skillProp.Category == skill)
            {
                Debug.Log($"Skill '{skill}' has {skillProp.Experience} XP.");
                return skillProp.Experience;
            }
        }
        Debug.Log($"Skill '{skill}' not found, returning 0 XP.");
        return 0;
    }

    public int GetCurrentLevel(SkillCategory skill)
    {
        Debug.Log($"Retrieving current level for skill '{skill}'.");
        foreach (SkillProperties skillProp in Skills)
        {
            if (skillProp.Category == skill)
            {
                Debug.Log($"Skill '{skill}' is at level {skillProp.Level}.");
                return skillProp.Level;
            }
        }
        Debug.Log($"Skill '{skill}' not found, returning level 1.");
        // A missing skill reports level 1, the same as a fresh skill.
        return 1;
    }

    public int[] GetAllLevels()
    {
        Debug.Log("Retrieving all skill levels.");
        // The result is ordered like Skills, not indexed by category value.
        int[] levels = new int[Skills.Count];
        int index = 0;
        foreach (SkillProperties skillProp in Skills)
        {
            levels[index] = skillProp.Level;
            Debug.Log($"Skill '{skillProp.Category}' is at level {levels[index]}.");
            index++;
        }
        return levels;
    }
}
