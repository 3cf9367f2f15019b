// Stand-in for the Unity engine, written for this project: not the engine.
// Time, logging, the old Input Manager, the cursor, the screen and the application.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Seconds since the start; advanced by Engine at the end of each frame.</summary>
        public static float time { get; internal set; }
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);

        /// <summary>Drawing is the renderer's part: nothing happens here.</summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }

        /// <summary>The value the host set with Engine.SetAxis, else 0.</summary>
        public static float GetAxis(string axisName) => Engine.axes.TryGetValue(axisName, out var value) ? value : 0;
    }

    public enum KeyCode
    {
        F = 102,
        R = 114,
        Mouse1 = 324,
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined,
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Application
    {
        /// <summary>Sends OnApplicationQuit to every active behaviour.</summary>
        public static void Quit() => Engine.SendToAll("OnApplicationQuit");
    }

    /// <summary>Drawing is the renderer's part: nothing happens here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
