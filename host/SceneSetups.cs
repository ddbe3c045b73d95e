using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// What each scene holds, since engine scenes are not written: only the root objects and components
    /// that the scene's code finds by name or type, with the inspector values its code needs.
    /// </summary>
    public static class SceneSetups
    {
        public static void RegisterAll()
        {
            SceneManager.RegisterSceneSetup("Global", Global);
        }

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
