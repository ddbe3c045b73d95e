using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>H8 the home scene's debug panel (MainDebugManager).</summary>
    [Collection("App")]
    public class HomeDebugPanelTests
    {
        static string Pref(string key) => PreferencesTools.Instance.getString(key);

        [Fact]
        public void DebugPanelSetsTheProfileClearsPrefsLogsTablesGoesBackAndReachesTheLoaders()
        {
            HomeSceneTests.BuildHome();
            var users = App.Global<IUserInfoDataManager>();
            int ver = users.getInnerVer();
            Assert.Equal("178:82:45:0:92:5:98:100", Pref(PrefKeys.DeformDataParams));

            // Generate deform data: the typed values go into the shared profile (waist is not stored),
            // the stored parameters are cleared and innerVer goes up by one.
            foreach (var (field, text) in new[] { ("PG_Height", "165"), ("PG_Weight", "58"), ("PG_Age", "30"), ("PG_Gender", "1"), ("PG_Waist", "70") })
                App.Do($"type {field} {text}");
            App.Do("click PG_GetDeformData_btn");
            var profile = users.getUserInfoData();
            Assert.Equal((165, 58f, 30, Gender.Female, 92), (profile.Height, profile.Weight, profile.Age, profile.Gender, profile.waist));
            Assert.Equal("", Pref(PrefKeys.DeformDataParams));
            Assert.Equal("", Pref(PrefKeys.IndividualModelMaleParam));
            Assert.Equal(ver + 1, users.getInnerVer());

            // EnterDPlayer reaches the blood-pressure loader; back home, the body is rebuilt from the typed profile.
            App.Do("click EnterDPlayer");
            App.Until(() => App.HostCalls.Any(c => c.Method == "OnSceneFinish"), "the blood-pressure scene");
            Assert.Contains("ChangeScene=gaoxueya:0:39196", App.Log.ToString());
            App.Do("ChangeScene individual");
            App.Until(() => App.Calls("OnIndividualSceneFinish") == 2, "the home rebuild");
            Assert.Contains("deform/list?height=165&weight=58&age=30&gender=1", App.Log.ToString());
            Assert.NotNull(GameObject.Find("modelroot/IndividualFemale"));

            // Clear prefs: the stored bundle and deform parameters written by the rebuild are gone.
            Assert.NotEqual("", Pref(PrefKeys.IndividualModelFemaleParam));
            App.Do("click PG_ClearPrefenceBtn");
            Assert.Equal("", Pref(PrefKeys.IndividualModelFemaleParam));
            Assert.Equal("", Pref(PrefKeys.DeformDataParams));

            // Load static data logs the nerve system's model count and the ZH004 history row.
            App.Do("click PG_LoadStaticDataBtn");
            Assert.Contains("神经系统的模型个数1", App.Log.ToString());
            Assert.Contains("HistoryContent内容ZH004:饮酒:饮酒史:生活习惯:饮酒", App.Log.ToString());

            // The return button sends back type "3".
            string back = null;
            using (MessageManager.getInstance().Subscribe<CommonBackBtnClickedMessage>(m => back = m.type))
                App.Do("click PG_MainReturnBtn");
            Assert.Equal("3", back);

            // EnterPediaBtn hands "pedia:<atlas>:<version>:01" to the atlas loader.
            App.Do("type AtlasParam1 SA0101003");
            App.Do("type AtlasVersion1 3");
            App.Do("click EnterPediaBtn");
            Assert.Contains("SetPediaSceneData的参数SA0101003:3:01", App.Log.ToString());
            Assert.Equal("PediaViewer", Object.FindObjectOfType<SceneLoader_Pedia>().m_CurrentSceneName);

            // EnterDGuide reaches the guide loader, from a fresh home.
            HomeSceneTests.BuildHome();
            App.Do("click EnterDGuide");
            Assert.Equal("DiseaseGuide", Object.FindObjectOfType<SceneLoader_DGuide>().m_CurrentSceneName);
        }
    }
}
