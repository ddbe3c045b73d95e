// Stand-in: a small working replacement for the app's web backend — pedia atlas details.
// data/atlases.json holds one record per atlas code and version; its "data" is the detail in the shape
// AtlasDataManager.anyliseResult parses (vectors "x;y;z", flags 1/0, bundle urls under files/bundles/).
using System.Net;
using System.Text.Json;

namespace Server
{
    public partial class BackendServer
    {
        public class AtlasRecord
        {
            public string Code { get; set; }
            public string Ver { get; set; }
            public JsonElement Data { get; set; }
        }

        // GET api/atlas/detail?code=&ver=&platform= — the atlas's detail for that version.
        [Route(ApiPaths.AtlasDetail)]
        Reply GetAtlasDetail(HttpListenerRequest req)
        {
            if (FindUser(req) == null) return Error("401", "unknown user token");
            string code = req.QueryString["code"], ver = req.QueryString["ver"];
            var record = LoadJson<List<AtlasRecord>>("atlases.json").FirstOrDefault(a => a.Code == code && a.Ver == ver);
            return record == null ? Error("404", "unknown atlas " + code + " version " + ver) : Ok(record.Data);
        }
    }
}
