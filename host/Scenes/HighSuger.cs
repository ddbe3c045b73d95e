using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    public static partial class SceneSetups
    {
        /// <summary>
        /// The glucose scene (code gaoxuetang:type): its starter, the model root the bundle loads under, the two UI
        /// layers, the main camera that CameraMessageManager moves (with the physics raycaster that lets a finger
        /// reach the ring icons) and the event system.
        /// </summary>
        [SceneSetup("HighSuger")]
        static void HighSuger()
        {
            new GameObject("modelroot_HighSuger");
            new GameObject("HighSuger_UILayer2").AddComponent<Canvas>();
            new GameObject("HighSuger_UILayer4").AddComponent<Canvas>();

            var target = new GameObject("HighSuger_CameraTarget");
            var cam = new GameObject("HighSuger_Camera");
            cam.SetActive(false);
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.AddComponent<PhysicsRaycaster>();
            var input = cam.AddComponent<InputManager>();
            input.SingleClickTime = 0.3f;
            input.LongPressTime = 1f;
            cam.AddComponent<CameraManager>().ANDROID_Params = new CameraParams
            {
                mTarget = target.transform,
                mRotateSpeed = 0.3f, mRotateLerp = 10f,
                mScaleSpeed = 0.05f, mScaleLerp = 10f,
                mMoveSpeed = 0.02f, mMoveLerp = 1000f,
                mDefaultDistance = 30f, mMinDistance = 10f, mMaxDistance = 60f,
                mMinAngleY = -80f, mMaxAngleY = 80f,
                mUseRotate = true, mUseScale = true, mUseMove = true,
            };
            cam.SetActive(true);

            var events = new GameObject("HighSuger_EventSystem");
            events.AddComponent<EventSystem>();
            events.AddComponent<StandaloneInputModule>();

            new GameObject("HighSugerStarter").AddComponent<HighSugerStarter>();
        }
    }
}
