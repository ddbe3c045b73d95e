// Stand-in for the Unity engine: scenes. A scene's content is the setup the host registered under its name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        public int Handle; public string Name; public bool Loaded = true;
        public readonly List<GameObject> Roots = new List<GameObject>();
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        internal SceneData Data => SceneManager.Get(m_Handle);
        public int handle => m_Handle;
        public string name => Data?.Name;
        public string path => Data == null ? null : "Assets/Scenes/" + Data.Name + ".unity";
        public bool isLoaded => Data != null && Data.Loaded;
        public int buildIndex => m_Handle;
        public int rootCount => Data?.Roots.Count ?? 0;
        public bool IsValid() => Data != null;
        public GameObject[] GetRootGameObjects() => Data?.Roots.Where(g => !g.m_Destroyed).ToArray() ?? new GameObject[0];
        public bool Equals(Scene o) => m_Handle == o.m_Handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_Setups = new Dictionary<string, Action>();
        static readonly Dictionary<int, SceneData> s_Scenes = new Dictionary<int, SceneData>();
        static int s_NextHandle = 1;
        static int s_Active;
        static int s_Building;
        static int s_DontDestroy;

        /// <summary>Stand-in hook: the host registers what a scene holds, since engine scenes are not written.</summary>
        public static void RegisterSceneSetup(string name, Action setup) => s_Setups[name] = setup;

        internal static SceneData Get(int h) => s_Scenes.TryGetValue(h, out var d) ? d : null;
        internal static IEnumerable<Scene> AllScenes() => s_Scenes.Keys.ToList().Select(h => new Scene(h));
        internal static void ResetAll() { s_Scenes.Clear(); s_Active = 0; s_Building = 0; s_DontDestroy = 0; }
        internal static Scene DontDestroyScene
        {
            get { if (s_DontDestroy == 0) s_DontDestroy = NewScene("DontDestroyOnLoad").handle; return new Scene(s_DontDestroy); }
        }
        internal static Scene TargetSceneForNewObjects()
        {
            if (s_Building != 0) return new Scene(s_Building);
            if (s_Active == 0 || Get(s_Active) == null) s_Active = NewScene("Untitled").handle;
            return new Scene(s_Active);
        }
        static Scene NewScene(string name)
        {
            var d = new SceneData { Handle = s_NextHandle++, Name = name };
            s_Scenes[d.Handle] = d;
            return new Scene(d.Handle);
        }

        public static int sceneCount => s_Scenes.Count(s => s.Key != s_DontDestroy);
        public static Scene GetSceneAt(int index) => AllScenes().Where(s => s.handle != s_DontDestroy).ElementAt(index);
        public static Scene GetActiveScene() => new Scene(s_Active);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid()) throw new ArgumentException("SceneManager.SetActiveScene failed; invalid scene");
            s_Active = scene.handle; return true;
        }
        public static Scene GetSceneByName(string name) => new Scene(s_Scenes.Values.FirstOrDefault(s => s.Name == name && s.Handle != s_DontDestroy)?.Handle ?? 0);

        static Scene Build(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in AllScenes().Where(s => s.handle != s_DontDestroy).ToList()) UnloadScene(s);
            var scene = NewScene(name);
            if (s_Active == 0 || Get(s_Active) == null) s_Active = scene.handle;
            int prev = s_Building; s_Building = scene.handle;
            Engine.BeginDefer();
            try { s_Setups[name](); }
            finally { s_Building = prev; Engine.EndDefer(); }
            return scene;
        }

        public static void LoadScene(string name) => LoadScene(name, LoadSceneMode.Single);
        public static void LoadScene(string name, LoadSceneMode mode)
        {
            if (!s_Setups.ContainsKey(name)) { Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded."); return; }
            Build(name, mode);
        }

        /// <summary>Builds the scene at the start of the next frame, then completes the operation.</summary>
        public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(name, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            if (!s_Setups.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            Engine.OnNextFrameStart(() => { Build(name, mode); op.Complete(); });
            return op;
        }

        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(string name) => UnloadScene(GetSceneByName(name));
        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(Scene scene)
        {
            if (!scene.IsValid()) return false;
            foreach (var g in scene.Data.Roots.ToList()) Engine.DestroyNow(g);
            scene.Data.Loaded = false;
            s_Scenes.Remove(scene.handle);
            if (s_Active == scene.handle) s_Active = s_Scenes.Keys.FirstOrDefault(h => h != s_DontDestroy);
            return true;
        }
        public static AsyncOperation UnloadSceneAsync(string name) => UnloadSceneAsync(GetSceneByName(name));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.IsValid()) return null;
#pragma warning disable CS0618
            UnloadScene(scene);
#pragma warning restore CS0618
            var op = new AsyncOperation(); op.Complete(); return op;
        }
    }
}
