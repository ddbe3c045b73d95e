/*
 * Covers the glucose scene through host commands. Enter boots a fresh app, signs in, optionally
 * switches to a family member, sends ChangeScene gaoxuetang with the type, and returns only after
 * both the finish call and the gauge's log line. The gauge maps glucose piecewise onto a
 * 298.2-long track, with 3.8, 6.1, 6.9 and 30 at 53.9, 160, 203.3 and 298.2, and the slider value
 * is that position divided by 298.2. Complications are checked through the _EffectsSpeed float on
 * each icon's material and on its _title twin, and the blood through its particle emission rate.
 */
using System.Globalization;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>S1 the glucose scene (ChangeScene gaoxuetang:type): reading, gauge, complication icons, slider, detail.</summary>
    [Collection("App")]
    public class GlucoseTests
    {
        /// <summary>
        /// The five chronic icons always share one level, as do the two acute ones.
        /// </summary>
        static readonly string[] Chronic = { "dongMaiYingHua", "shenJingBingBian", "tangNiaoBingShenBing", "tangNiaoBingZu", "shiWangMoBingBian" };
        static readonly string[] Acute = { "touYun", "xinJi" };

        /// <summary>Signs in (optionally as a family member), enters the scene and waits for the gauge to take the reading.</summary>
        static void Enter(string token, string type = "0", string family = null)
        {
            App.Start();
            // The baseline is taken after App.Start, so GlucoseRequests sees only what signing in
            // and the scene asked for.
            requestsBefore = HostShell.Backend.RequestLog.Count;
            App.Do($"GetUTAndAgent {token}:agent:400");
            // The family code is set before the scene opens, so the first reading request already
            // carries it.
            if (family != null) App.Do($"UpdateUnityInfo {family}:本人");
            App.Do("ChangeScene gaoxuetang:" + type);
            App.Until(() => App.HostCalls.Any(c => c.Method == "OnSceneFinish"), "the scene's finish call");
            // The finish call can come before the reading, so both are awaited; the two extra
            // frames let the icons follow it.
            App.Until(() => App.Log.ToString().Contains("设定当前血糖值"), "the reading on the gauge");
            App.Frames(2);
        }

        static int requestsBefore;
        /// <summary>The glucose requests the backend got since Enter.</summary>
        static string[] GlucoseRequests() => HostShell.Backend.RequestLog.Skip(requestsBefore).Where(l => l.StartsWith("GET /api/medical/attribute")).ToArray();

        static Slider Gauge(string name) => GameObject.Find(name).GetComponent<Slider>();
        static GameObject Model(string name) => SearchObject.FindChild(GameObject.Find("modelroot_HighSuger").transform, name).gameObject;
        static float Speed(string name) => Model(name).GetComponent<MeshRenderer>().sharedMaterial.GetFloat("_EffectsSpeed");

        /// <summary>Each complication and its title at the given level.</summary>
        static void AssertIcons(float chronic, float acute)
        {
            // The name is part of the tuple, so a failure shows which icon was wrong.
            foreach (var n in Chronic) Assert.Equal((n, chronic, chronic), (n, Speed(n), Speed(n + "_title")));
            foreach (var n in Acute) Assert.Equal((n, acute, acute), (n, Speed(n), Speed(n + "_title")));
        }

        static float Particles() => Model("BlooSugar").GetComponent<ParticleSystem>().emission.rateOverTime.constant;

        /// <summary>The user drags the what-if handle, then lets go and it eases back to the reading.</summary>
        static void SlideAndSettle(float to)
        {
            // Invariant culture keeps the decimal point a dot under any locale, so the command
            // parses.
            App.Do("slide MoveSugerValSlider " + to.ToString(CultureInfo.InvariantCulture));
            App.Until(() => Mathf.Abs(Gauge("MoveSugerValSlider").value - Gauge("CurSugerValSlider").value) < 0.001f, "the handle back at the reading");
            App.Frames(2);
        }

        [Fact]
        public void SceneShowsTheUsersHeaderAndGlucoseAndLightsTheIconsOfItsBand()
        {
            Enter("YOUR_USER_TOKEN_1");

            // With no family member set, the request ends with an empty family value.
            Assert.Equal("GET /api/medical/attribute?code=fbg ut=YOUR_USER_TOKEN_1 family=", Assert.Single(GlucoseRequests()));
            Assert.Equal("Zhang Wei", GameObject.Find("HighSuger_UILayer4/Icon_HighSuger/Icon/UserName").GetComponent<Text>().text);
            // Any Awake call is filtered out, leaving exactly the title and the finish handover
            // with scene id 4.
            Assert.Equal(new[] { "ShowTopBarTitle(高血糖)", "OnSceneFinish(4)" }, App.HostCalls.Select(c => c.ToString()).Where(c => c != "Awake()"));
            // 7.5 lies in the top band (6.9 to 30) of the 298.2-long gauge, which starts at 203.3.
            float expected = (203.3f + (298.2f - 203.3f) * (7.5f - 6.9f) / (30f - 6.9f)) / 298.2f;
            // 203.3 + 94.9·0.6/23.1 ≈ 205.77, divided by 298.2 ≈ 0.690, checked to four decimals,
            // for both the reading and the what-if handle.
            Assert.Equal(expected, Gauge("CurSugerValSlider").value, 4);
            Assert.Equal(expected, Gauge("MoveSugerValSlider").value, 4);
            // The top band lights every chronic icon fully, leaves the acute ones dark and sets
            // the particle rate to 15.
            AssertIcons(chronic: 1f, acute: 0f);
            Assert.Equal(15f, Particles());
            // The progress panel closes only after the model and the reading are both in.
            App.Until(() => GameObject.Find("HighSuger_UILayer4/ProgressPanel") == null, "the progress panel closing after both steps");

            App.Do("click DetailBtn");
            Assert.Equal("ShowManBingGuanLi()", App.HostCalls.Last().ToString());
            App.Do("OnCommonBackBtnClicked 4");
            Assert.Contains("返回按钮被按下", App.Log.ToString());

            // The loader's lock is released: the next scene code is accepted.
            App.Do("ChangeScene individual");
            // Refusals counts the loader's refusal lines in the log, so zero means the lock was
            // released.
            Assert.Equal(0, App.Refusals());
        }

        [Fact]
        public void SliderDrivesTheIconsThenSpringsBackAndATappedRingIconOpensItsDetail()
        {
            Enter("YOUR_USER_TOKEN_1");

            // 0.6 on the gauge is 6.45, in the 6.1 to 6.9 band.
            App.Do("slide MoveSugerValSlider 0.6");
            AssertIcons(chronic: 0.3f, acute: 0f);
            Assert.Equal(13f, Particles());
            // 0.05·298.2 ≈ 14.9 is below 53.9, that is below 3.8, so only the acute icons light.
            App.Do("slide MoveSugerValSlider 0.05");
            AssertIcons(chronic: 0f, acute: 1f);
            App.Until(() => Mathf.Abs(Gauge("MoveSugerValSlider").value - Gauge("CurSugerValSlider").value) < 0.001f, "the handle back at the reading");
            App.Frames(2);
            AssertIcons(chronic: 1f, acute: 0f);
            Assert.Equal(15f, Particles());

            foreach (var (icon, title) in new[] { ("touYun", "头晕"), ("tangNiaoBingZu", "糖尿病足") })
            {
                // The icon's world position is projected to the screen point the finger taps.
                var p = Camera.main.WorldToScreenPoint(Model(icon).transform.position);
                App.Do($"tap {p.x.ToString(CultureInfo.InvariantCulture)} {p.y.ToString(CultureInfo.InvariantCulture)}");
                App.Fingered();
                Assert.Equal(title, GameObject.Find("HighSuger_UILayer4/HighSugerDiseaseShowPanel/Title").GetComponent<Text>().text);
                // The tapped icon must be back at its normal scale once the finger frames have
                // run.
                Assert.Equal(Vector3.one, Model(icon).transform.localScale);
            }
            // A tap beside the ring opens nothing new.
            GameObject.Find("HighSuger_UILayer4/HighSugerDiseaseShowPanel/Title").GetComponent<Text>().text = "";
            // The title was cleared just above, so any panel opened by this tap would overwrite
            // it.
            App.Do("tap 540 960");
            App.Fingered();
            Assert.Equal("", GameObject.Find("HighSuger_UILayer4/HighSugerDiseaseShowPanel/Title").GetComponent<Text>().text);
        }

        [Fact]
        public void FamilyMembersLowReadingLightsDizzinessAndPalpitationsAndKeepsThemAfterADrag()
        {
            Enter("YOUR_USER_TOKEN_1", family: "F001");
            Assert.Equal("GET /api/medical/attribute?code=fbg ut=YOUR_USER_TOKEN_1 family=F001", Assert.Single(GlucoseRequests()));
            // The member's low reading, 3.5, lights only the acute icons.
            AssertIcons(chronic: 0f, acute: 1f);
            // The gauge's handle and its reading back must agree: 3.5 springs back to 3.5, not into the next band.
            SlideAndSettle(0.9f);
            AssertIcons(chronic: 0f, acute: 1f);
        }

        [Fact]
        public void ReadingOnTheTopEdgeOfTheNormalBandLightsNothing()
        {
            // 6.1 is still normal, but its gauge position reads back a hair above 6.1: the icons must follow the
            // reading itself, once both the model and the reading are in.
            Enter("YOUR_USER_TOKEN_1", family: "F002");
            // With reading 6.1, all icons stay dark only if they follow the reading rather than
            // the value read back from the gauge.
            AssertIcons(chronic: 0f, acute: 0f);
        }

        [Fact]
        public void NoReadingOnRecordFallsBackToFourWithoutAToast()
        {
            // This user has no glucose reading on record, so the scene logs its default-data line.
            Enter("tok-alice");
            Assert.Equal("GET /api/medical/attribute?code=fbg ut=tok-alice family=", Assert.Single(GlucoseRequests()));
            Assert.Contains("使用默认数据", App.Log.ToString());
            // 4 lies in the 3.8 to 6.1 band: 53.9 + 106.1·0.2/2.3 ≈ 63.13, divided by 298.2 ≈
            // 0.212.
            Assert.Equal((53.9f + (160f - 53.9f) * (4f - 3.8f) / (6.1f - 3.8f)) / 298.2f, Gauge("CurSugerValSlider").value, 4);
            AssertIcons(chronic: 0f, acute: 0f);
            // The fallback shows no toast, unlike the blood-pressure scene's failed reading.
            Assert.Null(GameObject.Find("Global_UILayer_0/ToastWindow(Clone)"));
        }

        [Fact]
        public void SampleModeShowsFourWithoutAskingTheBackendAndTheDetailButtonStaysLocal()
        {
            Enter("YOUR_USER_TOKEN_1", type: "1");
            // Type 1 uses the sample value 4 and sends no glucose request at all.
            Assert.Empty(GlucoseRequests());
            Assert.True(GameObject.Find("Icon_HighSuger").transform.Find("ImageDown/Image").gameObject.activeSelf, "type 1 keeps the prefab's image");
            AssertIcons(chronic: 0f, acute: 0f);
            App.Do("click DetailBtn");
            // In type 1, the detail button never calls the host's page.
            Assert.DoesNotContain(App.HostCalls, c => c.Method == "ShowManBingGuanLi");
        }

        [Fact]
        public void ReenteringTheSceneReusesTheDownloadedBundle()
        {
            Enter("YOUR_USER_TOKEN_2");
            AssertIcons(chronic: 0.3f, acute: 0f);
            // Counts bundle downloads since Enter. Re-entering the scene must leave the count at
            // 1.
            int Downloads() => HostShell.Backend.RequestLog.Skip(requestsBefore).Count(l => l.StartsWith("GET /files/bundles/hyperglycemia"));
            Assert.Equal(1, Downloads());
            App.Do("ChangeScene gaoxuetang:0");
            App.Until(() => App.Calls("OnSceneFinish") == 2, "the second finish call");
            // A split length of 3 means the gauge line has been logged a second time.
            App.Until(() => App.Log.ToString().Split("设定当前血糖值").Length == 3, "the second reading");
            App.Frames(2);
            Assert.Equal(1, Downloads());
            // A single child under the model root means the re-entry replaced the model instead of
            // adding a second one.
            Assert.Single(GameObject.Find("modelroot_HighSuger").transform.Cast<Transform>());
            AssertIcons(chronic: 0.3f, acute: 0f);
        }
    }
}
