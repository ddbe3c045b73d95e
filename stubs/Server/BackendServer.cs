// Stand-in: a small working replacement for the app's web backend.
//
// An HttpListener on http://127.0.0.1:{port}/ that answers the paths the client builds from
// CommonSettings.ini (see ApiPaths.cs). Records come from JSON files in the data folder and are
// chosen by the request's `ut` header (the user token) and `familycode` header (a family member).
// Replies are shaped as WebRequestTools.HttpGet accepts them: JSON objects with "code" "0" and
// "data", or an error code and "msg" (still HTTP 200). An unknown path gets HTTP 404.
using System.Net;
using System.Text;
using System.Text.Json;

namespace Server
{
    /// <summary>Marks a handler of the path (relative to the api base, or absolute when it starts with '/').</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class RouteAttribute : Attribute { public string Path { get; } public RouteAttribute(string path) { Path = path; } }

    public partial class BackendServer : IDisposable
    {
        public const string UtHeader = "ut";
        public const string FamilyHeader = "familycode";

        static readonly JsonSerializerOptions JsonOptions = new()
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            PropertyNameCaseInsensitive = true,
        };

        readonly string dataDir;
        readonly int port;
        readonly Dictionary<string, Func<HttpListenerRequest, Reply>> routes;
        readonly Dictionary<string, User> usersByToken;
        readonly List<string> requestLog = new();
        HttpListener listener;
        Thread loop;

        public BackendServer(string dataDir, int port = 8090)
        {
            this.dataDir = dataDir;
            this.port = port;
            usersByToken = LoadJson<List<User>>("users.json").ToDictionary(u => u.Ut);

            // Route table: absolute path -> handler, from the [Route] methods of the partial class files.
            routes = new Dictionary<string, Func<HttpListenerRequest, Reply>>();
            foreach (var m in typeof(BackendServer).GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
                foreach (RouteAttribute r in m.GetCustomAttributes(typeof(RouteAttribute), false))
                    routes[r.Path.StartsWith("/") ? r.Path : ApiPaths.Route(r.Path)] = (Func<HttpListenerRequest, Reply>)m.CreateDelegate(typeof(Func<HttpListenerRequest, Reply>), this);
        }

        /// <summary>A copy of the log, one line per request handled so far.</summary>
        public List<string> RequestLog
        {
            get { lock (requestLog) return new List<string>(requestLog); }
        }

        public void Start()
        {
            if (listener != null) return;
            listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            loop = new Thread(AcceptLoop) { IsBackground = true, Name = "BackendServer" };
            loop.Start();
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            if (l == null) return;
            try { l.Close(); } catch (ObjectDisposedException) { }
            loop?.Join(2000);
            loop = null;
        }

        public void Dispose() => Stop();

        /// <summary>Walks up from the program's folder and from the current folder to find stubs/Server/data.</summary>
        public static string FindDataDir()
        {
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    var candidate = Path.Combine(dir.FullName, "stubs", "Server", "data");
                    if (Directory.Exists(candidate)) return candidate;
                }
            }
            throw new DirectoryNotFoundException("stubs/Server/data not found above " + AppContext.BaseDirectory);
        }

        // ---- request handling ----

        void AcceptLoop()
        {
            var l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception e) when (e is HttpListenerException or ObjectDisposedException or InvalidOperationException) { break; }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            string line = $"{req.HttpMethod} {req.RawUrl} ut={req.Headers[UtHeader]} family={req.Headers[FamilyHeader]}";
            lock (requestLog) requestLog.Add(line);
            Console.WriteLine("backend <- " + line);

            Reply reply;
            try
            {
                var handler = routes.TryGetValue(req.Url.AbsolutePath, out var exact) ? exact
                    : routes.FirstOrDefault(r => r.Key.EndsWith("*") && req.Url.AbsolutePath.StartsWith(r.Key.TrimEnd('*'))).Value;
                reply = handler != null
                    ? handler(req)
                    : new Reply(404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("not found: " + req.Url.AbsolutePath));
            }
            catch (Exception e)
            {
                Console.WriteLine("backend error: " + e);
                reply = new Reply(500, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(e.Message));
            }

            try
            {
                var resp = ctx.Response;
                resp.StatusCode = reply.Status;
                resp.ContentType = reply.ContentType;
                resp.ContentLength64 = reply.Body.Length;
                resp.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                resp.Close();
            }
            catch (Exception e) when (e is HttpListenerException or ObjectDisposedException or IOException) { }
        }

        [Route(ApiPaths.UserInfo)]
        // GET api/user/info — the token's own profile, or a family member's with a familycode header.
        Reply GetUserInfo(HttpListenerRequest req)
        {
            var user = FindUser(req);
            if (user == null) return Error("401", "unknown user token");

            string family = req.Headers[FamilyHeader];
            if (string.IsNullOrEmpty(family)) return Ok(WithAvatarUrl(user.Profile(), req));
            if (user.Family == null || !user.Family.TryGetValue(family, out var member))
                return Error("404", "unknown family member");
            return Ok(WithAvatarUrl(member, req));
        }

        // ---- helpers ----

        User FindUser(HttpListenerRequest req)
        {
            string ut = req.Headers[UtHeader];
            return ut != null && usersByToken.TryGetValue(ut, out var user) ? user : null;
        }

        /// <summary>The user's (or the family member's) record from a file keyed by token, then by family code.</summary>
        JsonElement? PersonRecord(HttpListenerRequest req, string file)
        {
            var root = JsonDocument.Parse(File.ReadAllText(DataFile(file))).RootElement;
            if (!root.TryGetProperty(req.Headers[UtHeader] ?? "", out var user)) return null;
            string family = req.Headers[FamilyHeader];
            if (string.IsNullOrEmpty(family)) return user.GetProperty("self");
            return user.TryGetProperty("family", out var fam) && fam.TryGetProperty(family, out var member) ? member : null;
        }

        T LoadJson<T>(string file) =>
            JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(dataDir, file)), JsonOptions);

        /// <summary>The data folder's file, for the handlers in the other partial files.</summary>
        string DataFile(string name) => Path.Combine(dataDir, name);

        static Reply Ok(object data) => Json(new { code = "0", data });
        static Reply Error(string code, string msg) => Json(new { code, msg });
        static Reply Json(object body) =>
            new(200, "application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(body, JsonOptions));

        record Reply(int Status, string ContentType, byte[] Body);

        // ---- records (data/users.json) ----

        public class Profile
        {
            public string Name { get; set; }
            public string Avatar { get; set; }
            public int Height { get; set; }
            public double Weight { get; set; }
            public int Age { get; set; }
            public int Gender { get; set; }   // 0 male, 1 female
            public int Hip { get; set; }
            public int Waist { get; set; }
            public int Bust { get; set; }
            public int Sbp { get; set; }
            public int Dbp { get; set; }
        }

        public class User : Profile
        {
            public string Ut { get; set; }
            public Dictionary<string, Profile> Family { get; set; }

            /// <summary>The user's own fields only, as the client expects them under "data".</summary>
            public Profile Profile() => new()
            {
                Name = Name, Avatar = Avatar, Height = Height, Weight = Weight, Age = Age, Gender = Gender,
                Hip = Hip, Waist = Waist, Bust = Bust, Sbp = Sbp, Dbp = Dbp,
            };
        }
    }
}
