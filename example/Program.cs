// The start: does the engine's part for the map scene on the stand-in. It builds the scene's objects
// inactive, fills their fields as the scene would, activates them, then plays: D held for a second,
// the player at a spot, E, and a choice in the event that shows. Saves carry over to the next run.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent == null) go.SetActive(false);
        else go.transform.SetParent(parent.transform, false);
        return go;
    }

    static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        var component = go.AddComponent<T>();
        foreach (var (field, value) in fields) Engine.Set(component, field, value);
        return component;
    }

    static void Main()
    {
        var scene = Make("Scene");
        Add<PlayerData>(Make("PlayerData", scene));
        Add<PlayerActionManager>(Make("Input", scene));

        var levelPanel = Make("LevelUpPanel", scene);
        levelPanel.SetActive(false);
        TMP_Text Text(string name) => Add<TMP_Text>(Make(name, levelPanel));
        var level = Add<LevelUPPLayer>(Make("LevelUp", scene));
        level.experienceText = Text("Experience");
        level.pointsText = Text("Points");
        level.levelText = Text("Level");
        level.statTexts = Enumerable.Range(0, 7).Select(i => Text("Stat_" + i)).ToArray();

        var player = Make("Player", scene);
        player.tag = "Player";
        var collider = Add<BoxCollider2D>(player);
        var map = Add<PlayerMoveMapController>(player, ("speed", 3f), ("rig", Add<Rigidbody2D>(player)),
            ("spriteRenderer", Add<SpriteRenderer>(player)), ("playerAnimator", Add<Animator>(player)),
            ("levelUP", levelPanel), ("cursorController", Add<CursorController>(player)));

        var events = Make("Events", scene);
        var panels = new GameObject[] { Make("Event_6", events), Make("Event_14", events) };
        Toggle[] Choices(GameObject panel) => new[] { Add<Toggle>(Make("Choice_1", panel)), Add<Toggle>(Make("Choice_2", panel)) };
        var choices6 = Choices(panels[0]);
        Add<Event_6>(panels[0], ("choice_1", choices6[0]), ("choice_2", choices6[1]), ("levelUPPLayer", level));
        var choices14 = Choices(panels[1]);
        Add<Event_14>(panels[1], ("choice_1", choices14[0]), ("choice_2", choices14[1]), ("levelUPPLayer", level));
        foreach (var panel in panels) panel.SetActive(false);

        var spot = Make("Spot", scene);
        var prompt = Make("PressE", scene);
        var wall = Make("Wall", scene);
        var wallCollider = Add<BoxCollider2D>(wall);
        var action = Make("ActionArea", scene);
        Add<BoxCollider2D>(action);
        var random = Add<RandomElement>(spot, ("messageParent", events.transform));
        var action2 = Add<Action_2>(spot, ("uiInteractTextMap", prompt), ("events", random),
            ("playerMoveMapController", map), ("wall", wall.transform), ("action", action.transform));

        scene.SetActive(true);
        Engine.Step();
        Console.WriteLine($"> player starts at {player.transform.position}, wall collider enabled: {wallCollider.enabled}");

        Engine.Press("<Keyboard>/d");
        Engine.Step(50);
        Engine.Release("<Keyboard>/d");
        Engine.Step();
        Console.WriteLine($"> after D held for 1 s the player is at {player.transform.position}");

        spot.SendMessage("OnTriggerEnter2D", collider);
        Engine.Step();
        Console.WriteLine($"> at the spot, prompt shown: {prompt.activeSelf}");
        Engine.Press("<Keyboard>/e");
        Engine.Step();
        Engine.Release("<Keyboard>/e");
        Engine.Step(50);

        var shown = action2.arrayEvent;
        Console.WriteLine(shown != null ? $"> event shown: {shown.name}, canMove: {map.canMove}" : "> no event left to show");
        if (shown != null)
        {
            (shown == panels[0] ? choices6[0] : choices14[1]).isOn = true;
            Engine.Step();
            foreach (var label in Engine.Labels) Console.WriteLine($"> OnGUI: {label}");
            while (shown.activeSelf) Engine.Step();
            Engine.Step();
        }

        Console.WriteLine($"> end: player at {player.transform.position}, wall collider enabled: {wallCollider.enabled}, " +
            $"event: {(shown != null ? shown.name : "none")}, stats: [{string.Join(", ", level.stats)}], canMove: {map.canMove}");
    }
}
