// Stand-in: a small working replacement for the app's web backend — the home scene's paths.
// Deform data: data/home/bodies.json holds body records (gender, height, weight, age, bust and a scale). The list path
// picks the record nearest the request's body; its .dat files are built from the meshes and bones of the
// individual (X-ray) and real-human bundles, scaled by the record, in the binary layouts the app reads
// (StaticMeshChangeVertices for individual_N.dat, ChangeVerticesDatBase for real_1.dat).
// Issue points and the survey: data/home/issues.json and survey.json, by user token and family code (PersonRecord).
using System.Net;
using System.Text;
using System.Text.Json;

namespace Server
{
    public partial class BackendServer
    {
        public const int IndividualDeformFiles = 8;

        class Body
        {
            public string Id { get; set; }
            public int Gender { get; set; }
            public int Height { get; set; }
            public int Weight { get; set; }
            public int Age { get; set; }
            public int Bust { get; set; }
            public float[] Scale { get; set; }
        }

        List<Body> Bodies() => LoadJson<List<Body>>("home/bodies.json");

        /// <summary>The record nearest the body, among those of the same gender.</summary>
        Body NearestBody(int gender, int height, int weight, int age, int bust) =>
            Bodies().Where(b => b.Gender == gender)
                .OrderBy(b => Math.Pow(b.Height - height, 2) + Math.Pow(b.Weight - weight, 2) + Math.Pow((b.Age - age) / 4.0, 2) + Math.Pow(b.Bust - bust, 2) / 4)
                .FirstOrDefault();

        static int Q(HttpListenerRequest req, string key) => int.TryParse(req.QueryString[key], out var v) ? v : 0;

        // GET api/deform/list?height=&weight=&age=&gender=&waist=&ver=&hip=&bust=
        [Route(ApiPaths.DeformList)]
        Reply GetDeformList(HttpListenerRequest req)
        {
            if (FindUser(req) == null) return Error("401", "unknown user token");
            var body = NearestBody(Q(req, "gender"), Q(req, "height"), Q(req, "weight"), Q(req, "age"), Q(req, "bust"));
            if (body == null) return Error("404", "no body record");
            var names = DeformFileNames(body).ToList();
            long total = names.Sum(n => (long)DeformFile(n).Length);
            return Ok(new { totalSize = total, fileNameList = names });
        }

        // GET api/deform/download?name=<body>/<file>&ver=
        [Route(ApiPaths.DeformDownload)]
        Reply GetDeformFile(HttpListenerRequest req)
        {
            var data = DeformFile(req.QueryString["name"] ?? "");
            return data == null ? Error("404", "no such deform file") : new Reply(200, "application/octet-stream", data);
        }

        static IEnumerable<string> DeformFileNames(Body b) =>
            Enumerable.Range(1, IndividualDeformFiles).Select(i => $"{b.Id}/individual_{i}.dat").Append($"{b.Id}/real_1.dat");

        /// <summary>Builds "<bodyId>/<file>": the X-ray meshes go in individual_1.dat (the others hold none), the real body in real_1.dat.</summary>
        byte[] DeformFile(string name)
        {
            var parts = name.Split('/');
            var body = parts.Length == 2 ? Bodies().FirstOrDefault(b => b.Id == parts[0]) : null;
            if (body == null) return null;
            string g = body.Gender == 0 ? "male" : "female";
            var s = body.Scale;
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms, Encoding.ASCII);
            if (parts[1] == "real_1.dat")
            {
                var entries = new List<(string name, int type, float[][] vecs)>();
                var real = BundleRoot("real-youth-" + g);
                foreach (var (n, verts) in Nodes(real, "mesh")) entries.Add((n, 0, verts.Select(v => Scale(v, s)).ToArray()));
                foreach (var (n, pos) in Nodes(real, "bone")) entries.Add((n, 1, new[] { Scale(pos[0], s) }));
                w.Write(1f); w.Write((float)entries.Count);
                foreach (var e in entries)
                {
                    w.Write((byte)0); w.Write(e.name);              // a skipped byte, then a length-prefixed string
                    w.Write((float)e.type); w.Write((float)e.vecs.Length);
                    foreach (var v in e.vecs) { w.Write(v[0]); w.Write(v[1]); w.Write(v[2]); }
                }
            }
            else if (parts[1].StartsWith("individual_"))
            {
                var meshes = parts[1] == "individual_1.dat" ? Nodes(BundleRoot("individual-" + g), "mesh").ToList() : new List<(string, float[][])>();
                w.Write(1f); w.Write((float)meshes.Count);
                foreach (var (n, verts) in meshes)
                {
                    w.Write(Encoding.ASCII.GetBytes(n)); w.Write((byte)0);   // a C string
                    w.Write((float)verts.Length);
                    foreach (var v in verts.Select(v => Scale(v, s))) { w.Write(v[0]); w.Write(v[1]); w.Write(v[2]); }
                }
            }
            else return null;
            return ms.ToArray();
        }

        static float[] Scale(float[] v, float[] s) => new[] { v[0] * s[0], v[1] * s[1], v[2] * s[2] };

        JsonElement BundleRoot(string code) => JsonDocument.Parse(BundleBytes(code)).RootElement.GetProperty("assets").EnumerateObject().First().Value;

        /// <summary>The bundle's mesh vertices ("mesh"), or the local positions of the bones under "hip" ("bone"), by node name.</summary>
        static IEnumerable<(string name, float[][] values)> Nodes(JsonElement node, string kind, bool underHip = false)
        {
            string name = node.GetProperty("name").GetString();
            underHip |= name == "hip";
            if (node.TryGetProperty("components", out var comps))
                foreach (var c in comps.EnumerateArray())
                {
                    string type = c.GetProperty("type").GetString();
                    if (kind == "mesh" && (type == "MeshFilter" || type == "SkinnedMeshRenderer"))
                    {
                        var mesh = c.TryGetProperty("mesh", out var m) ? m : c.GetProperty("sharedMesh");
                        yield return (name, mesh.GetProperty("vertices").EnumerateArray().Select(v => v.EnumerateArray().Select(x => x.GetSingle()).ToArray()).ToArray());
                    }
                    if (kind == "bone" && underHip && type == "Transform" && c.TryGetProperty("localPosition", out var p))
                        yield return (name, new[] { p.EnumerateArray().Select(x => x.GetSingle()).ToArray() });
                }
            if (node.TryGetProperty("children", out var kids))
                foreach (var k in kids.EnumerateArray())
                    foreach (var r in Nodes(k, kind, underHip)) yield return r;
        }

        // GET api/issue/points — the user's findings by system.
        [Route(ApiPaths.IssuePoints)]
        Reply GetIssuePoints(HttpListenerRequest req)
        {
            if (FindUser(req) == null) return Error("401", "unknown user token");
            var rec = PersonRecord(req, "home/issues.json");
            return rec == null ? Ok(new object[0]) : Ok(rec.Value);
        }

        // GET api/survey/result — the user's survey scores.
        [Route(ApiPaths.SurveyResult)]
        Reply GetSurvey(HttpListenerRequest req)
        {
            if (FindUser(req) == null) return Error("401", "unknown user token");
            var rec = PersonRecord(req, "home/survey.json");
            return rec == null ? Error("404", "no survey") : Ok(rec.Value);
        }
    }
}
