using System;
using UnityEngine;

namespace Host
{
    public static partial class SceneSetups
    {
        /// <summary>Adds a child object with a component, and runs init on it.</summary>
        static T Add<T>(string name, Transform parent = null, Action<T> init = null) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            var c = go.GetComponent<T>() ?? go.AddComponent<T>();
            init?.Invoke(c);
            return c;
        }

        static GameObject Node(string name, Transform parent = null, Vector3? position = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            if (position.HasValue) go.transform.localPosition = position.Value;
            return go;
        }

        /// <summary>The camera's orbit around its target, as the home scene's inspector sets it.</summary>
        static CameraParams OrbitParams(Transform target, float distance) => new CameraParams
        {
            mTarget = target, mRotateSpeed = 0.3f, mRotateLerp = 10f, mScaleSpeed = 0.01f, mScaleLerp = 10f,
            mMoveSpeed = 0.003f, mMoveLerp = 10f, mDefaultDistance = distance, ConstrainY = true, mMinAngleY = -60f,
            mMaxAngleY = 60f, FOV = 60f, mMinDistance = 1f, mMaxDistance = 6f, mUseLerp = true, mUseMove = true,
            mUseRotate = true, mUseScale = true, mUseVertivalRotation = true,
        };

        /// <summary>The home scene: the body roots, the helix, the lens, the cameras, the UI layers and the debug panel's manager.</summary>
        [SceneSetup("IndividualMain")]
        static void IndividualMain()
        {
            Node("MainRoot");
            var target = Node("CameraTarget", null, new Vector3(0, 0, 0)).transform;
            Add<Camera>("Main Camera", null, c =>
            {
                c.tag = "MainCamera";
                c.transform.position = new Vector3(0, 0, -3);
                var input = c.gameObject.AddComponent<InputManager>();
                input.SingleClickTime = 0.3f;
                input.LongPressTime = 0.8f;
                c.gameObject.AddComponent<CameraManager>().ANDROID_Params = OrbitParams(target, 3f);
            });
            Add<Camera>("XRayCamera", null, c => c.enabled = false);

            Add<ModelRenderEffect>("ModelRenderEffectSetting", null, m =>
            {
                m.pureMtrForApp = new Material(Shader.Find("Unlit/Color")) { name = "pureMtrForApp" };
                m.pureMtrForTouch = new Material(Shader.Find("Unlit/Color")) { name = "pureMtrForTouch" };
                m.pureMtrForPlaster = new Material(Shader.Find("Unlit/Color")) { name = "pureMtrForPlaster" };
                m.maleController = new RuntimeAnimatorController { name = "maleController" };
                m.femaleController = new RuntimeAnimatorController { name = "femaleController" };
                m.Distance = m.gameObject.AddComponent<SystemCameraDistance>();
                foreach (var f in typeof(SystemCameraDistance).GetFields())
                    if (f.FieldType == typeof(float) && f.Name != "scale") f.SetValue(m.Distance, 2f);
            });

            Node("modelroot");
            Node("modelroot_real");
            Node("EmptyMarkRoot");

            var helixRoot = Node("HelixLineRoot").transform;
            Add<HelixLineRender>("HelixLine", helixRoot);
            Add<SphereCollider>("CheckCurrentSystem", helixRoot, c =>
            {
                c.radius = 0.3f;
                c.transform.localPosition = new Vector3(0, 0, -0.46f);
                c.gameObject.AddComponent<CheckCurrentSystemCollider>();
            });

            var lens = Node("StencilMaskBall").transform;
            var frame = Node("toushikuang", lens).transform;
            Add<MeshRenderer>("WaiKuang", frame);
            Add<SphereCollider>("StencilMaskCollider", frame, c => c.radius = 0.5f);
            lens.gameObject.AddComponent<StencilMaskBallController>();

            var canvas = Add<Canvas>("MainCanvas").transform;
            foreach (var layer in new[] { "Main_UILayer_0", "Main_UILayer_1", "Main_UILayer_2", "SpecialCanvasUIRoot", "Main_UITopLayer" })
                Node(layer, canvas);
            Add<MainDebugManager>("MainDebugManager");

            var start = Node("IndividualMainStart");
            start.AddComponent<MainSceneStarter>();
        }
    }
}
