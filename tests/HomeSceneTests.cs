using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>H1 build of the personal body, H2 rebuild after a profile change.</summary>
    [Collection("App")]
    public class HomeSceneTests
    {

        /// <summary>Signs in and enters the home scene, then waits for the host to be told it is finished.</summary>
        public static void BuildHome(string token = "YOUR_USER_TOKEN_1")
        {
            App.Start();
            App.Do($"GetUTAndAgent {token}:agent:400");
            App.Do("ChangeScene individual");
            App.Until(() => App.Calls("OnIndividualSceneFinish") == 1, "the home scene to finish");
            // The findings may come after the finish; the panels read them.
            App.Until(() => App.Log.ToString().Contains("疾病数据处理完毕"), "the findings");
        }

        static Vector3 Vertex(string part, int i) => GameObject.Find(part).GetComponent<MeshFilter>().mesh.vertices[i];

        [Fact]
        public void HomeSceneBuildsTheUsersDeformedBodyAndTellsTheHost()
        {
            BuildHome();
            Assert.NotNull(GameObject.Find("modelroot/IndividualMale/heart_m"));
            Assert.NotNull(GameObject.Find("modelroot_real/RealMale"));

            // M178_82, the record nearest 178 cm / 82 kg, scales the bundle's meshes by (1.1, 1.05, 1.1):
            // heart_m's first vertex is (-0.01, 0.28, -0.01) in the bundle.
            var v = Vertex("heart_m", 0);
            Assert.Equal(-0.011f, v.x, 4);
            Assert.Equal(0.294f, v.y, 4);
            Assert.Equal(new Vector3(0, 0.315f, 0), GameObject.Find("spine").transform.localPosition);

            // The percents the host saw rise to 100 before the finish; then the loader's lock is free again.
            var percents = App.HostCalls.Where(c => c.Method == "NotifyProgressPercent").Select(c => (int)c.Args[0]).ToList();
            Assert.Equal(percents.OrderBy(p => p), percents);
            Assert.Equal(100, percents.Last());
            App.Do("ChangeScene individual");
            Assert.Equal(2, App.Calls("OnIndividualSceneFinish"));
        }

        [Fact]
        public void FailedDeformDownloadsEndTheStepOnceAndTheSceneStillFinishes()
        {
            BuildHome();
            int done = 0, lists = Host.HostShell.Backend.RequestLog.Count(l => l.StartsWith("GET /api/deform/list"));
            using var sub = MessageManager.getInstance().Subscribe<DeformDataPrepareEndMessage>(m => done++);
            // The boy takes the same (cached) bundles as the holder but new deform files.
            App.Do("UpdateUnityInfo F002:3");
            App.Until(() => Host.HostShell.Backend.RequestLog.Count(l => l.StartsWith("GET /api/deform/list")) > lists, "the deform list request");
            // The backend goes away once the list is answered, so every deform file download fails.
            App.WhileBackendDown(() => App.Until(() => App.Log.ToString().Split("可变人体数据下载失败").Length > 9, "the deform downloads to fail"));
            App.Until(() => App.Calls("OnIndividualSceneFinish") == 2, "the rebuild to finish");
            Assert.Equal(1, done);
        }

        [Fact]
        public void FamilySwitchRebuildsTheMembersBodyOnReentry()
        {
            BuildHome();
            App.Do("UpdateUnityInfo F001:2");
            App.Until(() => App.Calls("OnIndividualSceneFinish") == 2 && GameObject.Find("modelroot/IndividualFemale") != null, "the rebuild");
            Assert.Null(GameObject.Find("modelroot/IndividualMale"));
            // F160_55 scales by (0.97, 0.94, 0.97): heart_f's first vertex is (-0.01, 0.28, -0.01) in the bundle.
            Assert.Equal(0.2632f, Vertex("heart_f", 0).y, 4);

            // Entering again with no change only tells the host that the scene is finished.
            App.Do("ChangeScene individual");
            App.Frames(5);
            Assert.Equal(3, App.Calls("OnIndividualSceneFinish"));
            Assert.NotNull(GameObject.Find("modelroot/IndividualFemale"));
        }
    }
}
