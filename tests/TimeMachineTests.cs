using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>T1 the time-machine scene (ChangeScene timemachine): info card, bundle download, model load, host told.</summary>
    [Collection("App")]
    public class TimeMachineTests
    {
        static string[] Calls() => App.HostCalls.Select(c => c.ToString()).ToArray();
        static int Finishes() => Calls().Count(c => c == "OnSceneFinish(0000)");
        static int Requests(string start) => HostShell.Backend.RequestLog.Count(l => l.StartsWith("GET /" + start));
        static Transform Layer(string name) => GameObject.Find(name).transform;

        /// <summary>App.Start, and signed in.</summary>
        static void SignedIn()
        {
            App.Start();
            App.Do("GetUTAndAgent YOUR_USER_TOKEN_1:agent:400");
        }

        /// <summary>Enters the scene and runs frames until the host is told it finished (the entry's own OnSceneFinish).</summary>
        static void Enter()
        {
            int before = Finishes();
            App.Do("ChangeScene timemachine");
            App.Until(() => Finishes() > before, "OnSceneFinish of the time machine");
        }

        [Fact]
        public void OpensWithTheInfoCardAndTheModelAndTellsTheHost()
        {
            SignedIn();
            App.Do("ChangeScene timemachine");

            App.Until(() => GameObject.Find("TMPlayer_UILayer4") != null && Layer("TMPlayer_UILayer4").Find("ProgressPanel") != null, "the progress panel");
            Assert.Equal("正在为您加载时光机，请稍候...", Layer("TMPlayer_UILayer4").Find("ProgressPanel/LoadingTitle").GetComponent<Text>().text);
            App.Until(() => Finishes() == 1, "OnSceneFinish");
            var calls = Calls();
            Assert.Equal(Array.IndexOf(calls, "ShowTopBarTitle(时光机)") + 1, Array.IndexOf(calls, "OnSceneFinish(0000)"));

            var card = Layer("TMPlayer_UILayer1").Find("DiseaseSimpleInfoPanel");
            string Row(string n) => card.Find(n).GetComponent<Text>().text;
            Assert.Equal(new[] { "约3000元/年", "可逆转", "6-12个月", "95%", "10-20年", "中度" },
                new[] { "CostContent", "RevertContent", "RevertTimeContent", "FiveLiveContent", "ToBedTimeContent", "RateContent" }.Select(Row));
            Assert.NotNull(Layer("TMPlayer_UILayer2").Find("TimeControlSlider"));

            var model = Layer("modelroot_TMPlayer").Find("TimeMachineBody");
            Assert.Equal(3, model.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
            Assert.Equal((Vector3.zero, 180f), (model.localPosition, Mathf.Round(model.localEulerAngles.y)));
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "DigitalBodyAB", "timemachinemodel")));

            // The bar fills and the panel closes by itself; the loader's lock is released.
            App.Until(() => Layer("TMPlayer_UILayer4").Find("ProgressPanel") == null, "the progress panel to close");
            int refused = App.Refusals();
            App.Do("ChangeScene individual");
            Assert.Equal(refused, App.Refusals());
        }

        [Fact]
        public void ReentryRebuildsOnceAndDownloadsOnlyAMissingOrPartialBundle()
        {
            SignedIn();
            int infos = Requests("api/model/individual"), files = Requests("files/bundles/timemachinemodel");
            Enter();
            Assert.Equal((infos + 1, files + 1), (Requests("api/model/individual"), Requests("files/bundles/timemachinemodel")));

            // Same version on the server and the whole file on disk: asked about, not fetched again.
            // The old scene's services are disposed, so their subscriptions do not load and finish twice.
            Enter();
            App.Frames(40);
            Assert.Equal((infos + 2, files + 1), (Requests("api/model/individual"), Requests("files/bundles/timemachinemodel")));
            Assert.Equal(2, Finishes());
            Assert.Single(Layer("modelroot_TMPlayer").Cast<Transform>());
            Assert.Single(Layer("TMPlayer_UILayer1").Cast<Transform>());
            Assert.Single(UnityEngine.Object.FindObjectsOfType<ModelOperation>());

            // A cut-off file (size differs from the saved record) is fetched again.
            string file = Path.Combine(Application.persistentDataPath, "DigitalBodyAB", "timemachinemodel");
            File.WriteAllBytes(file, File.ReadAllBytes(file).Take(10).ToArray());
            Enter();
            Assert.Equal(files + 2, Requests("files/bundles/timemachinemodel"));
            Assert.Equal("TimeMachineBody", Layer("modelroot_TMPlayer").Cast<Transform>().Single().name);

            // On the next start a whole-size file that is no bundle loads no model, and the scene still finishes.
            string persistent = Application.persistentDataPath;
            File.WriteAllBytes(file, new byte[new FileInfo(file).Length]);
            App.Reset();
            HostShell.Boot(persistent);
            App.Do("GetUTAndAgent YOUR_USER_TOKEN_1:agent:400");
            Enter();
            Assert.Empty(Layer("modelroot_TMPlayer").Cast<Transform>());
        }

        [Fact]
        public void AFailedBundleDownloadStillFinishesTheScene()
        {
            SignedIn();
            int infos = Requests("api/model/individual");
            App.Do("ChangeScene timemachine");
            App.Until(() => Requests("api/model/individual") > infos, "the bundle info request");
            // The backend goes away once the info is answered, so the bundle file download fails.
            App.WhileBackendDown(() => App.Until(() => Finishes() == 1, "OnSceneFinish"));
            Assert.Empty(Layer("modelroot_TMPlayer").Cast<Transform>());
        }
    }
}
