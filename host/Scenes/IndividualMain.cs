using System;
using UnityEngine;
using UnityEngine.EventSystems;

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


        /// <summary>The camera's orbit around its target, as the home scene's inspector sets it.</summary>
        static CameraParams OrbitParams(Transform target, float distance) => new CameraParams
        {
            mTarget = target, mRotateSpeed = 0.3f, mRotateLerp = 10f, mScaleSpeed = 0.01f, mScaleLerp = 10f,
            mMoveSpeed = 0.003f, mMoveLerp = 10f, mDefaultDistance = distance, ConstrainY = true, mMinAngleY = -60f,
            mMaxAngleY = 60f, FOV = 60f, mMinDistance = 1f, mMaxDistance = 6f, mUseLerp = true, mUseMove = true,
            mUseRotate = true, mUseScale = true, mUseVertivalRotation = true,
        };

        /// <summary>The helix parameter of the focus: socket 10 of 14 on two rounds; its height on the helix.</summary>
        static readonly float HelixFocusT = 10f * 4f * Mathf.PI / 14f;
        static readonly float HelixFocusY = new HelixLine { radius = 0.46f, P = 0.09f, startOffset = 1.5f * Mathf.PI - HelixFocusT }.getHelixPos(HelixFocusT).y;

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
                c.gameObject.AddComponent<PhysicsRaycaster>();
            });
            var events = Node("EventSystem");
            events.AddComponent<EventSystem>();
            events.AddComponent<StandaloneInputModule>();
            Add<Camera>("XRayCamera", null, c => c.enabled = false);

            Node("modelroot");
            // Built inactive so that Awake, which indexes the two material lists, sees the inspector values.
            var settings = Node("ModelRenderEffectSetting");
            settings.SetActive(false);
            var m = settings.AddComponent<ModelRenderEffect>();
            m.pureMtrForApp = new Material(Shader.Find("Unlit/Color")) { name = "pureMtrForApp" };
            m.pureMtrForTouch = new Material(Shader.Find("Unlit/Color")) { name = "pureMtrForTouch" };
            m.pureMtrForPlaster = new Material(Shader.Find("Unlit/Color")) { name = "pureMtrForPlaster" };
            m.maleController = new RuntimeAnimatorController { name = "maleController" };
            m.femaleController = new RuntimeAnimatorController { name = "femaleController" };
            m.highlightMaterials.Add(new HighlightMtrConfig { modelname = "#other#", material = new Material(Shader.Find("Unlit/Color")) { name = "highlight" } });
            m.transparentMaterials.Add(new TransparentMtrConfig { modelname = "default", material = new Material(Shader.Find("Unlit/Color")) { name = "transparent" } });
            // The icons' size curve: 0.1 at the focus, about 0.03 one socket away; one icon at a time is clickable.
            m.deltaY = 0.1f; m.scaleX = 0.3f; m.focusT = HelixFocusT; m.clickRange = 0.45f;
            m.Distance = settings.AddComponent<SystemCameraDistance>();
            foreach (var f in typeof(SystemCameraDistance).GetFields())
                if (f.FieldType == typeof(float) && f.Name != "scale") f.SetValue(m.Distance, 2f);
            settings.SetActive(true);

            Node("modelroot_real");
            Node("EmptyMarkRoot");

            // The helix winds round the body; its start is turned so that the focus (socket 10, wholeBody, at
            // first) faces the camera at the height of the camera's target, where the probe sits.
            var helixRoot = Node("HelixLineRoot", null, new Vector3(0, -HelixFocusY, 0)).transform;
            var helixLine = Node("HelixLine", helixRoot);
            helixLine.SetActive(false);
            helixLine.AddComponent<HelixLineRender>().startOffset = 1.5f * Mathf.PI - HelixFocusT;
            helixLine.SetActive(true);
            Add<SphereCollider>("CheckCurrentSystem", helixRoot, c =>
            {
                c.radius = 0.3f;
                c.transform.localPosition = new Vector3(0, HelixFocusY, -0.46f);
                c.gameObject.AddComponent<CheckCurrentSystemCollider>();
            });

            var lens = Node("StencilMaskBall").transform;
            var frame = Node("toushikuang", lens).transform;
            Add<MeshRenderer>("WaiKuang", frame, r => r.material = new Material(Shader.Find("Unlit/Color")) { name = "WaiKuang" });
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
