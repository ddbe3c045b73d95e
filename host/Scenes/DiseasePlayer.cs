/*
 * Creates the blood-pressure scene's objects, creating the starter last, after the root, camera,
 * event system, UI layers and debug manager. The camera's orbit parameters are assigned as its
 * CameraManager is added.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    public static partial class SceneSetups
    {
        /// <summary>
        /// The blood-pressure scene (code gaoxueya:type:manageId): the starter, the model root, the main
        /// camera with its input and orbit, the event system, the three UI layers and the debug manager.
        /// </summary>
        [SceneSetup("DiseasePlayer")]
        static void DiseasePlayer()
        {
            new GameObject("modelroot_DPlayer");

            // The target stays at the origin, so the camera at z -30 starts 30 units away, equal
            // to mDefaultDistance and inside the 5 to 40 range.
            var target = new GameObject("DPlayerCameraTarget").transform;
            var cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -30);
            cam.AddComponent<Camera>();
            cam.AddComponent<InputManager>();
            cam.AddComponent<CameraManager>().ANDROID_Params = new CameraParams
            {
                mTarget = target, mRotateSpeed = 0.3f, mRotateLerp = 10f, mScaleSpeed = 0.01f, mScaleLerp = 10f,
                mMoveSpeed = 0.003f, mMoveLerp = 10f, mDefaultDistance = 30f, FOV = 60f, mMinDistance = 5f,
                mMaxDistance = 40f, mUseLerp = true, mUseRotate = true, mUseScale = true,
            };

            new GameObject("EventSystem").AddComponent<EventSystem>();

            var canvas = new GameObject("DPlayer_Canvas");
            canvas.AddComponent<Canvas>();
            // Node parents each layer with worldPositionStays false, keeping its local placement
            // under the canvas.
            foreach (var layer in new[] { "DPlayer_UILayer0", "DPlayer_UILayer2", "DPlayer_UILayer4" })
                Node(layer, canvas.transform);

            new GameObject("DPlayerDebugManager").AddComponent<DPlayerDebugManager>();
            new GameObject("DiseasePlayerStarter").AddComponent<DiseasePlayerStarter>();
        }
    }
}
