/*
 * Signs in, switches family member and triggers the error toast by sending host commands through
 * App.Do. The tests then run the user-info manager's web fetch until it completes. Each check
 * reads the stub backend's request log, the parsed profile, the fallback profile and toast on an
 * unknown token, or the static UserInfoData.FamilyRelation. Fetch is the shared step that waits
 * for a profile.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>G2 sign-in and profile, G3 family switch, G6 error toast: through FromPrimaryCall as the host app calls it.</summary>
    [Collection("App")]
    public class SignInTests
    {
        /// <summary>
        /// The second callback marks a profile that needs no update. It must not have fired when
        /// the fetch starts, and App.Until then runs frames until success.
        /// </summary>
        static UserInfoData Fetch()
        {
            bool done = false, notNeeded = false;
            App.Global<IUserInfoDataManager>().startWebGetUserInfo(() => done = true, () => notNeeded = true);
            Assert.False(notNeeded, "the profile was not marked for update");
            App.Until(() => done, "the profile");
            return App.Global<IUserInfoDataManager>().getUserInfoData();
        }

        [Fact]
        public void SignInFetchesThatUsersProfileWithTheTokenHeader()
        {
            App.Start();
            // The argument holds three colon-separated fields, token, agent and app version, so
            // the agent must contain no colon.
            App.Do("GetUTAndAgent YOUR_USER_TOKEN_1:Dalvik/2.1.0 (Linux; U; Android 10):400");
            var auth = App.Global<IAuthenticateDataManager>().getAuthenData();
            Assert.Equal(("YOUR_USER_TOKEN_1", "Dalvik/2.1.0 (Linux; U; Android 10)", "400"), (auth.UT, auth.UserAgent, auth.AppVersion));

            var user = Fetch();
            // Before any family switch the request carries an empty family= value.
            Assert.Contains(HostShell.Backend.RequestLog, l => l.StartsWith("GET /api/user/info") && l.Contains("ut=YOUR_USER_TOKEN_1 family="));
            Assert.Equal(("Zhang Wei", 178, 82.5f, 45, Gender.Male), (user.Name, user.Height, user.Weight, user.Age, user.Gender));
            Assert.Equal((138, 88), (user.sbp, user.dbp));
            Assert.Equal(1, App.Global<IUserInfoDataManager>().getInnerVer());
        }

        [Fact]
        public void UnknownTokenShowsToast103AndUsesTheTemporaryProfile()
        {
            App.Start();
            App.Do("GetUTAndAgent nobody:agent:400");
            // Only a success callback is passed, and an error reply must never call it.
            App.Global<IUserInfoDataManager>().startWebGetUserInfo(() => Assert.Fail("success callback on an error reply"));
            // The wait ends when the temporary profile appears, since success never comes.
            App.Until(() => App.Global<IUserInfoDataManager>().getUserInfoData() != null, "the fallback profile");

            var user = App.Global<IUserInfoDataManager>().getUserInfoData();
            Assert.Equal((170, 85f, 30, Gender.Male), (user.Height, user.Weight, user.Age, user.Gender));
            var toast = GameObject.Find("Global_UILayer_0").transform.Find("ToastWindow(Clone)");
            Assert.NotNull(toast);
            Assert.Equal("用户信息获取失败，使用临时账号", toast.Find("Image/Text_content").GetComponent<Text>().text);
            // Runs as many frames as fit in 4.2 seconds, 4.2 divided by Engine.FrameTime and
            // truncated.
            App.Frames((int)(4.2f / Engine.FrameTime));
            // Unity's == reports a destroyed object as null.
            Assert.True(toast == null, "the toast is destroyed after its time and fade");
        }

        [Fact]
        public void FamilySwitchFetchesTheMembersProfileAndSetsTheRelation()
        {
            App.Start();
            App.Do("GetUTAndAgent YOUR_USER_TOKEN_1:agent:400");
            Fetch();
            bool refreshed = false;
            using (MessageManager.getInstance().Subscribe<StartRefreshSceneContentMessage>(m => refreshed = true))
                App.Do("UpdateUnityInfo F001:2");
            Assert.True(refreshed, "the showing scene is asked to refresh");
            Assert.Equal("配偶", UserInfoData.FamilyRelation);

            var member = Fetch();
            Assert.Contains(HostShell.Backend.RequestLog, l => l.Contains("ut=YOUR_USER_TOKEN_1 family=F001"));
            Assert.Equal(("Li Na", 160, Gender.Female), (member.Name, member.Height, member.Gender));

            // A field that is not a number is used as the relation text as it stands.
            App.Do("UpdateUnityInfo F002:大爷");
            Assert.Equal("大爷", UserInfoData.FamilyRelation);

            App.Do("GetUTAndAgent YOUR_USER_TOKEN_2:agent:400");
            // A new sign-in resets the relation.
            Assert.Equal("本人", UserInfoData.FamilyRelation);
        }
    }
}
