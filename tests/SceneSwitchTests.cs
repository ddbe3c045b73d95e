/*
 * Checks, through App.Do commands and named UI controls, which scene loader picks up each
 * ChangeScene code and what it reads from the code's colon-separated fields. It also checks that a
 * started load holds a lock that refuses further changes until finishAllRoutin is called, that the
 * host back button reaches two messengers, and what the Global debug panel's buttons set. Every
 * test starts with App.Start, and the shared "App" collection keeps xUnit from running these tests
 * in parallel with others in it.
 */
using System.Linq;
using Loxodon.Framework.Messaging;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>G4 scene codes and the host back button, G5 the Global debug panel.</summary>
    [Collection("App")]
    public class SceneSwitchTests
    {
        /// <summary>
        /// Returns the first loaded T that Unity finds, or null when there is none.
        /// </summary>
        static T Loader<T>() where T : SceneChangerBase => Object.FindObjectOfType<T>();

        /// <summary>The code reached its loader: the scene being loaded is the loader's, and the lock is taken.</summary>
        static void AssertDispatched<T>(string code, string scene) where T : SceneChangerBase
        {
            App.Do("ChangeScene " + code);
            // m_CurrentSceneName is read straight after the command, so the loader must set it as
            // soon as it starts.
            Assert.Equal(scene, Loader<T>().m_CurrentSceneName);
            // A second change while this load holds the lock is refused.
            int refused = App.Refusals();
            // The code is irrelevant here: any change must be refused while the lock is held.
            App.Do("ChangeScene individual");
            Assert.Equal(refused + 1, App.Refusals());
            // Releases the lock so the next dispatch is accepted. Without it, the next call's
            // first assertion fails.
            Loader<T>().finishAllRoutin();
        }

        [Fact]
        public void EveryCodeReachesItsLoaderWithItsParameters()
        {
            App.Start();
            AssertDispatched<SceneLoader_IndividualMain>("individual", "IndividualMain");
            AssertDispatched<SceneLoader_DGuide>("natengdianna", "DiseaseGuide");
            AssertDispatched<SceneLoader_TimeMachine>("timemachine", "TimeMachinePlayer");

            // "gaoxueya:1:42" gives type 1, manageId "42" kept as a string, and FakeData. With 0
            // as the second field, the next dispatch gives RealData.
            AssertDispatched<SceneLoader_DiseasePlayer>("gaoxueya:1:42", "DiseasePlayer");
            // The same loader object is read again after the second dispatch, so the loader
            // outlives a single load.
            var blood = Loader<SceneLoader_DiseasePlayer>();
            Assert.Equal((1, "42", WorkMode_Blood.FakeData), (blood.type, blood.manageId, blood.workmode));
            AssertDispatched<SceneLoader_DiseasePlayer>("gaoxueya:0:39196", "DiseasePlayer");
            Assert.Equal((0, "39196", WorkMode_Blood.RealData), (blood.type, blood.manageId, blood.workmode));

            AssertDispatched<SceneLoader_HighSuger>("gaoxuetang:1", "HighSuger");
            Assert.Equal(WorkMode_HighSuger.FakeData, Loader<SceneLoader_HighSuger>().workmode);

            var pedia = Loader<SceneLoader_Pedia>();
            // Sent directly because the scene for "01" is not checked. The first field is split on
            // commas into atlas names, "3" is the version and "01" gives AtlasPedia.
            App.Do("ChangeScene pedia:SA0200009,SA0200004:3:01");
            Assert.Equal(new[] { "SA0200009", "SA0200004" }, pedia.PediaAtlasNames);
            Assert.Equal(("3", PediaType.AtlasPedia), (pedia.PediaVersion, pedia.pediaType));
            // The lock is released by hand because AssertDispatched was not used.
            pedia.finishAllRoutin();
            // "02" loads CMedViewer as ZhongYiPedia, and "03" loads PediaViewer as FullBodyPedia.
            AssertDispatched<SceneLoader_Pedia>("pedia:SA0101003:2:02", "CMedViewer");
            Assert.Equal(PediaType.ZhongYiPedia, pedia.pediaType);
            AssertDispatched<SceneLoader_Pedia>("pedia:SA0101003:2:03", "PediaViewer");
            Assert.Equal(PediaType.FullBodyPedia, pedia.pediaType);
        }

        [Fact]
        public void BackButtonReachesTheDefaultAndGlucoseMessengers()
        {
            App.Start();
            string onDefault = null, onGlucose = null;
            // Both subscriptions are disposed after the single command, and its argument arrives
            // as m.type on each messenger.
            using (MessageManager.getInstance().Subscribe<CommonBackBtnClickedMessage>(m => onDefault = m.type))
            using (MessageManager.getInstance(MessagerType.GaoXueTang).Subscribe<CommonBackBtnClickedMessage>(m => onGlucose = m.type))
                App.Do("OnCommonBackBtnClicked 3");
            Assert.Equal(("3", "3"), (onDefault, onGlucose));

            // Leaving a scene releases its messenger: the next one has no old subscribers.
            var old = MessageManager.getInstance(MessagerType.GaoXueYa);
            // Left subscribed on purpose, so only release can clear it.
            old.Subscribe<CommonBackBtnClickedMessage>(m => { });
            MessageManager.release(MessagerType.GaoXueYa);
            // getInstance after release hands back a messenger with no subscriptions.
            Assert.Equal(0, MessageManager.getInstance(MessagerType.GaoXueYa).SubscriptionCount);
        }

        [Fact]
        public void DebugPanelSignsInAndEntersScenesThroughItsButtons()
        {
            App.Start();
            App.Do("click P_GetUTBtn");
            Assert.Equal("YOUR_USER_TOKEN_1", App.Global<IAuthenticateDataManager>().getAuthenData().UT);
            // The second button's token replaces the first one's.
            App.Do("click P_GetUTBtn2");
            Assert.Equal("YOUR_USER_TOKEN_2", App.Global<IAuthenticateDataManager>().getAuthenData().UT);
            App.Do("click P_UpdateUserBtn");
            Assert.Equal("大爷", UserInfoData.FamilyRelation);

            // The toggle's state reaches the loader as showPediaUseDownload.
            App.Do("toggle UseDownloadT on");
            App.Do("type PediaAIn SA0200009");
            App.Do("type PediaAInVer 1");
            App.Do("click P_EnterPedia");
            var pedia = Object.FindObjectOfType<SceneLoader_Pedia>();
            Assert.True(pedia.showPediaUseDownload);
            Assert.Equal(new[] { "SA0200009" }, pedia.PediaAtlasNames);
            // The typed atlas and version end up as an AtlasPedia load of PediaViewer.
            Assert.Equal(("1", PediaType.AtlasPedia, "PediaViewer"), (pedia.PediaVersion, pedia.pediaType, pedia.m_CurrentSceneName));
            pedia.finishAllRoutin();

            App.Do("type PediaAInZ SA0101003");
            App.Do("type PediaAInVerZ 2");
            App.Do("click P_EnterPediaZ");
            Assert.Equal(("CMedViewer", PediaType.ZhongYiPedia), (pedia.m_CurrentSceneName, pedia.pediaType));
            pedia.finishAllRoutin();

            // This button takes no typed input and gives the same fields as the code
            // "gaoxueya:0:39196".
            App.Do("click P_EnterGaoxueya");
            var blood = Object.FindObjectOfType<SceneLoader_DiseasePlayer>();
            Assert.Equal(("39196", WorkMode_Blood.RealData, "DiseasePlayer"), (blood.manageId, blood.workmode, blood.m_CurrentSceneName));
        }
    }
}
