// Stand-in: a small working replacement for the app's web backend — the users' avatar images.
// users.json keeps each avatar as a path relative to the data folder (e.g. "avatar/alice.png"). The profile
// path hands it out as a URL on this server, built from the request's own address, and the file path serves it.
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Server
{
    public partial class BackendServer
    {
        public const string AvatarFiles = "files/";

        /// <summary>The profile as the client gets it, with the avatar made a URL on the address the request came to.</summary>
        static JsonNode WithAvatarUrl(Profile p, HttpListenerRequest req)
        {
            var node = JsonSerializer.SerializeToNode(p, JsonOptions);
            if (!string.IsNullOrEmpty(p.Avatar)) node["avatar"] = $"{req.Url.Scheme}://{req.Url.Authority}/{AvatarFiles}{p.Avatar}";
            return node;
        }

        // GET files/avatar/<file> — an avatar image.
        [Route("/" + AvatarFiles + "avatar/*")]
        Reply GetAvatarFile(HttpListenerRequest req)
        {
            string name = req.Url.AbsolutePath.Substring(AvatarFiles.Length + 1);
            var file = DataFile(name);
            return name.Contains("..") || !File.Exists(file)
                ? new Reply(404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("no such avatar"))
                : new Reply(200, "image/png", File.ReadAllBytes(file));
        }
    }
}
