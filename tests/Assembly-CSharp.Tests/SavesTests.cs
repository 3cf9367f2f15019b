/*
 * Exercises the game's save-backed components on top of the EngineTest harness: skill experience
 * in PlayerData, the skills UI panel, the level-up screen, the fade transition, scene-persistent
 * LockLoad objects, quitting, and saved mixer volume. Each test builds GameObjects with Make/Add,
 * activates them, and advances with Engine.Step so their lifecycle code runs. Engine.Reset between
 * phases restarts the scene while PlayerPrefs stays, so the tests can check what a fresh object
 * reads back from the save.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SavesTests : EngineTest
{
    /// <summary>
    /// Activating the object lets PlayerData run its startup code, which loads every skill from
    /// PlayerPrefs.
    /// </summary>
    private static PlayerData NewPlayerData()
    {
        var data = Add<PlayerData>(Make("PlayerData"));
        data.gameObject.SetActive(true);
        return data;
    }

    [Fact]
    public void PlayerDataLevelsUpAndDownByThresholds()
    {
        var data = NewPlayerData();
        // Skills must list every SkillCategory value in declaration order.
        Assert.Equal(Enum.GetValues<SkillCategory>(), data.Skills.Select(s => s.Category));

        data.AddExperience(SkillCategory.Speed, 5000);
        // 5000 XP from zero lands on level 4; removing 3000 leaves 2000, which drops back to level
        // 2.
        Assert.Equal(4, data.GetCurrentLevel(SkillCategory.Speed));
        data.RemoveExperience(SkillCategory.Speed, 3000);
        Assert.Equal((2000, 2), (data.GetCurrentExperience(SkillCategory.Speed), data.GetCurrentLevel(SkillCategory.Speed)));
        // Removing more than is held clamps experience at 0 and level at 1 rather than going
        // negative.
        data.RemoveExperience(SkillCategory.Speed, 9000);
        Assert.Equal((0, 1), (data.GetCurrentExperience(SkillCategory.Speed), data.GetCurrentLevel(SkillCategory.Speed)));

        data.AddExperience(SkillCategory.Strength, 10_000_000);
        // Ten million XP stops at level 20, the top level.
        Assert.Equal(20, data.GetCurrentLevel(SkillCategory.Strength));

        var levels = data.GetAllLevels();
        // An undefined category is ignored by both calls: levels stay the same and no "99_XP" key
        // is written.
        data.AddExperience((SkillCategory)99, 5000);
        data.RemoveExperience((SkillCategory)99, 5000);
        Assert.Equal(levels, data.GetAllLevels());
        Assert.False(PlayerPrefs.HasKey("99_XP"));
    }

    [Fact]
    public void PlayerDataSavesResetsAndStaysSingle()
    {
        var data = NewPlayerData();
        data.AddExperience(SkillCategory.Agility, 2500);
        data.AddExperience(SkillCategory.Morale, 1100);
        // Each change is saved at once under "<Category>_XP" and "<Category>_Level".
        Assert.Equal((2500, 3), (PlayerPrefs.GetInt("Agility_XP"), PlayerPrefs.GetInt("Agility_Level")));

        Engine.Reset();
        data = NewPlayerData();
        Assert.Equal((2500, 3), (data.GetCurrentExperience(SkillCategory.Agility), data.GetCurrentLevel(SkillCategory.Agility)));
        // After the restart, Morale's saved 1100 XP reads back as level 2.
        Assert.Equal(2, data.GetCurrentLevel(SkillCategory.Morale));

        var second = NewPlayerData();
        // One step lets the duplicate's startup run, and it destroys itself; Unity's overloaded ==
        // then reports it as null.
        Engine.Step();
        Assert.True(second == null);
        Assert.Same(data, PlayerData.Instance);

        // Only the saved values read back after the restart show that the reset was persisted.
        data.ResetAllSkills();
        Engine.Reset();
        data = NewPlayerData();
        Assert.All(data.Skills, s => Assert.Equal((0, 1), (s.Experience, s.Level)));
    }

    /// <summary>
    /// Builds a PlayerDataOperationsUIExample with one XP label and one level label per skill, plus
    /// the dropdown, input field and three buttons it reads.
    /// </summary>
    private class SkillsPanel
    {
        public PlayerDataOperationsUIExample ui;
        public TMP_Text[] xp, level;
        public TMP_Dropdown dropdown;
        public TMP_InputField field;
        public Button add, remove, reset;

        public SkillsPanel()
        {
            var go = Make("SkillsPanel");
            ui = go.AddComponent<PlayerDataOperationsUIExample>();
            TMP_Text Label(string name) => Add<TMP_Text>(Make(name, go));
            // The order must match SkillCategory, because the tests index xp and level by the
            // enum's value (Agility is index 2).
            string[] names = { "strength", "speed", "agility", "defense", "attack", "morale", "discipline" };
            xp = names.Select(n => Label(n + "XP")).ToArray();
            level = names.Select(n => Label(n + "Level")).ToArray();
            for (int i = 0; i < names.Length; i++)
            {
                // The label fields are set by name, so each name plus "XPLabelText" or
                // "LevelLabelText" must match a field on the UI component.
                Engine.Set(ui, names[i] + "XPLabelText", xp[i]);
                Engine.Set(ui, names[i] + "LevelLabelText", level[i]);
            }
            ui.skillDropdown = dropdown = Add<TMP_Dropdown>(Make("Dropdown", go));
            ui.xpInputField = field = Add<TMP_InputField>(Make("Field", go));
            ui.AddXPButton = add = Add<Button>(Make("Add", go));
            ui.RemoveXPButton = remove = Add<Button>(Make("Remove", go));
            ui.ResetSkillsButton = reset = Add<Button>(Make("Reset", go));
            go.SetActive(true);
            // Stepping runs the panel's startup, which hooks the buttons and fills the labels.
            Engine.Step();
        }

        /// <summary>
        /// All seven XP texts come first, then all seven level texts.
        /// </summary>
        public string[] Texts => xp.Concat(level).Select(t => t.text).ToArray();
    }

    [Fact]
    public void SkillsPanelButtonsChangeSkillsAndLabels()
    {
        var data = NewPlayerData();
        var panel = new SkillsPanel();
        Assert.Equal(Enumerable.Repeat("XP: 0", 7).Concat(Enumerable.Repeat("Level: 1", 7)), panel.Texts);

        panel.dropdown.value = (int)SkillCategory.Agility;
        panel.field.text = "5000";
        panel.add.onClick.Invoke();
        // Only the Agility labels change; the Strength label at index 0 stays "XP: 0".
        Assert.Equal(("XP: 5000", "Level: 4"), (panel.xp[2].text, panel.level[2].text));
        panel.field.text = "3000";
        panel.remove.onClick.Invoke();
        Assert.Equal(("XP: 2000", "Level: 2"), (panel.xp[2].text, panel.level[2].text));
        Assert.Equal("XP: 0", panel.xp[0].text);

        // An empty field makes the integer parse throw FormatException through the click, and
        // neither button then changes any label or the stored experience.
        panel.field.text = "";
        var before = panel.Texts;
        Assert.Throws<FormatException>(() => panel.add.onClick.Invoke());
        Assert.Throws<FormatException>(() => panel.remove.onClick.Invoke());
        Assert.Equal(before, panel.Texts);
        Assert.Equal(2000, data.GetCurrentExperience(SkillCategory.Agility));

        panel.reset.onClick.Invoke();
        Assert.Equal(Enumerable.Repeat("XP: 0", 7).Concat(Enumerable.Repeat("Level: 1", 7)), panel.Texts);
    }

    [Fact]
    public void SkillsPanelWithoutPlayerDataLogsAnErrorAndListensToNothing()
    {
        // The panel's error goes to the console, so Console.Out is swapped for a StringWriter and
        // restored in finally even when an assertion fails.
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            var panel = new SkillsPanel();
            panel.add.onClick.Invoke();
            Assert.Contains("PlayerData instance is not available.", log.ToString());
            // With no PlayerData the labels are never filled and the buttons change nothing.
            Assert.All(panel.Texts, t => Assert.Equal("", t));
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    private static LevelUPPLayer NewLevelUp()
    {
        var go = Make("LevelUp");
        var level = AddLevelUp(go);
        go.SetActive(true);
        Engine.Step();
        return level;
    }

    /// <summary>
    /// Returns experience, points and level text, followed by the seven stat texts.
    /// </summary>
    private static string[] Texts(LevelUPPLayer level) =>
        new[] { level.experienceText, level.pointsText, level.levelText }.Concat(level.statTexts).Select(t => t.text).ToArray();

    [Fact]
    public void LevelUpCountsEachThresholdOnceAndSpendsPoints()
    {
        var level = NewLevelUp();
        // A fresh save starts at zero experience, points and level with stats 6, 5, 4, 3, 4, 3, 6.
        Assert.Equal(new[] { "0", "0", "0", "6", "5", "4", "3", "4", "3", "6" }, Texts(level));

        level.CompleteLevel();
        level.CompleteLevel();
        level.CompleteLevel();
        // Each CompleteLevel adds 1250 XP, so three calls give 3750, which reaches level 2 with 2
        // points.
        Assert.Equal((3750, 2, 2), (level.Experience, level.Level, level.Points));
        Assert.Equal(new[] { "3750", "2", "2" }, Texts(level).Take(3));

        // Spending a point raises the stat, updates its label and saves it as "Stat_<index>".
        level.AddPointToStat(0);
        Assert.Equal((1, 7), (level.Points, level.stats[0]));
        Assert.Equal(7, PlayerPrefs.GetInt("Stat_0"));
        Assert.Equal("7", level.statTexts[0].text);

        // Indexes -1 and 7 are outside the seven stats and change nothing.
        level.AddPointToStat(-1);
        level.AddPointToStat(7);
        level.stats[1] = 10;
        // A stat already at 10 takes no point, so Points stays at 1.
        level.AddPointToStat(1);
        Assert.Equal((1, 10), (level.Points, level.stats[1]));
        level.AddPointToStat(2);
        level.AddPointToStat(3);
        // Index 2 uses the last point, going from 4 to 5; index 3 then stays at 3 because no
        // points are left.
        Assert.Equal((0, 5, 3), (level.Points, level.stats[2], level.stats[3]));

        Engine.Reset();
        level = NewLevelUp();
        // The restart reads back the experience, level and stats; the shown point count is 0.
        Assert.Equal(new[] { "3750", "0", "2", "7", "10", "5", "3", "4", "3", "6" }, Texts(level));

        // On fresh saves, past the cap of 10 the level holds and each threshold still gives its one point, also after a restart.
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        level = NewLevelUp();
        var calls = 0;
        (int, int, int) CompleteUpTo(int total)
        {
            for (; calls < total; calls++) level.CompleteLevel();
            return (level.Experience, level.Level, level.Points);
        }
        // 85 × 1250 = 106250 XP, level 10 and 10 points; 128 calls give 160000 and an 11th point;
        // one more call adds no point.
        Assert.Equal((106250, 10, 10), CompleteUpTo(85));
        Assert.Equal((160000, 10, 11), CompleteUpTo(128));
        Assert.Equal((161250, 10, 11), CompleteUpTo(129));
        Engine.Reset();
        level = NewLevelUp();
        // After the restart, 193 calls reach 241250 XP and a 12th point.
        Assert.Equal((241250, 10, 12), CompleteUpTo(193));
    }

    [Fact]
    public void FadingTransitionCompletesTheLevelAndLoadsTheMap()
    {
        var level = NewLevelUp();
        var fade = Add<FadingAnimate>(Make("Fade"));
        fade.gameObject.SetActive(true);

        // Experience is added right away, but the scene change only shows after the next step.
        fade.Transition();
        Assert.Equal(1250, level.Experience);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Engine.Step();
        Assert.Equal("MainMapScene", SceneManager.GetActiveScene().name);
        Assert.Equal(1250, PlayerPrefs.GetInt("PlayerExperience"));
    }

    [Fact]
    public void LockLoadSurvivesLoadsUntilItsScene()
    {
        var first = Add<LockLoad>(Make("Lock"), ("name_", "Menu"));
        var other = Make("Other");
        first.gameObject.SetActive(true);
        other.SetActive(true);
        Engine.Step();

        // LockLoad's object survives this load while the plain object is unloaded.
        SceneManager.LoadScene("Level1");
        Engine.Step();
        Assert.True(first != null);
        Assert.True(other == null);

        // A second LockLoad for the same scene destroys itself and leaves the first one in place.
        var copy = Add<LockLoad>(Make("Lock"), ("name_", "Menu"));
        copy.gameObject.SetActive(true);
        Engine.Step();
        Assert.True(copy == null);
        Assert.True(first != null);

        SceneManager.LoadScene("Menu");
        // Two steps are needed before loading "Menu" has destroyed the first LockLoad.
        Engine.Step(2);
        Assert.True(first == null);
    }

    [Fact]
    public void QuitWipesEverySave()
    {
        PlayerPrefs.SetInt("Stat_0", 9);
        PlayerPrefs.SetString("WallCollider_Action_2", "use");
        PlayerPrefs.Save();
        var go = Make("Menu");
        Add<DeleteAllSaves>(go);
        var quit = Add<QuiitGame>(go);
        go.SetActive(true);
        Engine.Step();

        // Quit clears the keys at once, and they stay gone after the restart.
        quit.Quit();
        Assert.False(PlayerPrefs.HasKey("Stat_0"));
        Engine.Reset();
        Assert.False(PlayerPrefs.HasKey("Stat_0"));
        Assert.False(PlayerPrefs.HasKey("WallCollider_Action_2"));
    }

    [Fact]
    public void VolumeSaveRestoresTheMixerParameter()
    {
        PlayerPrefs.SetFloat("MusicVolume", -12);
        var mixer = new AudioMixer();
        var go = Make("Audio");
        Add<Volume_Save>(go, ("volumeParametr", "MusicVolume"), ("mixer", mixer));
        Add<Volume_Save>(Make("Sfx", go), ("volumeParametr", "SfxVolume"), ("mixer", mixer));
        go.SetActive(true);
        Engine.Step();

        Assert.True(mixer.GetFloat("MusicVolume", out float music));
        Assert.Equal(-12, music);
        Assert.True(mixer.GetFloat("SfxVolume", out float sfx));
        // SfxVolume has no saved value, so the mixer parameter is set to 0.
        Assert.Equal(0, sfx);
    }
}
