using System.IO;
using System.Linq;
using Host;
using Loxodon.Framework.Messaging;
using Server;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>P1–P4: the anatomy atlas viewer (PediaViewer); M1–M2: the acupoint viewer (CMedViewer). Entered as the host app and the Global debug panel do.</summary>
    [Collection("App")]
    public class PediaTests
    {
        // The viewer's camera settles at (0,0,-5) facing +z, so 1 world unit is about 333 px around the screen centre.
        const string Heart = "540 960", Lung = "872 960", Skull = "540 1292", Rib = "540 627", Stomach = "207 960", Nothing = "100 1800";

        static string Cache => Path.Combine(Application.persistentDataPath, AssetBundleManager.ABCachePathName);

        /// <summary>A fresh start (keeping the persistent folder when one is given), signed in as the first test user.</summary>
        static void Start(string persistent = null)
        {
            if (persistent == null) App.Start();
            else { App.Reset(); HostShell.Boot(persistent); }
            StatBackupManager.StatStack.Clear();   // the undo stack is static app state an earlier test leaves
            App.Do("GetUTAndAgent YOUR_USER_TOKEN_1:agent:400");
        }

        /// <summary>The host app's part: it puts bundles into the cache as the backend sends them.</summary>
        static void FillCache(params string[] codes)
        {
            Directory.CreateDirectory(Cache);
            foreach (var c in codes)
                File.WriteAllBytes(Path.Combine(Cache, c), BackendServer.EncryptBundle(File.ReadAllBytes(Path.Combine(BackendServer.FindDataDir(), "bundles", c + ".json"))));
        }

        static int Finished(string code) => App.HostCalls.Count(c => c.Method == "OnSceneFinish" && (string)c.Args[0] == code);

        static void Enter(string code, string finish = "0")
        {
            int before = Finished(finish);
            App.Do("ChangeScene " + code);
            App.Until(() => Finished(finish) > before, "OnSceneFinish " + finish);
            App.Frames(2);
        }

        static GameObject Part(string name) => Object.FindObjectsOfType<MeshRenderer>(true).Select(r => r.gameObject).SingleOrDefault(g => g.name == name);
        /// <summary>The part's first material, by its art name (the placeholder's path end, without " (Instance)").</summary>
        static string Mtr(string name)
        {
            string n = Part(name).GetComponent<Renderer>().sharedMaterial.name.Replace(" (Instance)", "");
            return n.Substring(n.LastIndexOf('/') + 1);
        }

        static string Tap(string at, string cmd = "tap", string method = "SendMessage")
        {
            int before = App.HostCalls.Count;
            App.Do(cmd + " " + at);
            App.Fingered(15);   // past the double-tap time, so the next tap is a tap of its own
            return App.HostCalls.Skip(before).LastOrDefault(c => c.Method == method)?.Args[0] as string;
        }

        [Fact]
        public void P1_ViewerDownloadsTheBundlesWhenAskedAndLoadsThemFromTheCacheOtherwise()
        {
            Start();
            string persistent = Application.persistentDataPath;
            int downloads0 = HostShell.Backend.RequestLog.Count(l => l.StartsWith("GET /files/bundles/"));
            App.Do("toggle UseDownloadT on");
            App.Do("type PediaAIn SA0101003,SA0200004");
            App.Do("type PediaAInVer 1");
            App.Do("click P_EnterPedia");
            App.Until(() => GameObject.Find("LoadScrollbarDown") != null, "the progress bar");
            App.Until(() => Finished("0") == 1, "OnSceneFinish 0");
            App.Frames(2);

            Assert.Contains(App.HostCalls, c => c.Method == "SendJsonAddr" && ((string)c.Args[0]).EndsWith("DataFiles/Pedia.json"));
            Assert.Equal(new[] { "01-SA0101003", "01-SA0200004", "02-SA0101003" }, Directory.GetFiles(Cache).Select(Path.GetFileName).OrderBy(x => x));
            Assert.Equal(3, HostShell.Backend.RequestLog.Count(l => l.StartsWith("GET /files/bundles/")) - downloads0);
            Assert.Null(GameObject.Find("PediaLoadProgress"));
            // The models are under AllModelRoot, set from the atlas model list: a part not listed is hidden,
            // canOperate 0 turns the collider off, isTransparent 1 gives the transparent material.
            Assert.Equal("AllModelRoot", Part("Heart").transform.parent.parent.name);
            Assert.Equal((true, true, false), (Part("Heart").activeSelf, Part("Skull").activeSelf, Part("Pericardium").activeSelf));
            Assert.Equal((true, false), (Part("Skull").GetComponent<Collider>().enabled, Part("Rib").GetComponent<Collider>().enabled));
            Assert.Equal(("Unuse_Transparent", "Body"), (Mtr("Lung"), Mtr("Heart")));

            // The next ChangeScene is accepted: the viewer released the loader's lock.
            App.Do("ChangeScene individual");
            Assert.DoesNotContain("场景加载或者卸载正在进行中", App.Log.ToString());

            // The app starts again on the same device: without the toggle the bundles come from the cache (type 03).
            Start(persistent);
            int downloads = HostShell.Backend.RequestLog.Count(l => l.StartsWith("GET /files/bundles/"));
            Enter("pedia:SA0101003,SA0200004:1:03");
            Assert.Equal(downloads, HostShell.Backend.RequestLog.Count(l => l.StartsWith("GET /files/bundles/")));
            Assert.Equal(PediaType.FullBodyPedia, Object.FindObjectOfType<SceneLoader_Pedia>().pediaType);
            Assert.True(Part("Heart").activeInHierarchy && Part("Skull").activeInHierarchy);
        }

        [Fact]
        public void P1_AnUnknownAtlasOrAnEmptyCacheStillFinishesTheScene()
        {
            // An error reply (no such version) closes the bar and tells the host, and the lock is released.
            Start();
            int downloads = HostShell.Backend.RequestLog.Count(l => l.StartsWith("GET /files/bundles/"));
            Enter("pedia:SA0101003:9:01");
            Assert.Null(GameObject.Find("PediaLoadProgress"));
            Assert.Empty(GameObject.Find("AllModelRoot").GetComponentsInChildren<MeshRenderer>());

            // Without the toggle and with nothing in the cache, no bundle loads but the scene still finishes.
            Enter("pedia:SA0200004:1:01");
            Assert.Contains("指定的AB包不存在01-SA0200004", App.Log.ToString());
            Assert.Empty(GameObject.Find("AllModelRoot").GetComponentsInChildren<MeshRenderer>());
            Assert.Equal(downloads, HostShell.Backend.RequestLog.Count(l => l.StartsWith("GET /files/bundles/")));

            // A cached file that is no bundle, or that does not decrypt, is skipped and the scene still finishes.
            Directory.CreateDirectory(Cache);
            File.WriteAllBytes(Path.Combine(Cache, "01-SA0200004"), BackendServer.EncryptBundle(System.Text.Encoding.UTF8.GetBytes("not a bundle")));
            Enter("pedia:SA0200004:1:01");
            File.WriteAllBytes(Path.Combine(Cache, "01-SA0200004"), new byte[] { 1, 2, 3 });
            Enter("pedia:SA0200004:1:01");
            Assert.Empty(GameObject.Find("AllModelRoot").GetComponentsInChildren<MeshRenderer>());

            // Entering again replaces the viewer: the old one's services are gone, so the host hears once.
            int before = Finished("0");
            FillCache("01-SA0200004");
            Enter("pedia:SA0200004:1:01");
            App.Frames(10);
            Assert.Equal(before + 1, Finished("0"));
            Assert.Single(Object.FindObjectsOfType<PediaMainStart>());
        }

        [Fact]
        public void P2_TapSendsThePartsInfoAMissSendsEmptyAndADoubleTapFocuses()
        {
            Start();
            FillCache("01-SA0101003", "02-SA0101003", "01-SA0200004");
            Enter("pedia:SA0101003,SA0200004:1:01");

            Assert.Equal("Heart:心脏:Heart:推动血液循环", Tap(Heart));
            Assert.Equal("Click_HighLight", Mtr("Heart"));
            Assert.Equal("Skull:颅骨:Skull:头部的骨骼", Tap(Skull));
            Assert.Equal(("Body", "Click_HighLight"), (Mtr("Heart"), Mtr("Skull")));
            // A part made transparent by the atlas gets the plain highlight, and its material back on a miss.
            Assert.Equal("Lung:肺:Lung:气体交换", Tap(Lung));
            Assert.Equal("Click_HighLight", Mtr("Lung"));
            // A part whose collider is off cannot be picked, and empty space is a miss: both clear the highlight.
            Assert.Equal("", Tap(Rib));
            Assert.Equal("Unuse_Transparent", Mtr("Lung"));
            Assert.Equal("", Tap(Nothing));

            Tap(Lung, "dbltap");
            App.Frames(5);
            var cam = Camera.main.transform.position;
            // Distance 1 in front of the point hit on the lung's front face (z -0.25).
            Assert.True(Mathf.Abs(cam.x - 1f) < 0.1f && Mathf.Abs(cam.z + 1.25f) < 0.01f, "camera focused on the lung: " + cam);
        }

        [Fact]
        public void P3_DebugPanelHidesIsolatesMakesTransparentUndoesResetsFiltersAndSearches()
        {
            Start();
            FillCache("01-SA0101003", "02-SA0101003", "01-SA0200004");
            Enter("pedia:SA0101003,SA0200004:1:01");
            bool Shown(string n) => Part(n).activeSelf;

            // Nothing selected: the panel's buttons do nothing.
            App.Do("click P_Hide_Btn");
            Assert.True(Shown("Heart"));

            Tap(Heart);
            App.Do("click P_Hide_Btn");
            Assert.False(Shown("Heart"));
            App.Do("click P_Hide_Btn");   // the same hide again undoes it
            Assert.True(Shown("Heart"));
            App.Do("click P_Hide_Btn");
            App.Do("click P_Return_Btn");
            Assert.True(Shown("Heart"));

            Tap(Heart);
            App.Do("click P_Guli_Btn");
            Assert.Equal((true, false, false, false), (Shown("Heart"), Shown("Lung"), Shown("Skull"), Shown("Rib")));
            App.Do("click P_Guli_Btn");   // an isolate on top toggles off
            Assert.True(Shown("Lung") && Shown("Skull") && Shown("Rib"));

            Tap(Heart);
            App.Do("click P_Transparent_Btn");
            Assert.Equal("Click_Transparent", Mtr("Heart"));
            Assert.Equal("Heart:心脏:Heart:推动血液循环", Tap(Heart));
            Assert.Equal("HighLight_Transparent", Mtr("Heart"));
            App.Do("click P_Return_Btn");
            Assert.Equal("Body", Mtr("Heart"));

            App.Do("type P_SystemInput 骨骼系统");
            App.Do("click P_SystemLevel_Btn");   // level 0: both bones are above it
            Assert.Equal((false, false, true), (Shown("Skull"), Shown("Rib"), Shown("Heart")));
            App.Do("click P_SystemLevel_Btn");   // level 1
            Assert.Equal((true, false, "1"), (Shown("Skull"), Shown("Rib"), GameObject.Find("P_LevelInput").GetComponent<UnityEngine.UI.InputField>().text));

            int hidden = App.HostCalls.Count(c => c.Method == "SendMessage" && (string)c.Args[0] == "");
            App.Do("click P_Reset_Btn");
            Assert.True(Shown("Skull") && Shown("Rib"));
            Assert.Equal(hidden + 1, App.HostCalls.Count(c => c.Method == "SendMessage" && (string)c.Args[0] == ""));

            App.Do("click P_Part_Btn");   // lo_00: only the skull
            Assert.Equal((true, false, false, false), (Shown("Skull"), Shown("Rib"), Shown("Heart"), Shown("Lung")));
            App.Do("click P_Reset_Btn");

            App.Do("type P_ModelName Lung");
            App.Do("click P_Search_Btn");
            App.Frames(5);
            Assert.Equal((true, false, false), (Shown("Lung"), Shown("Heart"), Shown("Skull")));
            Assert.True(Mathf.Abs(Camera.main.transform.position.x - 1f) < 0.01f, "camera focused on the lung");
            App.Do("click P_Return_Btn");
            Assert.True(Shown("Heart") && Shown("Skull"));

            string back = null;
            using (MessageManager.getInstance().Subscribe<CommonBackBtnClickedMessage>(m => back = m.type))
                App.Do("click P_ChangeScene_Btn");
            Assert.Equal("2", back);
        }

        [Fact]
        public void P4_AnAtlasAddedAtRunTimeJoinsTheModelsOnce()
        {
            Start();
            FillCache("01-SA0101003", "02-SA0101003", "01-SA0200004", "01-SA0200009");
            Enter("pedia:SA0101003,SA0200004:1:01");
            Assert.Null(Part("Stomach"));

            // SA0200009 has no arts bundle: its model bundle still loads.
            App.Do("click P_LoadAtlasAdditive_Btn");
            App.Until(() => Part("Stomach") != null, "the added atlas's models");
            App.Frames(2);
            Assert.Equal("AllModelRoot", Part("Stomach").transform.parent.parent.name);
            Assert.Equal("Stomach:胃:Stomach:消化食物", Tap(Stomach));

            // The loader's own atlases and one already added are not requested again.
            int requests = HostShell.Backend.RequestLog.Count(l => l.StartsWith("GET /api/atlas/detail"));
            App.Do("click P_LoadAtlasAdditive_Btn");
            App.Do("click P_LoadAtlasSA0101003_Btn");
            App.Frames(10);
            Assert.Equal(requests, HostShell.Backend.RequestLog.Count(l => l.StartsWith("GET /api/atlas/detail")));
            Assert.Single(Object.FindObjectsOfType<MeshRenderer>(true), r => r.name == "Stomach");
        }

        // The acupoint viewer's bronze figure: LI4 above the centre, ST36 below it, the meridian LI in front of LI4.
        const string LI4 = "540 1292", ST36 = "540 627";

        [Fact]
        public void M1_AcupointViewerLabelsTheAcupointsAndTurnsTheMeridiansCollidersOff()
        {
            Start();
            App.Do("toggle UseDownloadT on");
            App.Do("type PediaAInZ ZY0100001");
            App.Do("type PediaAInVerZ 1");
            App.Do("click P_EnterPediaZ");
            App.Until(() => Finished("1") == 1, "OnSceneFinish 1");
            App.Frames(2);

            Assert.Contains(App.HostCalls, c => c.Method == "SendJsonAddrZhongYi" && ((string)c.Args[0]).EndsWith("DataFiles/Acupoint.json"));
            Assert.True(File.Exists(Path.Combine(Cache, "03-ZY0100001")));
            Assert.Null(GameObject.Find("PediaLoadProgress"));
            string Label(string iso) => Part(iso).transform.Find(iso + "_chname").GetChild(0).GetComponent<UnityEngine.UI.Text>().text;
            Assert.Equal(("合谷", "足三里"), (Label("LI4"), Label("ST36")));
            Assert.Null(Part("LI").transform.Find("LI_chname"));
            Assert.Equal((false, true), (Part("LI").GetComponent<Collider>().enabled, Part("LI4").GetComponent<Collider>().enabled));

            App.Do("ChangeScene individual");
            Assert.DoesNotContain("场景加载或者卸载正在进行中", App.Log.ToString());
        }

        [Fact]
        public void M2_AcupointTapSearchMeridianToggleAndBack()
        {
            Start();
            FillCache("03-ZY0100001");
            Enter("pedia:ZY0100001:1:02", "1");

            // The meridian in front of LI4 lets the tap through.
            Assert.Equal("LI4:Hegu:合谷:手背第一二掌骨间:头痛齿痛:直刺0.5寸", Tap(LI4, method: "SendMessageZhongYi"));
            Assert.Equal("Acua_HighLight", Mtr("LI4"));
            Assert.Equal("ST36:Zusanli:足三里:犊鼻下三寸:胃痛呕吐:直刺1寸", Tap(ST36, method: "SendMessageZhongYi"));
            Assert.Equal(("Bronze", "Acua_HighLight"), (Mtr("LI4"), Mtr("ST36")));
            Assert.Equal("", Tap(Nothing, method: "SendMessageZhongYi"));
            Assert.Equal("Bronze", Mtr("ST36"));

            App.Do("type P_AcuPointName LI4");
            App.Do("click P_SearchAcu");
            App.Frames(5);
            Assert.Equal("LI4:Hegu:合谷:手背第一二掌骨间:头痛齿痛:直刺0.5寸", App.HostCalls.Last(c => c.Method == "SendMessageZhongYi").Args[0]);
            Assert.Equal("Acua_HighLight", Mtr("LI4"));
            var cam = Camera.main.transform.position;
            // Distance 1 from LI4, at the acupoint's yaw + 180 (the figure faces +z), so from behind this unrotated node.
            Assert.True(Mathf.Abs(cam.y - 1f) < 0.01f && Mathf.Abs(cam.z - 1f) < 0.01f, "camera 1 from LI4: " + cam);

            App.Do("click P_ToggleShow");
            Assert.False(Part("LI").GetComponent<Renderer>().enabled);
            App.Do("click P_ToggleShow");
            Assert.True(Part("LI").GetComponent<Renderer>().enabled);

            App.Do("click P_ReturnToMain");
            Assert.Equal("IndividualMain", Object.FindObjectOfType<SceneLoader_IndividualMain>().m_CurrentSceneName);
            Assert.DoesNotContain("场景加载或者卸载正在进行中", App.Log.ToString());
        }
    }
}
