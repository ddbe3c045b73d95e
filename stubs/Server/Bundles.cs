// Stand-in: a small working replacement for the app's web backend — model bundles.
// data/bundles/<code>.json holds a bundle in the plain bundle format ({"name", "version", "assets"}).
// The info path tells its size and version; the file path sends it AES-encrypted, as the app decrypts it.
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Server
{
    public partial class BackendServer
    {
        /// <summary>Key of the bundles' transport encryption; the app holds the same one (GlobalConstant.AESKey).</summary>
        public const string BundleKey = "b7Q2xN9pL4mW8zR1";
        public const string BundleFiles = "files/bundles/";

        /// <summary>AES-ECB with PKCS7 padding, the form AESEncryption.Decrypt reads.</summary>
        public static byte[] EncryptBundle(byte[] plain)
        {
            using var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(BundleKey);
            return aes.EncryptEcb(plain, PaddingMode.PKCS7);
        }

        byte[] BundleBytes(string code)
        {
            if (string.IsNullOrEmpty(code) || code.Contains('/') || code.Contains("..")) return null;
            var file = DataFile(Path.Combine("bundles", code + ".json"));
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        // GET api/model/individual?code=&appversion=&platform= — where and how big a bundle is.
        [Route(ApiPaths.IndividualModel)]
        Reply GetModelInfo(HttpListenerRequest req)
        {
            if (FindUser(req) == null) return Error("401", "unknown user token");
            string code = req.QueryString["code"];
            var plain = BundleBytes(code);
            if (plain == null) return Error("404", "unknown model " + code);
            int version = JsonDocument.Parse(plain).RootElement.TryGetProperty("version", out var v) ? v.GetInt32() : 1;
            int.TryParse(req.QueryString["appversion"], out int appVersion);
            return Ok(new { size = EncryptBundle(plain).Length, rawSize = plain.Length, version, appVersion, url = BundleFiles + code });
        }

        // GET files/bundles/<code> — the bundle, encrypted for transport.
        [Route("/" + BundleFiles + "*")]
        Reply GetBundleFile(HttpListenerRequest req)
        {
            var plain = BundleBytes(req.Url.AbsolutePath.Substring(BundleFiles.Length + 1));
            return plain == null
                ? new Reply(404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("no such bundle"))
                : new Reply(200, "application/octet-stream", EncryptBundle(plain));
        }
    }
}
