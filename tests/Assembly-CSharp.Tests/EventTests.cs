/*
 * Drives the game's event panels through the HUD they report to, a LevelUPPLayer and a
 * PlayerDeathController, and checks what turning a choice toggle on does: scene loads, stat
 * checks, HP changes, saved stats, outcome labels and the delay before the panel hides. Each case
 * calls Hud for a clean run, Panel to build and start one panel by reflection, and Choose to
 * switch a toggle on and step one frame. Roll seeds Unity's Random just before a choice so that a
 * random outcome is fixed, and Dead reads the death screen's two images.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EventTests : EngineTest
{
    private LevelUPPLayer level;
    private PlayerDeathController death;
    private GameObject deathImg, pointImg;

    /// <summary>A fresh run with the HUD the events are wired to: LevelUPPLayer and the death screen; 100 HP.</summary>
    private void Hud()
    {
        // Repeats the base constructor's reset because one test calls Hud many times, once per
        // table row.
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        var go = Make("Hud");
        level = AddLevelUp(go);
        deathImg = Make("DeathImage", go);
        pointImg = Make("Pointer", go);
        death = Add<PlayerDeathController>(go, ("deathImg", deathImg), ("pointImg", pointImg), ("cursorController", Add<CursorController>(go)));
        go.SetActive(true);
        // The step starts the HUD; HP is set after it so every case begins at exactly 100.
        Engine.Step();
        PlayerHealth.playerHP = 100;
    }

    /// <summary>An event panel with a toggle for each choice field, wired to the HUD where it has the field; active and started.</summary>
    private MonoBehaviour Panel(string type, Action<MonoBehaviour> before = null)
    {
        var go = Make(type);
        var panel = (MonoBehaviour)go.AddComponent(typeof(Event_1).Assembly.GetType(type));
        // Only private instance fields are wired: each Toggle gets its own child named after the
        // field, which is how Choice finds it again, and the HUD parts go to fields of their
        // types.
        foreach (var field in panel.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (field.FieldType == typeof(Toggle)) field.SetValue(panel, Add<Toggle>(Make(field.Name, go)));
            if (field.FieldType == typeof(LevelUPPLayer)) field.SetValue(panel, level);
            if (field.FieldType == typeof(PlayerDeathController)) field.SetValue(panel, death);
        }
        // before runs while the panel is still inactive, so a preset scene or a toggle already on
        // is in place when the panel starts on the next step.
        before?.Invoke(panel);
        go.SetActive(true);
        Engine.Step();
        return panel;
    }

    private static Toggle Choice(MonoBehaviour panel, string name) =>
        (Toggle)panel.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);

    private static void Choose(MonoBehaviour panel, string name)
    {
        Choice(panel, name).isOn = true;
        Engine.Step();
    }

    /// <summary>
    /// The death screen counts as shown when deathImg is active and pointImg hidden.
    /// </summary>
    private bool Dead => deathImg.activeSelf && !pointImg.activeSelf;

    /// <summary>Seeds Random so that the next Range(0, max) gives the wanted roll.</summary>
    private static void Roll(int wanted, int max)
    {
        // Tries seeds 0, 1, 2 and on until the first Range(0, max) draw equals wanted, then seeds
        // again with it so the next draw repeats that value; wanted must lie in 0 to max − 1 or no
        // seed is found.
        int seed = 0;
        for (; ; seed++)
        {
            UnityEngine.Random.InitState(seed);
            if (UnityEngine.Random.Range(0, max) == wanted) break;
        }
        UnityEngine.Random.InitState(seed);
    }

    [Fact]
    public void SceneEventsLoadTheirSceneOnlyWhenTurnedOn()
    {
        foreach (var type in new[] { "Event_1", "Event_2", "Event_13" })
        {
            Hud();
            var panel = Panel(type, p =>
            {
                Engine.Set(p, "scene", "Dungeon");
                Choice(p, "choice_1").isOn = true;
            });
            // Turning the preset toggle off loads nothing and keeps the panel, so a choice reacts
            // only to being turned on.
            Choice(panel, "choice_1").isOn = false;
            Engine.Step();
            Assert.Equal("", SceneManager.GetActiveScene().name);
            Assert.True(panel.gameObject.activeSelf);

            Choice(panel, "choice_1").isOn = true;
            // Only Event_1 hides its panel at once, within the call that sets the toggle; the load
            // shows as the active scene after the next step.
            Assert.Equal(type == "Event_1", panel.gameObject.activeSelf);
            Engine.Step();
            Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void StatChecksPassAtTheirThresholdAndFailBelow()
    {
        // Each row is panel, choice, index of the checked stat and the lowest passing value; for
        // example Event_4 choice_2 passes with stat 5 at 5 and fails at 4.
        var checks = new (string type, string choice, int stat, int threshold)[]
        {
            ("Event_3", "choice_1", 6, 5), ("Event_4", "choice_2", 5, 5), ("Event_4", "choice_3", 2, 5),
            ("Event_7", "choice_1", 0, 6), ("Event_7", "choice_2", 2, 5), ("Event_7", "choice_3", 0, 8),
            ("Event_8", "choice_1", 6, 6), ("Event_8", "choice_2", 5, 5), ("Event_10", "choice_1", 1, 6),
            ("Event_10", "choice_2", 0, 9), ("Event_10", "choice_3", 3, 5), ("Event_12", "choice_1", 2, 7),
            ("Event_12", "choice_2", 6, 7),
        };
        foreach (var (type, choice, stat, threshold) in checks)
            foreach (int value in new[] { threshold, threshold - 1 })
            {
                Hud();
                level.stats[stat] = value;
                var panel = Panel(type);
                Choose(panel, choice);
                bool passed = value >= threshold;
                Assert.Single(Engine.Labels);
                if (type == "Event_3")
                    Assert.Equal(passed ? 100 : 50, PlayerHealth.playerHP);
                else if (type == "Event_8")
                {
                    // Event_8 moves the checked stat by +1 on a pass and −1 on a fail: choice_1
                    // with stat 6 at 5 fails and leaves it at 4. On a fail the other of stats 5
                    // and 6 must read 2 (when 6 was checked) or 5 (when 5 was), and both are saved
                    // as Stat_6 and Stat_5.
                    int discipline = level.stats[6], morale = level.stats[5];
                    Assert.Equal(passed ? 1 : -1, (stat == 6 ? discipline : morale) - value);
                    if (!passed) Assert.Equal(stat == 6 ? 2 : 5, stat == 6 ? morale : discipline);
                    Assert.Equal((discipline, morale), (PlayerPrefs.GetInt("Stat_6"), PlayerPrefs.GetInt("Stat_5")));
                }
                else Assert.Equal(!passed, Dead);
            }

        // A choice that starts on and is turned off checks nothing.
        Hud();
        // Stat 6 at 0 would fail Event_12 choice_2, which needs 7, so any check would show a label
        // and kill.
        level.stats[6] = 0;
        var started = Panel("Event_12", p => Choice(p, "choice_2").isOn = true);
        Choice(started, "choice_2").isOn = false;
        Engine.Step();
        Assert.Empty(Engine.Labels);
        Assert.False(Dead);
    }

    [Fact]
    public void HealthOutcomesChangeHpAndKillAtZero()
    {
        // Each row is panel, choice, roll fixed for Range(0, 2) or −1 for none, starting HP, HP
        // after, and whether the player dies. Event_3 choice_2 costs 25: 100 ends at 75, 25 ends
        // at 0 and dies; Event_9 choice_1 kills with HP left at 100.
        var outcomes = new (string type, string choice, int roll, float hp, float after, bool dead)[]
        {
            ("Event_3", "choice_2", -1, 100, 75, false), ("Event_3", "choice_2", -1, 25, 0, true),
            ("Event_3", "choice_1", -1, 50, 0, true), ("Event_8", "choice_3", -1, 100, 80, false),
            ("Event_8", "choice_3", -1, 20, 0, true), ("Events_5", "choice_1", 0, 90, 105, false),
            ("Events_5", "choice_1", 0, 100, 100, false), ("Events_5", "choice_1", 1, 100, 65, false),
            ("Events_5", "choice_1", 1, 35, 0, true), ("Events_5", "choice_2", 0, 85, 105, false),
            ("Events_5", "choice_2", 1, 24, 0, true), ("Event_9", "choice_1", -1, 100, 100, true),
        };
        foreach (var (type, choice, roll, hp, after, dead) in outcomes)
        {
            Hud();
            level.stats[6] = 0;
            var panel = Panel(type);
            // HP is set after the panel has started, so the row's value is what the choice sees.
            PlayerHealth.playerHP = hp;
            if (roll >= 0) Roll(roll, 2);
            Choose(panel, choice);
            Assert.Equal(after, PlayerHealth.playerHP);
            Assert.Equal(dead, Dead);

            // Only the first choice counts: turning it off and on, or picking another, costs no more HP.
            Choice(panel, choice).isOn = false;
            // The roll is seeded again so a second outcome, if one were taken, would be the same
            // one; HP must still not move.
            if (roll >= 0) Roll(roll, 2);
            Choose(panel, choice);
            Choose(panel, choice == "choice_1" ? "choice_2" : "choice_1");
            Assert.Equal(after, PlayerHealth.playerHP);
        }
    }

    [Fact]
    public void StatOutcomesChangeAndSaveStats()
    {
        // Rolls here fix Range(0, 11), and change lists the expected shift of each of the seven
        // stats; Event_6 with roll 0 takes 1 from stat 5 and with roll 7 adds 1 to stat 0.
        var outcomes = new (string type, string choice, int roll, int[] change)[]
        {
            ("Event_6", "choice_1", 0, new[] { 0, 0, 0, 0, 0, -1, 0 }), ("Event_6", "choice_1", 7, new[] { 1, 0, 0, 0, 0, 0, 0 }),
            ("Event_11", "choice_1", 4, new[] { 0, 0, 0, 2, 0, 0, 0 }), ("Event_11", "choice_1", 10, new[] { 0, 1, 0, 0, 0, 0, 0 }),
            ("Event_8", "choice_1", -1, new[] { 0, 0, 0, 0, 0, 0, 1 }), ("Event_14", "choice_2", -1, new[] { 1, 1, 1, 1, 1, 1, 1 }),
        };
        foreach (var (type, choice, roll, change) in outcomes)
        {
            Hud();
            var before = level.stats.ToArray();
            var panel = Panel(type);
            if (roll >= 0) Roll(roll, 11);
            Choose(panel, choice);
            Assert.Equal(before.Zip(change, (b, c) => b + c), level.stats);
            // Every stat is saved as Stat_0 to Stat_6 and shown in the matching statTexts entry.
            Assert.Equal(level.stats, Enumerable.Range(0, 7).Select(i => PlayerPrefs.GetInt("Stat_" + i)));
            Assert.Equal(level.stats.Select(s => s.ToString()), level.statTexts.Select(t => t.text));
            Assert.False(Dead);

            Choice(panel, choice).isOn = false;
            if (roll >= 0) Roll(roll, 11);
            Choose(panel, choice);
            Assert.Equal(before.Zip(change, (b, c) => b + c), level.stats);
        }

        // Two rolls that touch HP instead, on one shared HUD: Event_6 with roll 5 takes 90 HP to
        // 108, and Event_11 with roll 2 kills.
        Hud();
        PlayerHealth.playerHP = 90;
        // Roll comes before Panel here, so this holds only while no Random draw happens during the
        // panel's start step.
        Roll(5, 11);
        Choose(Panel("Event_6"), "choice_1");
        Assert.Equal(108, PlayerHealth.playerHP);
        Roll(2, 11);
        Choose(Panel("Event_11"), "choice_1");
        Assert.True(Dead);
    }

    [Fact]
    public void PanelsShowTheOutcomeAndHideAfterItsDelay()
    {
        var delays = new (string type, string choice, float seconds, string text)[]
        {
            ("Event_14", "choice_2", 5, "(+ All Stats)"), ("Event_3", "choice_1", 7, "(-50 hp)"),
            ("Event_4", "choice_2", 3, "You stepped on a thin plank"), ("Event_10", "choice_3", 4, "crushes your makeshift shield"),
            ("Event_9", "choice_1", 3, "pierced by a lot of thorns"),
        };
        foreach (var (type, choice, seconds, text) in delays)
        {
            Hud();
            // Stats 3, 5 and 6 at 0 make the checks in these rows fail, so Event_3 choice_1 shows
            // its "-50 hp" outcome.
            level.stats[3] = level.stats[5] = level.stats[6] = 0;
            var panel = Panel(type);
            Assert.Empty(Engine.Labels);
            Choose(panel, choice);
            Assert.Contains(text, Engine.Labels.Single());
            // Still shown 0.1 s before the delay, hidden 0.02 s after it, and the label goes with
            // it; Seconds rounds each span to whole frames.
            Seconds(seconds - 0.1f);
            Assert.True(panel.gameObject.activeSelf);
            Seconds(0.12f);
            Assert.False(panel.gameObject.activeSelf);
            Assert.Empty(Engine.Labels);
        }
    }
}
