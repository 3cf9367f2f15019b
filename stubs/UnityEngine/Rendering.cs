// Stand-in for the Unity engine, written for this project: not the engine.
// Cameras, animators, renderers, meshes, particles and the immediate-mode GUI. Nothing is drawn: that
// is the renderer's part. What GUI.Label was given is recorded for the host (Engine.Labels).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A plain perspective camera.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main =>
            Engine.ActiveObjects().Where(go => go.CompareTag("MainCamera")).Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>A ray from the camera through a screen point in pixels (origin bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), aspect = (float)Screen.width / Screen.height;
            var local = new Vector3((2 * pos.x / Screen.width - 1) * tan * aspect, (2 * pos.y / Screen.height - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    /// <summary>Holds parameters; a trigger is a bool that SetTrigger sets, readable with GetBool.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var value) ? value : 0;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
        public void SetTrigger(string name) => bools[name] = true;
    }

    public struct AnimatorStateInfo { }

    /// <summary>Its callbacks are called by the animator controller, here by the host.</summary>
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Renderer : Component { }
    public class SpriteRenderer : Renderer { }
    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; private set; } = new Vector3[0];
        public int[] triangles { get; private set; } = new int[0];
        public Vector2[] uv { get; private set; } = new Vector2[0];

        public void MarkDynamic() { }
        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        public void SetTriangles(List<int> inTriangles, int submesh) => triangles = inTriangles.ToArray();
        public void SetUVs(int channel, List<Vector2> uvs) => uv = uvs.ToArray();
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class Font : Object { }

    public class GUIContent
    {
        public GUIContent(string text) { this.text = text; }
        public string text { get; set; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public Font font { get; set; }
        public int fontSize { get; set; }
        public bool wordWrap { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();

        /// <summary>One line of text, each character half the font size wide.</summary>
        public Vector2 CalcSize(GUIContent content) => new Vector2((content.text ?? "").Length * fontSize * 0.5f, fontSize * 1.2f);
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style)
        {
            if (!string.IsNullOrEmpty(text)) Engine.labels.Add(text);
        }
    }
}
