using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>H3 issue marks and the disease list; H4 score ring, pedia buttons and user badge.</summary>
    [Collection("App")]
    public class HomeMarksTests
    {
        const string Marks = "modelroot/IndividualFemale/MarkTreeRoot/";
        const string List = "MainCanvas/Main_UILayer_1/MuiltyDiseaseItem";
        const string L0 = "MainCanvas/Main_UILayer_0/";

        static GameObject Mark(string nullObject) =>
            GameObject.Find(Marks + nullObject).transform.Find("Canvas_Scroll_2D(Clone)").gameObject;

        /// <summary>The user clicks the mark's button_main, as the host's click does.</summary>
        static void ClickMark(string nullObject)
        {
            App.Do($"click {Marks}{nullObject}/Canvas_Scroll_2D(Clone)/button_main");
            App.Frames(1);
        }

        /// <summary>The disease names of the list's rows, with "T" or "D" for the Text or TextDisease label shown.</summary>
        static string[] Rows() => GameObject.Find(List + "/Content").transform.Cast<Transform>().Select(r =>
            r.Find("Text_title_right").GetComponent<Text>().text
            + (r.Find("Text").gameObject.activeSelf ? " T" : "") + (r.Find("TextDisease").gameObject.activeSelf ? " D" : "")).ToArray();

        static string LastHostCall() => App.HostCalls.Last().ToString();
        static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
        static Image Ring() => GameObject.Find(L0 + "ButtonAnalysis/Image").GetComponent<Image>();
        static Texture Avatar() => GameObject.Find(L0 + "UserIcon/Icon").GetComponent<RawImage>().texture;
        static Color Html(string c) { ColorUtility.TryParseHtmlString(c, out var color); return color; }

        [Fact]
        public void H3_FocusedSystemsMarkListsItsDiseasesAndASecondClickHidesTheList()
        {
            HomeSceneTests.BuildHome("YOUR_USER_TOKEN_2");
            // One hidden mark per null object with findings: lung, brain (nerve), kidney (kidney_ and incretion).
            Assert.Equal(new[] { false, false, false }, new[] { "null_lung", "null_brain", "null_kidney" }.Select(n => Mark(n).activeSelf));

            // Focusing a system shows the marks whose systems contain its code (SystemIconEffectController's last step).
            NullObjectController.toggleIssueMarkShow("lung", true);
            NullObjectController.toggleIssueMarkShow("incretion", true);
            Assert.Equal(new[] { true, false, true }, new[] { "null_lung", "null_brain", "null_kidney" }.Select(n => Mark(n).activeSelf));

            // The kidney mark carries a urinary and an endocrine finding: focused on incretion, it lists that one only,
            // cut to 7 characters, with the "Text" label for diseaseType 1.
            ClickMark("null_kidney");
            Assert.True(GameObject.Find(List) != null, "the list shows");
            Assert.Equal(new[] { "2型糖尿病肾脏... T" }, Rows());
            App.Do("click " + List + "/Content/DiseaseItem(Clone)/button_info");
            Assert.Equal("CallDetail(E11.200:1)", LastHostCall());

            // A second click on the same mark hides the list; another mark shows it at once, with its own rows.
            ClickMark("null_kidney");
            Assert.Null(GameObject.Find(List));
            ClickMark("null_lung");
            Assert.Equal(new[] { "肺结节 T" }, Rows());
            ClickMark("null_lung");
            Assert.Null(GameObject.Find(List));
            ClickMark("null_lung");
            Assert.Equal(new[] { "肺结节 T" }, Rows());

            // Refocused on kidney_, the same mark lists the urinary finding only, with "TextDisease" for diseaseType 0.
            NullObjectController.toggleIssueMarkShow("incretion", false);
            NullObjectController.toggleIssueMarkShow("kidney_", true);
            ClickMark("null_kidney");
            Assert.Equal(new[] { "肾结石 D" }, Rows());
            App.Do("click " + List + "/Content/DiseaseItem(Clone)/button_info");
            Assert.Equal("CallDetail(N20.000:0)", LastHostCall());
        }

        [Fact]
        public void H3_FindingOnAPartMissingFromThePartTableIsSkipped()
        {
            // tok-alice's 脂肪肝 carries the model mark "liver", which PartDefinination.json has no row for:
            // it is skipped, and the stomach mark lists the system's other finding.
            HomeSceneTests.BuildHome("tok-alice");
            NullObjectController.toggleIssueMarkShow("stomach", true);
            ClickMark("null_stomach");
            Assert.True(GameObject.Find(List) != null, "the list shows");
            Assert.Equal(new[] { "慢性胃炎 D" }, Rows());
        }

        [Fact]
        public void H4_ScoreRingPediaButtonsAndSelfBadge()
        {
            HomeSceneTests.BuildHome("YOUR_USER_TOKEN_1");
            // Survey total 76.5: the cast gives 76, yellow below 84, fill (76 + 0.5) / 100.
            Assert.Equal("76", Text(L0 + "ButtonAnalysis/TextNum"));
            Assert.Equal(("yellowRing", 0.765f), (Ring().sprite.name, Ring().fillAmount));
            // No avatar: the male icon. The self tag is blue.
            Assert.Equal("Zhang Wei", Text(L0 + "UserIcon/Icon/UserName"));
            Assert.Equal("icon_male", Avatar().name);
            Assert.Equal("self", GameObject.Find(L0 + "UserIcon/ImageBlue").GetComponent<Image>().sprite.name);
            Assert.Equal("本人", Text(L0 + "UserIcon/ImageBlue/Text"));
            Assert.Equal(Html("#10A8E5"), GameObject.Find(L0 + "UserIcon/ImageBlue/Text").GetComponent<Text>().color);
            int before = App.HostCalls.Count;
            foreach (var button in new[] { "ButtonAnalysis", "BodyPediaButton", "DiseasePediaButton", "CheckButton" })
            {
                App.Do("click " + button);
                App.Frames(25);
            }
            Assert.Equal(new[] { "OnHealthAnalysisClick", "OnBodyPediaClick", "OnDiseasePediaClick", "OnCheckPediaClick" },
                App.HostCalls.Skip(before).Select(c => c.Method).Where(m => m != "NotifyProgressPercent"));

            // canClick: a second tap within 0.5 s, on the same button or another, does not jump; one after it does.
            before = App.HostCalls.Count;
            App.Do("click BodyPediaButton");
            App.Frames(10);
            App.Do("click BodyPediaButton");
            App.Do("click CheckButton");
            App.Frames(15);
            App.Do("click BodyPediaButton");
            Assert.Equal(new[] { "OnBodyPediaClick", "OnBodyPediaClick" }, App.HostCalls.Skip(before).Select(c => c.Method));
        }

        [Fact]
        public void H4_AvatarDownloadedFromTheBackendThenFamilyBadgeShowsTheRelation()
        {
            HomeSceneTests.BuildHome("YOUR_USER_TOKEN_2");
            // The profile's avatar is a URL on the backend's own address, and the image is downloaded into the badge.
            string url = $"http://127.0.0.1:{Host.HostShell.BackendPort()}/files/avatar/wangfang.png";
            Assert.Equal(url, App.Global<IUserInfoDataManager>().getUserInfoData().AvatorUrl);
            var png = File.ReadAllBytes(Path.Combine(Server.BackendServer.FindDataDir(), "avatar", "wangfang.png"));
            App.Until(() => Avatar() is Texture2D t && t.RawData.SequenceEqual(png), "the avatar download");
            Assert.Equal(("64", "redRing", 0.645f), (Text(L0 + "ButtonAnalysis/TextNum"), Ring().sprite.name, Ring().fillAmount));

            // The host switches to the parent F003 (relation code 1): the badge shows the relation in orange, the name cut to
            // width 11 with a CJK character counting 2, and the gender's icon for no avatar; the ring shows 84, blue.
            App.Do("UpdateUnityInfo F003:1");
            App.Until(() => App.Calls("OnIndividualSceneFinish") == 2 && Text(L0 + "ButtonAnalysis/TextNum") == "84", "the rebuild");
            Assert.Equal("爱新觉罗...", Text(L0 + "UserIcon/Icon/UserName"));
            Assert.Equal("爱新觉罗·建国", App.Global<IUserInfoDataManager>().getUserInfoData().Name);   // only the badge is cut
            Assert.Equal("icon_male", Avatar().name);
            Assert.Equal("others", GameObject.Find(L0 + "UserIcon/ImageBlue").GetComponent<Image>().sprite.name);
            Assert.Equal("父母", Text(L0 + "UserIcon/ImageBlue/Text"));
            Assert.Equal(Html("#F5A623"), GameObject.Find(L0 + "UserIcon/ImageBlue/Text").GetComponent<Text>().color);
            Assert.Equal(("blueRing", 0.845f), (Ring().sprite.name, Ring().fillAmount));

            // The loader's lock is free again: the next entry is accepted.
            App.Do("ChangeScene individual");
            Assert.Equal(3, App.Calls("OnIndividualSceneFinish"));
        }
    }
}
