// Stand-in: a small working replacement for the app's web backend — the blood-pressure records.
// data/bloodpress.json holds each user's management files (by token): manage id, goal and last reading.
using System.Net;

namespace Server
{
    public partial class BackendServer
    {
        public class BloodPressRecord
        {
            public string ManageId { get; set; }
            public string GoalValue { get; set; }
            public string CurrValue { get; set; }
        }

        // GET api/medical/bloodpress?manageId= — the user's management file with that id; with no id,
        // the user's latest one. hasValue tells whether a reading was taken.
        [Route(ApiPaths.BloodPress)]
        Reply GetBloodPress(HttpListenerRequest req)
        {
            if (FindUser(req) == null) return Error("401", "unknown user token");
            var all = LoadJson<Dictionary<string, List<BloodPressRecord>>>("bloodpress.json");
            if (!all.TryGetValue(req.Headers[UtHeader], out var files) || files.Count == 0)
                return Error("404", "no blood-pressure file");
            string id = req.QueryString["manageId"];
            var file = string.IsNullOrEmpty(id) ? files[files.Count - 1] : files.FirstOrDefault(f => f.ManageId == id);
            if (file == null) return Error("404", "unknown manage id " + id);
            return Ok(new { hasValue = !string.IsNullOrEmpty(file.CurrValue), goalValue = file.GoalValue, currValue = file.CurrValue });
        }
    }
}
