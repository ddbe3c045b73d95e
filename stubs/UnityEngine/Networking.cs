// Stand-in for the Unity engine: UnityWebRequest. http(s) goes through HttpClient, file:// through the file system;
// a request completes off the frame loop, so a busy-wait on isDone ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string text => m_Data == null ? null : Encoding.UTF8.GetString(m_Data);
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }
    public class DownloadHandlerTexture : DownloadHandler
    {
        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { }
        public Texture2D texture { get { var t = new Texture2D(); t.LoadImage(m_Data); return t; } }
        public static Texture2D GetContent(UnityWebRequest www) => ((DownloadHandlerTexture)www.downloadHandler).texture;
    }
    public class UploadHandler : IDisposable { internal byte[] m_Data; public byte[] data => m_Data; public void Dispose() { } }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { m_Data = data; } }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override float progress => isDone ? 1f : webRequest.downloadProgress;
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST";
        static readonly HttpClient s_Client = new HttpClient();
        readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>();
        Dictionary<string, string> m_ResponseHeaders;
        UnityWebRequestAsyncOperation m_Op;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler d, UploadHandler u) { this.url = url; this.method = method; downloadHandler = d; uploadHandler = u; }
        public UnityWebRequest(Uri uri) { url = uri.AbsoluteUri; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };
        public static UnityWebRequest Get(Uri uri) => Get(uri.AbsoluteUri);
        public static UnityWebRequest Post(string uri, string postData) => new UnityWebRequest(uri, kHttpVerbPOST) { downloadHandler = new DownloadHandlerBuffer(), uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) };

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isDone => m_Op != null && m_Op.isDone;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        /// <summary>
        /// Progress jumps from 0 to 1 on completion with nothing in between, while Unity reports
        /// the fraction downloaded so far.
        /// </summary>
        public float downloadProgress => isDone ? 1f : 0f;
        public ulong downloadedBytes => (ulong)(downloadHandler?.data?.Length ?? 0);

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a request header with a null or empty name");
            if (value == null) throw new ArgumentException("Cannot set a request header with a null");
            m_RequestHeaders[name] = value;
        }
        public string GetRequestHeader(string name) => m_RequestHeaders.TryGetValue(name, out var v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => m_ResponseHeaders;
        public string GetResponseHeader(string name) => m_ResponseHeaders?.FirstOrDefault(kv => string.Equals(kv.Key, name, StringComparison.OrdinalIgnoreCase)).Value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            m_Op = new UnityWebRequestAsyncOperation { webRequest = this };
            downloadHandler ??= new DownloadHandlerBuffer();
            if (!Uri.TryCreate(url, UriKind.Absolute, out _)) url = "http://" + url;   // as Unity does for a URL without a scheme
            var uri = new Uri(url);
            if (uri.IsFile) { ReadFile(uri); Finish(); }
            else Task.Run(async () => { await SendHttp(); Finish(); });
            return m_Op;
        }
        void Finish()
        {
            downloadHandler.isDone = true;
            m_Op.MarkDone();
            Engine.OnMainThread(m_Op.FireCompleted);
        }

        void ReadFile(Uri uri)
        {
            string path = uri.LocalPath;
            if (File.Exists(path)) { downloadHandler.m_Data = File.ReadAllBytes(path); responseCode = 200; result = Result.Success; m_ResponseHeaders = new Dictionary<string, string>(); }
            else { error = "Cannot connect to destination host"; result = Result.ConnectionError; responseCode = 0; m_ResponseHeaders = new Dictionary<string, string>(); }
        }

        async Task SendHttp()
        {
            try
            {
                using var msg = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler?.data != null) msg.Content = new ByteArrayContent(uploadHandler.data);
                foreach (var h in m_RequestHeaders)
                    if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value)) msg.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                // A timeout of 0 becomes a 100-second limit here, while Unity treats 0 as no
                // timeout. On expiry the request ends as a ConnectionError.
                using var cts = new System.Threading.CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : TimeSpan.FromSeconds(100));
                using var resp = await s_Client.SendAsync(msg, cts.Token);
                var body = await resp.Content.ReadAsByteArrayAsync();
                var headers = new Dictionary<string, string>();
                foreach (var h in resp.Headers.Concat(resp.Content.Headers)) headers[h.Key] = string.Join(", ", h.Value);
                m_ResponseHeaders = headers;
                downloadHandler.m_Data = body;
                responseCode = (long)resp.StatusCode;
                if (responseCode >= 400) { result = Result.ProtocolError; error = $"HTTP/1.1 {responseCode} {resp.ReasonPhrase}"; }
                else result = Result.Success;
            }
            catch (TaskCanceledException) { result = Result.ConnectionError; error = "Request timeout"; m_ResponseHeaders = new Dictionary<string, string>(); }
            catch (HttpRequestException e) { result = Result.ConnectionError; error = e.HttpRequestError == HttpRequestError.ConnectionError ? "Cannot connect to destination host" : e.Message; m_ResponseHeaders = new Dictionary<string, string>(); }
        }

        /// <summary>
        /// Abort and Dispose do nothing in this stub. Unity cancels the transfer on Abort, and on
        /// Dispose releases the request and, by default, its handlers.
        /// </summary>
        public void Abort() { }
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET) { downloadHandler = new DownloadHandlerTexture() };
        /// <summary>
        /// The nonReadable flag is ignored, so the texture stays readable, unlike Unity.
        /// </summary>
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) => GetTexture(uri);
    }
    public static class UnityWebRequestAssetBundle
    {
        /// <summary>
        /// This returns a plain GET with a buffer handler, so no asset bundle is built, unlike
        /// Unity, which attaches an asset-bundle download handler.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri) => UnityWebRequest.Get(uri);
    }
}
