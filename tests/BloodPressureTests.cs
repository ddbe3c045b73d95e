/*
 * Exercises the blood-pressure scene through the host command interface. Each test boots a fresh
 * app, signs in with GetUTAndAgent and sends ChangeScene with a gaoxueya code. It then runs engine
 * frames and inspects scene objects, host calls and the backend's request log. Every test enters
 * through Open, which resets the request baseline and returns only once both the host handover and
 * the current-reading label exist. The name-based lookups Value, Speed and Btn throw when their
 * object is absent, while Text yields an empty string. Gauge positions are checked against the
 * scoring formula, and animation speed against a 0.7 to 2.5 lerp of the pressure slider.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>B1–B3: the blood-pressure scene (ChangeScene gaoxueya:type:manageId), as the host app drives it.</summary>
    [Collection("App")]
    public class BloodPressureTests
    {
        /// <summary>
        /// The backend runs once for the whole collection, so its request log keeps growing across
        /// tests. Requests() skips everything logged before this test's Open.
        /// </summary>
        static int requestsBefore;
        static System.Collections.Generic.IEnumerable<string> Requests() => Host.HostShell.Backend.RequestLog.Skip(requestsBefore);

        /// <summary>Signs user 1 in and opens the scene with the code (sending the host message, if any, while it loads); waits for the handover and the reading.</summary>
        static void Open(string code, string whileLoading = null)
        {
            // The count is taken before App.Start, so requests made while booting also count as
            // this test's.
            requestsBefore = Host.HostShell.Backend.RequestLog.Count;
            App.Start();
            App.Do("GetUTAndAgent YOUR_USER_TOKEN_1:Dalvik/2.1.0:400");
            App.Do("ChangeScene " + code);
            // The message is sent right after ChangeScene and before any frame runs, so it reaches
            // the scene while it is still loading.
            if (whileLoading != null) App.Do(whileLoading);
            // Text gives an empty string while curpress_txt is missing, so the loop keeps stepping
            // frames until the reading is written.
            App.Until(() => Called("OnSceneFinish") && Text("curpress_txt") != "", "the scene and the reading");
        }

        /// <summary>
        /// A null arg matches any call of the method; otherwise only the string form of the first
        /// argument is compared.
        /// </summary>
        static bool Called(string method, string arg = null) =>
            App.HostCalls.Any(c => c.Method == method && (arg == null || c.Args.FirstOrDefault()?.ToString() == arg));
        static string Text(string name) => GameObject.Find(name)?.GetComponent<Text>().text ?? "";
        static float Value(string name) => GameObject.Find(name).GetComponent<Slider>().value;
        /// <summary>
        /// Reads the speed float from the animator on the first child of the model root, which is
        /// the loaded hypertension model.
        /// </summary>
        static float Speed() => GameObject.Find("modelroot_DPlayer").transform.GetChild(0).GetComponent<Animator>().GetFloat("speed");
        /// <summary>
        /// Unlike GameObject.Find, this also searches inactive objects, so the activeSelf checks
        /// can see hidden buttons. It throws if no object has the name.
        /// </summary>
        static GameObject Btn(string name) => Object.FindObjectsOfType<Transform>(true).First(t => t.name == name).gameObject;
        static int Level() => ContextToolsForDiseasePlayer.getModule<IBlood3DUIManager>().CameraLevel;
        /// <summary>
        /// Converts degrees and percentages into the 0–1 ranges that Color.HSVToRGB takes; for
        /// example, (19, 100, 100) becomes about (0.053, 1, 1).
        /// </summary>
        static Color Hsv(float h, float s, float v) => Color.HSVToRGB(h / 360, s / 100, v / 100);

        /// <summary>The finger taps the 3D button where the camera shows it.</summary>
        static void Tap(string button)
        {
            // Thirty frames let the camera settle before the button is projected. The "0" format
            // rounds the screen point to whole pixels.
            App.Frames(30);
            var p = Camera.main.WorldToScreenPoint(GameObject.Find(button).transform.position);
            App.Do($"tap {p.x:0} {p.y:0}");
            App.Fingered();
        }

        [Fact]
        public void B1_SceneOpensWithModelButtonsPanelsAndHandover()
        {
            // The code reads type 0 and manage id 39196; later asserts expect that id in the
            // reading request.
            Open("gaoxueya:0:39196");
            // HostCall builds the "Method(arg)" string that these assertions compare with each
            // recorded call's string form.
            Assert.Contains(HostCall("ShowTopBarTitle", "慢病管理"), App.HostCalls.Select(c => c.ToString()));
            Assert.Contains(HostCall("OnSceneFinish", "2"), App.HostCalls.Select(c => c.ToString()));
            Assert.Contains(Requests(), l => l.StartsWith("GET /files/bundles/hypertension"));

            var model = GameObject.Find("modelroot_DPlayer").transform.GetChild(0);
            Assert.Equal("hypertension_model", model.name);
            Assert.NotNull(GameObject.Find("DPlayer_Canvas/DPlayer_UILayer2/BloodPressPanel"));
            Assert.Equal("Zhang Wei", GameObject.Find("DPlayer_Canvas/DPlayer_UILayer4/Icon_HighPressure").transform.Find("Icon/UserName").GetComponent<Text>().text);
            Assert.Equal(new[] { "view01/bloodpressure_3dbtn", "view02/bloodliquid_3dbtn", "view03/bloodpipe_3dbtn" },
                new[] { "view01", "view02", "view03" }.Select(v => v + "/" + model.Find(v).GetChild(0).name));
            Assert.Equal("circle1", Btn("bloodliquid_3dbtn").transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
            Assert.NotNull(GameObject.Find("DPlayer_Canvas/DPlayer_UILayer0/DPlayer_TestPanel/BackToMainBtn"));

            // The progress panel closes itself; the camera settles at distance 30 from target_initial.
            App.Frames(120);
            Assert.Null(GameObject.Find("ProgressPanel"));
            // Compared to one decimal place.
            Assert.Equal(30f, Vector3.Distance(Camera.main.transform.position, model.Find("target_initial").position), 1);

            // The loader's lock is released: the next scene code is accepted.
            App.Do("ChangeScene individual");
            Assert.DoesNotContain("场景加载或者卸载正在进行中", App.Log.ToString());
        }

        /// <summary>
        /// For example, ("OnSceneFinish", "2") gives "OnSceneFinish(2)".
        /// </summary>
        static string HostCall(string m, string a) => $"{m}({a})";

        [Fact]
        public void B2_ReadingSetsTheGaugeAndTheSliderDrivesTheModelThenSpringsBack()
        {
            Open("gaoxueya:0:39196");
            // The reading request carries the manage id from the scene code and the signed-in
            // token.
            Assert.Contains(Requests(), l => l.StartsWith("GET /api/medical/bloodpress?manageId=39196 ut=YOUR_USER_TOKEN_1"));
            // Goal from the file, current from the profile (138/88); both normal: (dia-60)/29*0.257+0.127.
            Assert.Equal(("当前138/88", "目标130/85"), (Text("curpress_txt"), Text("goalpress_txt")));
            // Diastolic 88 gives 28/29·0.257+0.127 ≈ 0.375; the goal's 85 gives 25/29·0.257+0.127
            // ≈ 0.349, checked to three decimals.
            Assert.Equal(28f / 29 * 0.257f + 0.127f, Value("CurPressSlider"), 3);
            Assert.Equal(25f / 29 * 0.257f + 0.127f, Value("GoalPressSlider"), 3);
            Assert.Equal(Value("CurPressSlider"), Value("MovePressSlider"), 3);
            // The speed is applied a few frames after the reading, so the test waits for it before
            // comparing.
            App.Until(() => Speed() > 0, "the model's animation speed");
            // With the slider near 0.375, the speed is about 0.7+1.8·0.375 ≈ 1.375.
            Assert.Equal(Mathf.Lerp(0.7f, 2.5f, Value("CurPressSlider")), Speed(), 3);

            // The dragged value drives the model directly: 0.9 gives a speed of 0.7+1.8·0.9 =
            // 2.32.
            App.Do("slide MovePressSlider 0.9");
            Assert.Equal(Mathf.Lerp(0.7f, 2.5f, 0.9f), Speed(), 3);
            var model = GameObject.Find("modelroot_DPlayer").transform;
            Assert.Equal(Hsv(19, 100, 100), model.Find("hypertension_model/pCube1").GetComponent<MeshRenderer>().sharedMaterial.GetColor("_Color"));
            // The vessel's saturation grows from 0 at slider 0.4, so 0.9 gives 50·0.5/0.6 ≈ 41.7
            // %.
            Assert.Equal(Hsv(0, 50 * (0.9f - 0.4f) / 0.6f, 100), model.Find("hypertension_model/xueGuan").GetComponent<SkinnedMeshRenderer>().sharedMaterial.GetColor("_Color"));

            // Released: the handle eases back to the reading, and the speed with it.
            App.Until(() => Mathf.Abs(Speed() - Mathf.Lerp(0.7f, 2.5f, Value("CurPressSlider"))) < 0.0001f, "the speed back at the reading", 5);
            // Only two decimals here, since the handle eases toward the reading rather than
            // jumping to it.
            Assert.Equal(Value("CurPressSlider"), Value("MovePressSlider"), 2);
        }

        [Theory]
        // No reading in the file, an unknown file (error reply, toast 102), and fake mode: the example values.
        [InlineData("gaoxueya:0:39200", null)]
        [InlineData("gaoxueya:0:99999", "血压数据获取失败，展示示例数据")]
        [InlineData("gaoxueya:1:39196", null)]
        public void B2_NoReadingShowsTheExampleValues(string code, string toast)
        {
            Open(code);
            Assert.Equal(("当前145/93", "目标130/80"), (Text("curpress_txt"), Text("goalpress_txt")));
            // Diastolic 93 is scored with the other band's constants: 6/117.25681·0.615+0.384 ≈
            // 0.416. The goal's 80 gives 20/29·0.257+0.127 ≈ 0.304.
            Assert.Equal(6f / 117.25681f * 0.615f + 0.384f, Value("CurPressSlider"), 3);
            Assert.Equal(20f / 29 * 0.257f + 0.127f, Value("GoalPressSlider"), 3);
            // Null when no toast text exists, which matches the null expected for the cases
            // without a toast.
            var shown = Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.name == "Text_content")?.text;
            Assert.Equal(toast, shown);
            // Only type 1 skips the reading request; both type 0 codes must ask the backend.
            Assert.Equal(code.StartsWith("gaoxueya:1"), !Requests().Any(l => l.Contains("bloodpress")));
        }

        [Fact]
        public void B1_ARefreshWhileLoadingStartsNoSecondDownloadAndEachRebuildFinishesOnce()
        {
            Open("gaoxueya:0:39196", "UpdateUnityInfo F001:2");
            // Two hundred frames give a second download or finish call time to appear if the
            // refresh had started one.
            App.Frames(200);
            Assert.Single(Requests(), l => l.StartsWith("GET /files/bundles/hypertension"));
            Assert.Equal(1, App.Calls("OnSceneFinish"));

            // Once loading is over, the same message rebuilds the scene, which must add exactly
            // one more finish call, even after 200 more frames.
            App.Do("UpdateUnityInfo F001:2");
            App.Until(() => App.Calls("OnSceneFinish") > 1, "the rebuild");
            App.Frames(200);
            Assert.Equal(2, App.Calls("OnSceneFinish"));
        }

        [Fact]
        public void B2_FamilySwitchInTheSceneKeepsTheFamilyCodeAndGivesTheNewToastItsTime()
        {
            Open("gaoxueya:0:99999");
            // Runs 1.5 s of engine time, so the first toast is well into its life when the family
            // switch brings the second failure.
            App.Frames((int)(1.5f / Engine.FrameTime));
            App.Do("UpdateUnityInfo F001:2");
            // A split length of 3 means the failure line has been logged twice.
            App.Until(() => App.Log.ToString().Split("获取血压结果失败").Length == 3, "the second failed reading");
            // The header's own request leaves the family code out; the reading asked after it still carries it.
            Assert.EndsWith("family=F001", Requests().Last(l => l.Contains("bloodpress")));
            // The second toast keeps its own 2 s: the first one's fade and destroy no longer cut it short.
            App.Frames((int)(1.9f / Engine.FrameTime));
            var toast = GameObject.Find("Global_UILayer_0/ToastWindow(Clone)");
            // If the toast has been destroyed, the null-conditional gives null and the assertion
            // fails as well.
            Assert.Equal(1f, toast?.GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void B2_ReadingOnTheLowerNormalBoundScoresAsNormal()
        {
            // File 39201 holds a goal on the lower normal bound: (60−60)/29·0.257+0.127 = 0.127,
            // so the normal formula is used.
            Open("gaoxueya:0:39201");
            Assert.Equal("目标120/60", Text("goalpress_txt"));
            Assert.Equal(0.127f, Value("GoalPressSlider"), 3);
        }

        [Fact]
        public void B3_ButtonsAndTabsOpenTheirViewsAndBackReturns()
        {
            Open("gaoxueya:0:39196");
            // Held now because GameObject.Find cannot find the object once the vessel view hides
            // it.
            var hong = GameObject.Find("hongXueqiu");

            Tap("bloodpressure_3dbtn");
            // Tapping a 3D button moves the camera to level 1 and opens that view's detail text.
            Assert.Equal(1, Level());
            Assert.StartsWith("血压：", Text("Detail_Content"));
            Assert.True(Btn("btn2_blue").activeSelf);
            Assert.True(Called("ShowTopBarTitle", "血压"));
            Assert.False(Btn("bloodliquid_3dbtn").activeSelf);
            Assert.Null(GameObject.Find("Icon_HighPressure"));

            // A tab switches the view within level 1; the two frames let the panels update.
            App.Do("click xueguan_btn");
            App.Frames(2);
            Assert.StartsWith("血管：", Text("Detail_Content"));
            Assert.Equal((true, false), (Btn("btn3_blue").activeSelf, hong.activeSelf));
            Assert.True(Called("ShowTopBarTitle", "血管"));

            // The host back command at level 1 closes both panels, restores the hidden objects and
            // puts back the top-bar title.
            App.Do("OnCommonBackBtnClicked 1");
            App.Frames(2);
            Assert.Equal(0, Level());
            Assert.Null(GameObject.Find("BloodInfoPanel"));
            Assert.Null(GameObject.Find("BloodCurStatPanel"));
            Assert.Equal((true, true), (hong.activeSelf, Btn("bloodliquid_3dbtn").activeSelf));
            Assert.Equal("慢病管理", App.HostCalls.Last(c => c.Method == "ShowTopBarTitle").Args[0]);

            // The blood view from its button; the debug panel's back button returns too.
            Tap("bloodliquid_3dbtn");
            Assert.StartsWith("血液：", Text("Detail_Content"));
            App.Do("click BackToMainBtn");
            App.Frames(2);
            Assert.Equal(0, Level());

            // At level 0, back does nothing in the scene; the header's detail button asks for the host's page.
            App.Do("OnCommonBackBtnClicked 1");
            // Back at level 0 brings up the header, so the test waits for its detail button.
            App.Until(() => GameObject.Find("DetailBtn") != null, "the header");
            App.Do("click DetailBtn");
            Assert.True(Called("ShowManBingGuanLi"));
        }

        [Fact]
        public void B3_FakeModeLocksBloodAndVesselsBehindTheBuyPage()
        {
            Open("gaoxueya:1:39196");
            // In type 1, the vessel and blood 3D buttons show the lock sprite instead of the
            // circle.
            Assert.Equal("lock", Btn("bloodpipe_3dbtn").transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);

            Tap("bloodliquid_3dbtn");
            // A locked button calls the buy page once and leaves the camera at level 0 with no
            // panel opened.
            Assert.Equal(1, App.Calls("ShowBuyServicePage"));
            Assert.Equal(0, Level());
            Assert.Null(GameObject.Find("BloodInfoPanel"));

            // The pressure view stays open; a locked tab leaves it open, and back still returns.
            Tap("bloodpressure_3dbtn");
            Assert.Equal("lock", Btn("btn1_gray").GetComponent<RawImage>().texture.name);
            App.Do("click xueye_btn");
            // The locked tab counts a second buy-page call but keeps level 1 and the pressure
            // text.
            Assert.Equal(2, App.Calls("ShowBuyServicePage"));
            Assert.Equal(1, Level());
            Assert.StartsWith("血压：", Text("Detail_Content"));
            App.Do("OnCommonBackBtnClicked 1");
            App.Frames(2);
            Assert.Null(GameObject.Find("BloodInfoPanel"));
            Assert.True(Btn("bloodpressure_3dbtn").activeSelf);

            // Type 1: the header's detail button does not call the host.
            App.Until(() => GameObject.Find("DetailBtn") != null, "the header");
            App.Do("click DetailBtn");
            // Type 1 keeps the detail button local, as in the glucose sample mode.
            Assert.False(Called("ShowManBingGuanLi"));
        }
    }
}
