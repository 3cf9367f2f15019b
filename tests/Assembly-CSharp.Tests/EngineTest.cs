using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts as a fresh run of the game: its own PlayerPrefs file, Engine.Reset, no keys.
/// Objects are built the way a scene holds them: inactive, fields set, then activated.
/// </summary>
public abstract class EngineTest : IDisposable
{
    private readonly string prefsFile = Path.Combine(Path.GetTempPath(), $"prefs-{Guid.NewGuid():N}.json");

    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
        Engine.Reset();
        PlayerPrefs.DeleteAll();
    }

    public void Dispose()
    {
        Engine.Reset();
        File.Delete(prefsFile);
    }

    /// <summary>A root object is made inactive; a child is placed under its parent at its local origin.</summary>
    protected static GameObject Make(string name = "object", GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent == null) go.SetActive(false);
        else go.transform.SetParent(parent.transform, false);
        return go;
    }

    protected static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        var component = go.AddComponent<T>();
        foreach (var (field, value) in fields) Engine.Set(component, field, value);
        return component;
    }

    protected static void Seconds(float seconds) => Engine.Step((int)Math.Round(seconds / Time.deltaTime));

    /// <summary>The scene's PlayerActionManager, active.</summary>
    protected static PlayerActionManager Actions()
    {
        var manager = Add<PlayerActionManager>(Make("Input"));
        manager.gameObject.SetActive(true);
        return manager;
    }

    /// <summary>A LevelUPPLayer with its texts as children of the object.</summary>
    protected static LevelUPPLayer AddLevelUp(GameObject go)
    {
        var level = go.AddComponent<LevelUPPLayer>();
        TMP_Text Text(string name) => Add<TMP_Text>(Make(name, go));
        level.experienceText = Text("Experience");
        level.pointsText = Text("Points");
        level.levelText = Text("Level");
        level.statTexts = Enumerable.Range(0, 7).Select(i => Text("Stat_" + i)).ToArray();
        return level;
    }

    /// <summary>Presses a key for one frame, then releases it for one.</summary>
    protected static void Tap(string control)
    {
        Engine.Press(control);
        Engine.Step();
        Engine.Release(control);
        Engine.Step();
    }
}
