using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>H5 the helix of system icons and the probe, H6 focusing a system and its panels, H7 the see-through lens.</summary>
    [Collection("App")]
    public class HelixTests
    {
        // A one-finger drag of 300 px slides the icons by one socket (0.003 per px; sockets are 4π/14 apart).
        const string OneSocketBack = "drag 700 1500 400 1500", TwoSocketsOn = "drag 200 1500 800 1500";

        const string Mark = "modelroot/IndividualMale/MarkTreeRoot/";
        static GameObject Icon(string system) => GameObject.Find("icon3d_" + system);
        static SystemIconEffectController Ctl(string system) => Icon(system).GetComponent<SystemIconEffectController>();
        static string Probed => GameObject.Find("CheckCurrentSystem").GetComponent<CheckCurrentSystemCollider>().currEnableSys;
        static StencilMaskBallController Lens => Object.FindObjectOfType<StencilMaskBallController>();
        static Material Mat(string part) => GameObject.Find(part).GetComponent<MeshRenderer>().sharedMaterial;
        static bool Active(string path) => GameObject.Find(path) != null;

        static void Finger(string gesture, Vector3 world)
        {
            var p = Camera.main.WorldToScreenPoint(world);
            App.Do($"{gesture} {p.x:0} {p.y:0}");
            App.Fingered(30);
        }

        static void Drag(string command) { App.Do(command); App.Fingered(40); }

        [Fact]
        public void TurningTheHelixSlidesTheIconsAndTheProbeHighlightsTheSystemInFocus()
        {
            HomeSceneTests.BuildHome();
            Assert.Equal("wholeBody", Probed);
            Assert.Equal(0.1f, Icon("wholeBody").transform.localScale.x, 4);   // the icon in focus is the largest, and the only clickable one
            Assert.True(Ctl("wholeBody").canClick);
            Assert.False(Ctl("heart").canClick);
            Assert.True(Icon("heart").transform.localScale.x < 0.01f);
            var xray = Mat("heart_m");

            float before = Icon("heart").transform.parent.GetComponent<HelixSocketData>().T;
            Drag(TwoSocketsOn);
            Assert.Equal(before + 1.8f, Icon("heart").transform.parent.GetComponent<HelixSocketData>().T, 3);
            Assert.Equal("heart", Probed);
            Assert.True(Ctl("heart").canClick);
            Assert.False(Ctl("wholeBody").canClick);
            // The man's heart list in SysModelDef.json gets its own materials back over the X-ray one; the lens goes to the heart.
            Assert.NotSame(xray, Mat("heart_m"));
            Assert.Equal(xray.name, Mat("stomach_m").name);
            App.Frames(40);
            Assert.True((Lens.transform.position - GameObject.Find("EmptyMarkRoot/EmptyMarkStencilMask/heart").transform.position).magnitude < 0.01f);

            // Three sockets back, "other" is in focus: the swap is undone, the skin stays hidden (HidePart) and the lens fades out.
            Drag(OneSocketBack); Drag(OneSocketBack); Drag(OneSocketBack);
            Assert.Equal("other", Probed);
            Assert.Equal(xray.name, Mat("heart_m").name);
            Assert.False(GameObject.Find("skin_m").GetComponent<MeshRenderer>().enabled);
            App.Frames(40);
            Assert.Equal(Vector3.zero, Lens.transform.localScale);
        }

        [Fact]
        public void TappingTheIconInFocusFocusesItsSystemAndTheHostBackReturns()
        {
            HomeSceneTests.BuildHome();
            Drag(TwoSocketsOn);

            // An icon out of the click range ignores the tap.
            Finger("tap", Icon("eye").transform.position);
            Assert.True(Active("HelixLine"));
            Assert.Null(GameObject.Find("TopUI"));

            Finger("tap", Icon("heart").transform.position);
            App.Frames(60);
            var mark = GameObject.Find("EmptyMarkRoot/EmptyMarkRoot/heart").transform.position;
            Assert.Equal(2f, (Camera.main.transform.position - mark).magnitude, 1);   // SystemCameraDistance.heart
            Assert.Equal("循环系统", GameObject.Find("MainCanvas/Main_UILayer_1/TopUI/Title").GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(Active("HelixLine"));
            Assert.False(Active("MainCanvas/Main_UILayer_0"));
            Assert.True(Active(Mark + "null_heart/Canvas_Scroll_2D(Clone)"));
            Assert.False(Active(Mark + "null_stomach/Canvas_Scroll_2D(Clone)"));
            Assert.Equal("highlight", Mat("heart_m").name);     // the finding's model, from the "#other#" highlight entry
            Assert.Equal("transparent", Mat("lung_m").name);    // every other model is made see-through
            Assert.Equal(5f, Lens.transform.localScale.x, 2);

            App.Do("OnCommonBackBtnClicked 3");
            App.Frames(120);
            Assert.True(Active("HelixLine"));
            Assert.True(Active("MainCanvas/Main_UILayer_0"));
            Assert.Null(GameObject.Find("TopUI"));
            Assert.False(Active(Mark + "null_heart/Canvas_Scroll_2D(Clone)"));
            Assert.NotEqual("highlight", Mat("heart_m").name);
            Assert.True((Camera.main.transform.position - new Vector3(0, 0, -3)).magnitude < 0.05f, "camera reset: " + Camera.main.transform.position);
            Assert.Equal(0.3f, Lens.transform.localScale.x, 2);

            // The bar, gone back, does not answer the host's next back.
            App.Do("OnCommonBackBtnClicked 3");
            App.Frames(1);
            Assert.Single(App.Log.ToString().Split('\n'), l => l.Contains("当前系统返回按钮点击"));
        }

        [Fact]
        public void StatusAndOtherIconsOpenTheirPanelsFromTheFindings()
        {
            HomeSceneTests.BuildHome();
            Drag("drag 1000 1500 103 1500");   // three sockets back: generalStatus
            Finger("tap", Icon("generalStatus").transform.position);
            var rows = GameObject.Find("MainCanvas/SpecialCanvasUIRoot/IndividualStatusUICanvas/Content").transform;
            // The user's Z72.000 (smoking) finding fills the row titled by LifeAndHistory.json; the drinking row stays normal.
            Assert.Equal("    吸烟史", rows.GetChild(0).Find("Text").GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(rows.GetChild(0).Find("content_normal").gameObject.activeSelf);
            Assert.True(rows.GetChild(1).Find("content_normal").gameObject.activeSelf);
            Assert.False(Active("HelixLine"));
            Assert.Null(GameObject.Find("TopUI"));

            App.Do("click BackBtn");
            App.Frames(120);
            Assert.Null(GameObject.Find("IndividualStatusUICanvas"));
            Assert.True(Active("HelixLine"));
            Assert.True(Active("MainCanvas/Main_UILayer_0"));

            // Two sockets on from generalStatus, "other": this user has no such findings, so the normal panel shows.
            Drag("drag 200 1500 800 1500");
            Finger("tap", Icon("other").transform.position);
            Assert.True(Active("MainCanvas/SpecialCanvasUIRoot/IndividualOtherUICanvas"));
            Assert.Equal(0, GameObject.Find("MainCanvas/SpecialCanvasUIRoot/IndividualOtherUICanvas/Content").transform.childCount);
            Assert.Equal("您的其他没有异常，请继续保持！", GameObject.Find("MainCanvas/Main_UILayer_2/SystemNormalPanel/StatusText").GetComponent<UnityEngine.UI.Text>().text);

            // The host's back closes the open panel; the status panel, gone back before, does not answer it again.
            int panelMoves = 0;
            using (MessageManager.getInstance().Subscribe<MoveCameraMessage>(m => panelMoves += m.Sender is BackableUI2DBase ? 1 : 0))
                App.Do("OnCommonBackBtnClicked 3");
            App.Frames(1);
            Assert.Equal(2, panelMoves);
            Assert.Null(GameObject.Find("MainCanvas/SpecialCanvasUIRoot/IndividualOtherUICanvas"));
        }

        [Fact]
        public void TheLensOpensThePediaFreezesOnDoubleTapAndGlidesBackAfterADrag()
        {
            HomeSceneTests.BuildHome();
            App.Frames(40);
            var home = Lens.transform.position;

            Finger("tap", home);
            Assert.Equal("SA0100011", App.HostCalls.Single(c => c.Method == "ShowFullBodyPedia").Args[0]);   // Male wholeBody

            Finger("dbltap", home);
            Assert.True(Lens.isFrezing);
            Assert.Null(GameObject.Find("HelixLineRoot"));
            Finger("dbltap", home);
            Assert.False(Lens.isFrezing);
            Assert.True(Active("HelixLineRoot"));
            Assert.Equal(1, App.Calls("ShowFullBodyPedia"));   // the double taps cancel the launch their first tap queued

            // After the unfreeze the helix follows the camera again.
            Drag(TwoSocketsOn);
            Assert.Equal("heart", Probed);
            App.Frames(150);
            home = Lens.transform.position;
            var cam = Camera.main.transform.position;

            Finger("hold", home);
            var p = Camera.main.WorldToScreenPoint(home);
            App.Do($"drag 0 0 {p.x + 200:0} {p.y:0}");
            App.Frames(Host.Fingers.MoveFrames);
            Assert.Equal(p.x + 200, Camera.main.WorldToScreenPoint(Lens.transform.position).x, 0);
            Assert.Equal(cam, Camera.main.transform.position);   // the camera holds still while the lens is dragged
            App.Fingered(90);
            Assert.True((Lens.transform.position - home).magnitude < 0.001f, "glided back: " + Lens.transform.position);
        }
    }
}
