// Stand-in: a small working replacement for the app's web backend.
// The request paths, in one place. They must match Assets/StreamingAssets/Config/CommonSettings.ini:
// the client builds  szrt.base.test + suburl.api.base + suburl.<name>  (PropertiesManager.cs).
namespace Server
{
    public static class ApiPaths
    {
        public const string ApiBase = "api/";               // suburl.api.base

        public const string UserInfo = "user/info";          // suburl.userinfo
        public const string UserFamilyInfo = "user/family";  // suburl.user_family_info
        public const string AtlasDetail = "atlas/detail";    // suburl.atlas.detail
        public const string DeformList = "deform/list";      // suburl.deformdata.list
        public const string DeformDownload = "deform/download"; // suburl.download.deform.data
        public const string IndividualModel = "model/individual"; // suburl.individual.model
        public const string IssuePoints = "issue/points";    // suburl.issuepoint
        public const string AliIssuePoints = "issue/ali";    // suburl.ALI_issuepoint
        public const string SurveyResult = "survey/result";  // suburl.survey.result
        public const string BloodPress = "medical/bloodpress"; // suburl.medical.bloodpress
        public const string MedicalAttribute = "medical/attribute"; // suburl.medical.attribute

        /// <summary>The absolute URL path the server sees, e.g. "/api/user/info".</summary>
        public static string Route(string sub) => "/" + ApiBase + sub;
    }
}
