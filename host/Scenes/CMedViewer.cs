using UnityEngine;

namespace Host
{
    public static partial class SceneSetups
    {
        /// <summary>
        /// CMedViewer ("pedia:atlas:ver:02"): what the atlas viewer holds (PediaCommon), with the acupoint debug
        /// panel's DebugUIForZhongYi and the CMedMainStart starter.
        /// </summary>
        [SceneSetup("CMedViewer")]
        static void CMedViewer()
        {
            PediaCommon();
            new GameObject("PediaRoot").AddComponent<DebugUIForZhongYi>();
            new GameObject("CMedMainStart").AddComponent<CMedMainStart>();
        }
    }
}
