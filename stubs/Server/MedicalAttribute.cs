// Stand-in: a small working replacement for the app's web backend — medical attributes (fasting glucose).
// data/medical-attributes.json holds each person's readings by attribute code ({"fbg": "7.5"}), under the user
// token's "self" or "family"/<family code> (PersonRecord).
using System.Net;

namespace Server
{
    public partial class BackendServer
    {
        // GET api/medical/attribute?code=<attribute code> — the person's latest reading of that attribute, or
        // "data": null when there is none.
        [Route(ApiPaths.MedicalAttribute)]
        Reply GetMedicalAttribute(HttpListenerRequest req)
        {
            if (FindUser(req) == null) return Error("401", "unknown user token");
            string code = req.QueryString["code"];
            if (string.IsNullOrEmpty(code)) return Error("400", "missing attribute code");
            var person = PersonRecord(req, "medical-attributes.json");
            if (person != null && person.Value.TryGetProperty(code, out var value))
                return Ok(new { code, value = value.GetString() });
            return Ok(null);
        }
    }
}
