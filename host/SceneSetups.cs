using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// What each scene holds, since engine scenes are not written: only the root objects and components
    /// that the scene's code finds by name or type, with the inspector values its code needs.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public sealed class SceneSetupAttribute : System.Attribute { public string Scene { get; } public SceneSetupAttribute(string scene) { Scene = scene; } }

    public static partial class SceneSetups
    {
        /// <summary>Registers every [SceneSetup] method of the partial class files under its scene name.</summary>
        public static void RegisterAll()
        {
            foreach (var m in typeof(SceneSetups).GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
                foreach (SceneSetupAttribute a in m.GetCustomAttributes(typeof(SceneSetupAttribute), false))
                    SceneManager.RegisterSceneSetup(a.Scene, (System.Action)m.CreateDelegate(typeof(System.Action)));
        }

        /// <summary>A plain object, under parent when given, at a local position when given.</summary>
        static GameObject Node(string name, Transform parent = null, Vector3? position = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            if (position.HasValue) go.transform.localPosition = position.Value;
            return go;
        }

        [SceneSetup("Global")]
        static void Global()
        {
            var global = new GameObject("Global");
            global.AddComponent<FromPrimaryCall>();
            global.AddComponent<SceneLoader_IndividualMain>();
            global.AddComponent<SceneLoader_DGuide>();
            global.AddComponent<SceneLoader_DiseasePlayer>();
            global.AddComponent<SceneLoader_HighSuger>();
            global.AddComponent<SceneLoader_Pedia>();
            global.AddComponent<SceneLoader_TimeMachine>();
            global.AddComponent<GlobalStatManager>();
            new GameObject("DebugManager").AddComponent<GlobalDataDebugManager>();
            new GameObject("GlobalCamera").AddComponent<Camera>();
            new GameObject("Global_UILayer_0").AddComponent<Canvas>();
            new GameObject("GlobalSceneStarter").AddComponent<GlobalSceneStarter>();
        }
    }
}
