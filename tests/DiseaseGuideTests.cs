/*
 * Drives the pain guide as the host would: each test boots a new app, signs in with a token,
 * switches to the guide scene and waits until it is loaded and still before tapping regions,
 * pressing buttons or sending host commands. Checks read three sources: calls made to the host,
 * requests the backend received since sign-in, and the guide's model and UI found by object name.
 * Enter must run first in each test, because it sets the request offset that Requests uses, and
 * every tap is followed by Settle so the camera has stopped before the next world-to-screen
 * conversion.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using Host;
using Loxodon.Framework.Messaging;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The pain guide ("natengdianna"): D1 the guide opens, D2 using it, D3 its debug panel.</summary>
    [Collection("App")]
    public class DiseaseGuideTests
    {
        /// <summary>
        /// The backend is started once for the whole collection and its request log keeps growing,
        /// so each test remembers where its own requests begin.
        /// </summary>
        static int requestsBefore;

        /// <summary>Signs in, enters the guide and waits until it is loaded, its progress panel gone and the camera settled.</summary>
        static void Enter(string token)
        {
            // Each start clears the app's static state and boots in a new GUID-named temp folder.
            App.Start();
            requestsBefore = HostShell.Backend.RequestLog.Count;
            // The token and the 400 reach the backend as the ut and appversion query values, as
            // the first test checks.
            App.Do("GetUTAndAgent " + token + ":agent:400");
            App.Do("ChangeScene natengdianna");
            // Host calls were cleared by App.Start, so a count of one is this load's finish.
            App.Until(() => Calls("OnSceneFinish").Length == 1, "the guide to load");
            // Transform.Find returns null once the panel is gone from the top layer.
            App.Until(() => GameObject.Find("DGuide_Layer_Top").transform.Find("ProgressPanel") == null, "the progress panel to close");
            Settle();
        }

        /// <summary>
        /// Three seconds of frames; at a FrameTime of 1/60 that is 180 frames, the cast dropping
        /// any fraction.
        /// </summary>
        static void Settle() => App.Frames((int)(3f / Engine.FrameTime));

        /// <summary>
        /// Each call's arguments are joined with ':', so a call with body and head reads
        /// "body:head".
        /// </summary>
        static string[] Calls(string method) => App.HostCalls.Where(c => c.Method == method).Select(c => string.Join(":", c.Args)).ToArray();
        /// <summary>
        /// Skips requests logged before Enter, so counts hold only this test's traffic.
        /// </summary>
        static string[] Requests() => HostShell.Backend.RequestLog.Skip(requestsBefore).ToArray();
        /// <summary>
        /// The guide model is taken as the root's first child; after a rebuild the test checks
        /// there is exactly one.
        /// </summary>
        static Transform Model() => GameObject.Find("modelroot_dguide").transform.GetChild(0);
        static Transform Region(string name) => SearchObject.FindChild(SearchObject.FindChild(Model(), "collider"), name);
        /// <summary>
        /// A region counts as tappable when its MeshCollider is enabled, since only enabled
        /// colliders can be hit.
        /// </summary>
        static bool Tappable(string name) => Region(name).GetComponent<MeshCollider>().enabled;
        static int Level() => ContextToolsForDiseaseGuide.getModule<IHotAreaModelManager>().getCurrentLeve();
        static GameObject MainUI() => GameObject.Find("DGuide_Layer_Top").transform.Find("mainUI").gameObject;
        static string Header(string path) => MainUI().transform.Find("Icon_Pain/" + path).GetComponent<Text>().text;

        /// <summary>The finger taps where the point shows on screen now, then the camera settles.</summary>
        static void Tap(Vector3 world)
        {
            var p = Camera.main.WorldToScreenPoint(world);
            // Invariant culture and the 0 format give whole pixel numbers with no decimal comma,
            // e.g. "tap 540 900".
            App.Do(string.Format(CultureInfo.InvariantCulture, "tap {0:0} {1:0}", p.x, p.y));
            App.Fingered();
            Settle();
        }

        /// <summary>
        /// Aims at the centre of the region's renderer bounds.
        /// </summary>
        static void Tap(string region) => Tap(Region(region).GetComponent<Renderer>().bounds.center);

        static void AssertCamera(Vector3 position, Vector3 forward)
        {
            var cam = Camera.main.transform;
            // Position and viewing direction are each allowed 0.05 of error.
            Assert.True(Vector3.Distance(cam.position, position) < 0.05f, "camera at " + cam.position + ", expected " + position);
            Assert.True(Vector3.Distance(cam.forward, forward) < 0.05f, "camera looks along " + cam.forward + ", expected " + forward);
        }

        [Fact]
        public void GuideOpensWithTheBundleForTheUsersGenderAndReleasesTheLoader()
        {
            Enter("YOUR_USER_TOKEN_1");
            // The male guide code is asked for with the app version and the user's token.
            Assert.Contains(Requests(), r => r.StartsWith("GET /api/model/individual?code=lefthand-diseaseguide-male&appversion=400") && r.Contains("ut=YOUR_USER_TOKEN_1"));
            Assert.Contains(Requests(), r => r.StartsWith("GET /files/bundles/lefthand-diseaseguide-male"));
            Assert.Equal("dguide_male", Model().name);
            Assert.Equal(new[] { "3" }, Calls("OnSceneFinish"));
            Assert.Contains("哪疼点哪-AI自诊", Calls("ShowTopBarTitle"));
            // The tree's first level is tappable; the whole-body region and the sub-areas are not.
            Assert.Equal((true, true, true, false, false), (Tappable("head"), Tappable("chest"), Tappable("abdomen"), Tappable("全身部位"), Tappable("upperbelly")));
            Assert.Equal("Zhang Wei", Header("Icon/UserName"));
            Assert.Equal("本人", Header("ImageBlue/Text"));
            AssertCamera(new Vector3(0, 1, -2), Vector3.forward);

            // The loader's lock is released: the next scene change is taken.
            App.Do("ChangeScene individual");
            // No refusal was logged, so the guide's load left the scene changer free.
            Assert.DoesNotContain("场景加载或者卸载正在进行中", App.Log.ToString());
        }

        [Fact]
        public void TapsOpenSubAreasOrTellTheHostByTheNodeTypeAndBackReturnsToTheFirstLevel()
        {
            Enter("YOUR_USER_TOKEN_1");

            // Symptoms below the region: the camera goes to its mark and the host is told "parent:node".
            Tap("head");
            Assert.Equal(new[] { "body:head" }, Calls("OnDguidBodyClick"));
            Assert.Equal("头部", Calls("ShowTopBarTitle").Last());
            // The camera moves nearer and higher, to (0, 1.65, -1), and the level becomes 1.
            AssertCamera(new Vector3(0, 1.65f, -1), Vector3.forward);
            Assert.Equal(1, Level());

            App.Do("OnCommonBackBtnClicked 0");
            Settle();
            Assert.Equal((0, "哪疼点哪-AI自诊"), (Level(), Calls("ShowTopBarTitle").Last()));
            // Back returns to level 0 with the camera at z -3, not the -2 it had on entry.
            AssertCamera(new Vector3(0, 1, -3), Vector3.forward);
            // Back sets the regions up again; each keeps one blink.
            Assert.All(SearchObject.FindChild(Model(), "collider").GetComponentsInChildren<MeshFilter>(true), f => Assert.Single(f.GetComponents<BodyColliderBlink>()));

            // Sub-areas below the region: they become tappable, the others not, and the main UI hides.
            Tap("abdomen");
            // Opening sub-areas does not tell the host, so only the head call is there.
            Assert.Single(Calls("OnDguidBodyClick"));
            Assert.Equal(("腹部", 1, false), (Calls("ShowTopBarTitle").Last(), Level(), MainUI().activeSelf));
            // Only the abdomen's sub-areas take taps now; the abdomen itself and the other
            // first-level regions do not.
            Assert.Equal((true, true, false, false), (Tappable("upperbelly"), Tappable("lowerbelly"), Tappable("abdomen"), Tappable("head")));
            Tap("upperbelly");
            Assert.Equal("abdomen:upperbelly", Calls("OnDguidBodyClick").Last());

            App.Do("OnCommonBackBtnClicked 0");
            Settle();
            Assert.Equal((0, true), (Level(), MainUI().activeSelf));
            Assert.Equal((true, true, false), (Tappable("head"), Tappable("abdomen"), Tappable("upperbelly")));
            // At the first level, back does nothing.
            int titles = Calls("ShowTopBarTitle").Length;
            App.Do("OnCommonBackBtnClicked 0");
            // No new title means back at level 0 did nothing.
            Assert.Equal(titles, Calls("ShowTopBarTitle").Length);

            // Categories below the region are told to the host as well.
            Tap("chest");
            Assert.Equal("body:chest", Calls("OnDguidBodyClick").Last());
            App.Do("OnCommonBackBtnClicked 0");
            Settle();

            // Where only the whole-body region lies (the legs), a tap picks nothing.
            int told = Calls("OnDguidBodyClick").Length;
            // A point 0.4 up the model's local y, where no first-level region lies; nothing is
            // told and the level stays 0.
            Tap(Model().TransformPoint(new Vector3(0, 0.4f, 0)));
            Assert.Equal((told, 0), (Calls("OnDguidBodyClick").Length, Level()));
        }

        [Fact]
        public void MainUIButtonsMoveTheCameraPickTheWholeBodyAndAskForTheFamily()
        {
            Enter("YOUR_USER_TOKEN_1");
            App.Do("click PosBtn2");
            Settle();
            // Each position button puts the camera 2 units from the body's centre and facing it.
            AssertCamera(new Vector3(0, 1, 2), Vector3.back);
            App.Do("click PosBtn3");
            Settle();
            AssertCamera(new Vector3(2, 1, 0), Vector3.left);
            App.Do("click PosBtn1");
            Settle();
            AssertCamera(new Vector3(0, 1, -2), Vector3.forward);

            App.Do("click WholeBtn");
            // The whole-body button sends the region the taps cannot reach.
            Assert.Equal(new[] { "body:全身部位" }, Calls("OnDguidBodyClick"));
            App.Do("click FamilyBtn");
            Assert.Single(Calls("OnIconClick"));
        }

        [Fact]
        public void FamilySwitchRebuildsTheGuideForTheMemberAndReentryKeepsIt()
        {
            Enter("YOUR_USER_TOKEN_1");
            App.Do("UpdateUnityInfo F001:2");
            // The count reaches 2 because the first load's finish is still in the list.
            App.Until(() => Calls("OnSceneFinish").Length == 2, "the rebuild");
            Settle();
            // With F001:2 the request asks for the female code and carries family=F001.
            Assert.Contains(Requests(), r => r.StartsWith("GET /api/model/individual?code=lefthand-diseaseguide-female") && r.Contains("family=F001"));
            Assert.Equal("dguide_female", Model().name);
            // The old model is removed, not kept beside the new one.
            Assert.Equal(1, GameObject.Find("modelroot_dguide").transform.childCount);
            Assert.Equal(("Li Na", "配偶"), (Header("Icon/UserName"), Header("ImageBlue/Text")));
            // The rebuild leaves one mainUI, not a second copy.
            Assert.Single(GameObject.Find("DGuide_Layer_Top").transform.Cast<Transform>(), t => t.name == "mainUI");
            Tap("head");
            Assert.Equal(new[] { "body:head" }, Calls("OnDguidBodyClick"));

            // Re-entering with the same member keeps the scene: the host is told it is ready, nothing reloads.
            int requests = Requests().Length;
            App.Do("ChangeScene natengdianna");
            Settle();
            Assert.Equal(3, Calls("OnSceneFinish").Length);
            // No request was made when the same member came back to the scene.
            Assert.Equal(requests, Requests().Length);
        }

        [Fact]
        public void RefreshToTheSameGenderReusesTheDownloadedBundle()
        {
            Enter("YOUR_USER_TOKEN_1");
            App.Do("UpdateUnityInfo F002:1");
            App.Until(() => Calls("OnSceneFinish").Length == 2, "the rebuild");
            Settle();
            // The saved version matches the server's, so only the info is asked for and the file is not fetched again.
            Assert.Equal(2, Requests().Count(r => r.StartsWith("GET /api/model/individual?code=lefthand-diseaseguide-male")));
            Assert.Single(Requests(), r => r.StartsWith("GET /files/bundles/"));
            Assert.Equal("dguide_male", Model().name);
            Assert.Equal("Zhang Hao", Header("Icon/UserName"));
        }

        [Fact]
        public void DebugPanelGoesBackAndRefreshes()
        {
            Enter("YOUR_USER_TOKEN_1");
            Assert.NotNull(GameObject.Find("DGuide_Layer_Debug").transform.Find("DGuide_TestPanel"));
            Tap("abdomen");
            // The debug back button goes straight to level 0 from a sub-area.
            App.Do("click DGuideBackToMainBtn");
            Assert.Equal((0, "哪疼点哪-AI自诊"), (Level(), Calls("ShowTopBarTitle").Last()));

            int profiles = Requests().Count(r => r.StartsWith("GET /api/user/info"));
            App.Do("click DGuideRefresh");
            App.Until(() => Calls("OnSceneFinish").Length == 2, "the rebuild");
            // A refresh asks for the user info once more and rebuilds the scene.
            Assert.Equal(profiles + 1, Requests().Count(r => r.StartsWith("GET /api/user/info")));
        }
    }
}
