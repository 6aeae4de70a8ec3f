// Stand-in for the Unity engine: renderers, materials, cameras, lights, screen, quality and
// immediate-mode GUI settings. Nothing is drawn; they hold their values.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { On = 1, ShadowsOnly = 3 }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Material;
        int m_MaterialOwner;
        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; m_MaterialOwner = 0; } }
        // As in Unity, reading material gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (m_MaterialOwner != id)
                {
                    m_Material = m_Material is null ? new Material((Shader)null) : new Material(m_Material);
                    m_MaterialOwner = id;
                }
                return m_Material;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        /// <summary>
        /// Every name gives a new shader carrying that name, where Unity gives null for a shader it
        /// cannot find and gives the same shader object each time a name is asked for again.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
                return id;
            }
        }
    }

    public class Material : Object
    {
        Dictionary<int, Color> colors = new Dictionary<int, Color>();
        Dictionary<int, float> floats = new Dictionary<int, float>();
        public Shader shader { get; set; }

        public Material(Shader shader) { this.shader = shader; name = shader is null ? "" : shader.name; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name + " (Instance)";
            colors = new Dictionary<int, Color>(source.colors);
            floats = new Dictionary<int, float>(source.floats);
        }

        public void SetColor(string name, Color value) { colors[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(int nameID) { floats.TryGetValue(nameID, out float f); return f; }

        // Interpolates the properties the two materials share.
        public void Lerp(Material start, Material end, float t)
        {
            t = Mathf.Clamp01(t);
            foreach (var p in start.colors)
                if (end.colors.TryGetValue(p.Key, out Color c)) colors[p.Key] = Color.Lerp(p.Value, c, t);
            foreach (var p in start.floats)
                if (end.floats.TryGetValue(p.Key, out float f)) floats[p.Key] = Mathf.Lerp(p.Value, f, t);
        }
    }

    public class Camera : Behaviour
    {
        // The enabled camera on an active GameObject tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1;
    }

    public class ReflectionProbe : Behaviour
    {
        public void RenderProbe() { }
    }

    public class Canvas : Behaviour { }

    public static class DynamicGI
    {
        public static void UpdateEnvironment() { }
    }

    public static class RenderSettings
    {
        static RenderSettings() { EngineHost.Resetting += () => ambientIntensity = 1; }
        public static float ambientIntensity { get; set; } = 1;
    }

    public enum ShadowQuality { Disable = 0, All = 2 }

    public static class QualitySettings
    {
        static QualitySettings() { Defaults(); EngineHost.Resetting += Defaults; }
        static void Defaults() { shadows = ShadowQuality.All; vSyncCount = 1; }
        public static ShadowQuality shadows { get; set; }
        public static int vSyncCount { get; set; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed list of six modes, where Unity reports the modes the monitor supports; the last
        /// one, 1920 by 1080, is the starting and reset resolution.
        /// </summary>
        static readonly Resolution[] all = { R(800, 600), R(1024, 768), R(1280, 720), R(1366, 768), R(1600, 900), R(1920, 1080) };
        static Resolution R(int w, int h) { return new Resolution { width = w, height = h }; }
        static Screen() { Defaults(); EngineHost.Resetting += Defaults; }
        static void Defaults() { currentResolution = all[all.Length - 1]; fullScreen = true; }

        public static Resolution[] resolutions { get { return (Resolution[])all.Clone(); } }
        public static Resolution currentResolution { get; private set; }
        public static bool fullScreen { get; set; }
        public static int width { get { return currentResolution.width; } }
        public static int height { get { return currentResolution.height; } }
        /// <summary>
        /// The new size takes effect at once, so width and height read it straight away, where
        /// Unity applies a resolution change only when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            currentResolution = R(width, height);
            fullScreen = fullscreen;
        }
    }

    public class Display
    {
        /// <summary>
        /// Always a single display, where Unity lists one per connected display.
        /// </summary>
        public static Display[] displays = { new Display() };
    }

    public enum HideFlags { DontSave = 52 }

    public enum TextAnchor { UpperLeft = 0 }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUI
    {
        // The labels drawn by this frame's OnGUI pass, for the host to read.
        internal static readonly List<string> drawn = new List<string>();
        /// <summary>
        /// Only the text is recorded; position and style are ignored.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { drawn.Add(text); }
    }
}
