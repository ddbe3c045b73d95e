using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    public static partial class SceneSetups
    {
        /// <summary>
        /// PediaViewer ("pedia:atlas[,atlas]:ver:01|03"): the starter and context manager found by type, the
        /// model root and UI layers found by name, the main camera with its input and camera manager, an
        /// EventSystem for ModelOperation, and the debug panel's DebugUIMain.
        /// </summary>
        [SceneSetup("PediaViewer")]
        static void PediaViewer()
        {
            PediaCommon();
            new GameObject("PediaRoot").AddComponent<DebugUIMain>();
            new GameObject("PediaMainStart").AddComponent<PediaMainStart>();
        }

        /// <summary>What the atlas and acupoint viewers share; their starter comes last, after what it finds.</summary>
        static void PediaCommon()
        {
            new GameObject("PediaContextManager").AddComponent<PediaContextManager>();
            new GameObject("AllModelRoot");
            new GameObject("OtherUILayer").AddComponent<Canvas>();
            new GameObject("UILayer_0").AddComponent<Canvas>();
            new GameObject("EventSystem").AddComponent<EventSystem>();

            // Awake of CameraManager reads its parameters, so they are set before the camera is activated.
            var camera = new GameObject("MainCamera");
            camera.SetActive(false);
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            var input = camera.AddComponent<InputManager>();
            input.SingleClickTime = 0.3f;
            var target = new GameObject("CameraTarget");
            camera.AddComponent<CameraManager>().ANDROID_Params = new CameraParams
            {
                mTarget = target.transform, mDefaultDistance = 5f, mMinDistance = 1f, mMaxDistance = 10f,
                mRotateSpeed = 0.2f, mScaleSpeed = 0.01f, mMoveSpeed = 0.01f, mMoveLerp = 1000f,
                mUseRotate = true, mUseScale = true, mUseMove = true, mMinAngleY = -80f, mMaxAngleY = 80f,
            };
            camera.SetActive(true);
        }
    }
}
