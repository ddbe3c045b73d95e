// Stand-in: a small working replacement for the app's web backend — medical attributes (fasting glucose).
// data/medical-attributes.json maps a user token, or "<token>:<family code>" for a family member, to that
// person's readings by attribute code ({"fbg": "7.5"}).
using System.Net;

namespace Server
{
    public partial class BackendServer
    {
        Dictionary<string, Dictionary<string, string>> medicalAttributes;

        // GET api/medical/attribute?code=<attribute code> — the person's latest reading of that attribute, or
        // "data": null when there is none.
        [Route(ApiPaths.MedicalAttribute)]
        Reply GetMedicalAttribute(HttpListenerRequest req)
        {
            var user = FindUser(req);
            if (user == null) return Error("401", "unknown user token");
            string code = req.QueryString["code"];
            if (string.IsNullOrEmpty(code)) return Error("400", "missing attribute code");

            medicalAttributes ??= LoadJson<Dictionary<string, Dictionary<string, string>>>("medical-attributes.json");
            string family = req.Headers[FamilyHeader];
            string person = string.IsNullOrEmpty(family) ? user.Ut : user.Ut + ":" + family;
            if (medicalAttributes.TryGetValue(person, out var readings) && readings.TryGetValue(code, out var value))
                return Ok(new { code, value });
            return Ok(null);
        }
    }
}
