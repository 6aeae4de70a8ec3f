// Stand-in for the Unity engine: the host's controls (what the Unity player and editor would do):
// reset, scenes and prefabs, stepping frames, input, the random seed and the log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static readonly List<string> Log = new List<string>();
        public static bool QuitRequested;
        // What the last frame's OnGUI drew (GUI.Label texts).
        public static IReadOnlyList<string> GuiLabels { get { return GUI.drawn; } }
        public static event Action Resetting;
        // Raised at the start of each frame, before FixedUpdate.
        public static event Action FrameStarted;

        internal static void RaiseFrameStarted() { FrameStarted?.Invoke(); }

        public static void Reset()
        {
            Engine.Reset();
            Log.Clear();
            QuitRequested = false;
            Input.HostReset();
            PlayerPrefs.DeleteAll();
            Cursor.HostReset();
            Resetting?.Invoke();
        }

        // Registration order is the build index.
        public static void RegisterScene(string name, Action build)
        {
            int i = Engine.scenes.FindIndex(s => s.Key == name);
            var entry = new KeyValuePair<string, Action>(name, build);
            if (i >= 0) Engine.scenes[i] = entry; else Engine.scenes.Add(entry);
        }

        // Everything created while build runs is an asset: never live, never woken, never found.
        public static GameObject BuildPrefab(string path, Func<GameObject> build)
        {
            GameObject root;
            Engine.assetMode++;
            try { root = build(); }
            finally { Engine.assetMode--; }
            if (path != null) Engine.prefabs[path] = root;
            return root;
        }

        public static void LoadScene(string name) { Engine.RequestScene(name); }

        public static void Step() { Engine.Frame(); }
        public static void Step(int frames) { for (int i = 0; i < frames; i++) Engine.Frame(); }
        public static void Run(float seconds) { Step((int)Math.Ceiling(seconds / Time.fixedDeltaTime - 1e-4)); }

        public static void SetKey(KeyCode key, bool down) { Input.HostSetKey(key, down); }
        public static void SetAxis(string name, float value) { Input.HostSetAxis(name, value); }
        public static void SetMouseButton(int button, bool down) { Input.HostSetMouseButton(button, down); }
        public static void SeedRandom(int seed) { Random.InitState(seed); }
    }
}
