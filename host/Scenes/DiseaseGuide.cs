using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    public static partial class SceneSetups
    {
        /// <summary>
        /// The pain guide ("natengdianna"): the starter, the XMind tree root, the model root the bundle loads
        /// under, the render-effect holder, the main camera (input, camera manager, leader lines), the UI
        /// layers and the debug panel's manager.
        /// </summary>
        [SceneSetup("DiseaseGuide")]
        static void DiseaseGuide()
        {
            Node("XMindTreeRoot");
            Node("modelroot_dguide");
            Node("ModelRenderEffect").AddComponent<ModelRenderEffect>();
            Node("EventSystem").AddComponent<EventSystem>();

            // The camera orbits this point until the main UI makes centre_F its target.
            var target = Node("CameraTarget").transform;
            target.position = new Vector3(0, 1, 0);
            var cam = Node("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 1, -3);
            cam.AddComponent<Camera>();
            cam.AddComponent<InputManager>();
            cam.AddComponent<CameraManager>().ANDROID_Params = new CameraParams
            {
                mTarget = target, mRotateSpeed = 0.3f, mRotateLerp = 10f, mScaleSpeed = 0.01f, mScaleLerp = 10f,
                mMoveSpeed = 0.003f, mMoveLerp = 10f, mDefaultDistance = 3f, ConstrainY = true, mMinAngleY = -60f,
                mMaxAngleY = 60f, FOV = 60f, mMinDistance = 0.5f, mMaxDistance = 4f, mUseLerp = true,
                mUseRotate = true, mUseScale = true,
            };
            var line = cam.AddComponent<UILine>();
            line.mainPoint = new GameObject[0];
            line.points = new GameObject[0];

            var canvas = Node("DGuideCanvas");
            canvas.AddComponent<Canvas>();
            Node("DGuide_Layer_Top", canvas.transform);
            Node("DGuide_Layer_Debug", canvas.transform);
            Node("DGuideDebugManager").AddComponent<DGuideDebugManager>();

            Node("DiseaseGuideStarter").AddComponent<DiseaseGuideSceneStarter>();
        }
    }
}
