using UnityEngine;

namespace Host
{
    public static partial class SceneSetups
    {
        /// <summary>
        /// TimeMachinePlayer ("timemachine"): the UI layers the panels go under (1 info card, 2 time slider,
        /// 4 progress), the model root, and the starter, found by name at TimeMachinePlayerStarter.Awake.
        /// </summary>
        [SceneSetup("TimeMachinePlayer")]
        static void TimeMachinePlayer()
        {
            new GameObject("TMPlayer_UILayer1").AddComponent<Canvas>();
            new GameObject("TMPlayer_UILayer2").AddComponent<Canvas>();
            new GameObject("TMPlayer_UILayer4").AddComponent<Canvas>();
            new GameObject("modelroot_TMPlayer");
            new GameObject("TimeMachinePlayerStarter").AddComponent<TimeMachinePlayerStarter>();
        }
    }
}
