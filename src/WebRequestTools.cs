/*
 * Static coroutine helpers for authenticated HTTP GET requests, meant to be run with
 * StartCoroutine. Both add the ut and user-agent headers from the IAuthenticateDataManager module
 * when one is registered. Each treats a transport or HTTP error, a JSON body with a non-zero code,
 * or a JSON body with an error key as a failure, and disposes the request on each of its return
 * paths. HttpGet passes the response text to onSuccess; HttpDownloadFile reports progress while it
 * waits, optionally transforms the bytes, writes them to a file, and reports the path and length.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using LitJson;
using System;
using System.Linq;
using System.IO;

public class WebRequestTools
{
    /// <summary>
    /// 发送普通Get请求
    /// </summary>
    public static IEnumerator HttpGet(string url, Action<string> onSuccess, Action<string> onError = null)
    {
        MyLog.log.DebugFormat(@"<color=#9400D3>======></color>[开始发送网络请求]:url={0}", url);
        UnityWebRequest request = UnityWebRequest.Get(url);
        IAuthenticateDataManager authmng = ContextToolsGlobal.getModule<IAuthenticateDataManager>();
        if (authmng != null)
        {
            // getAuthenData() is called once for each field rather than cached.
            string token = authmng.getAuthenData().UT;
            string ua = authmng.getAuthenData().UserAgent;
            string familycode = authmng.getAuthenData().FamilyCode;
            MyLog.log.DebugFormat("UserAgent={0}", ua);
            request.SetRequestHeader("ut", token);
            request.SetRequestHeader("user-agent", ua);
            // The familycode header is sent only when it is non-empty; ut and user-agent are
            // always set once an auth module exists.
            if (!string.IsNullOrEmpty(familycode))
                request.SetRequestHeader("familycode", familycode);
        }
        yield return request.SendWebRequest();
        if (request.isNetworkError || request.isHttpError)
        {
            MyLog.log.ErrorFormat(@"======>[网络请求错误！]{0}", request.error + "   :" + url);
            // onError gets Unity's error text; onSuccess is not called on this path.
            onError?.Invoke(request.error);
            request.Dispose();
        }
        else
        {
            string contentType = "";
            // Without a Content-Type header, contentType stays empty, so the body skips the JSON
            // checks and counts as success.
            if (request.GetResponseHeaders().ContainsKey("Content-Type"))
                contentType = request.GetResponseHeaders()["Content-Type"];
            string responsetext = request.downloadHandler.text;
            if (contentType.Contains("json"))
            {
                JsonData jsondata = JsonMapper.ToObject(responsetext);
                // The code is compared as text, so both a numeric 0 and the string "0" count as
                // success.
                if (jsondata.ContainsKey("code") && jsondata["code"].ToString() != "0") //opcode不为0代表出错
                {
                    // The error callback receives the re-serialized JSON passed through
                    // UnicodeEncoder.Unicode2String, not the raw body.
                    string response = UnicodeEncoder.Unicode2String(jsondata.ToJson());
                    MyLog.log.ErrorFormat("======>[返回结果错误:]url={0},response={1}", url, response);
                    onError?.Invoke(response);
                    request.Dispose();
                    yield break;
                }
                // Checked only when code is absent or zero.
                if (jsondata.ContainsKey("error"))  //lms验证错误
                {
                    string response = UnicodeEncoder.Unicode2String(jsondata.ToJson());
                    MyLog.log.ErrorFormat("======>[网络错误:]url={0},response={1}", url, response);
                    onError?.Invoke(response);
                    request.Dispose();
                    yield break;
                }
            }
            MyLog.log.DebugFormat("<color=#FFFF00>======></color>[WebRequestTools 获取结果成功] url={0},\n 获取结果={1}", url, request.downloadHandler.text);
            // onSuccess receives the raw body text, unparsed, whatever the content type.
            onSuccess?.Invoke(request.downloadHandler.text);
            request.Dispose();
        }
    }

    public static IEnumerator HttpDownloadFile(string url, string filename, DownFileWriteType writetype, Action<string, long> onSuccess, Action<string> onError = null, Action<float> onUpdateProgress = null, int timeout = 60)
    {
        MyLog.log.DebugFormat("开始下载请求 url={0}", url);
        // The target directory is created before the request so the FileStream below can open the
        // file.
        string directory = Path.GetDirectoryName(filename);
        if (!Directory.Exists(directory))
            Directory.CreateDirectory(directory);
        UnityWebRequest request = UnityWebRequest.Get(url);
        IAuthenticateDataManager authmng = ContextToolsGlobal.getModule<IAuthenticateDataManager>();
        if (authmng != null)
        {
            string token = authmng.getAuthenData().UT;
            string ua = authmng.getAuthenData().UserAgent;
            request.SetRequestHeader("ut", token);
            request.SetRequestHeader("user-agent", ua);
            // The timeout argument is applied only inside this branch; without an auth module, the
            // request keeps UnityWebRequest's default.
            request.timeout = timeout;
            MyLog.log.DebugFormat("UserAgent={0}", ua);
        }
        UnityWebRequestAsyncOperation asyncOp = request.SendWebRequest();
        // Progress is reported once per frame while the request runs; the loop exits once it is
        // done, so the last value reported can be below 1.
        while (!asyncOp.isDone)
        {
            onUpdateProgress?.Invoke(asyncOp.progress);
            yield return null;
        }
        if (request.isNetworkError || request.isHttpError)
        {
            MyLog.log.ErrorFormat("网络请求错误！{0}", request.error + "   :" + url);
            // Shows a toast on failure as well as calling onError.
            ToastWindowController.Show("109", 180f);
            onError?.Invoke(request.error);
            request.Dispose();
        }
        else
        {
            string contentType = "";
            if (request.GetResponseHeaders().ContainsKey("Content-Type"))
                contentType = request.GetResponseHeaders()["Content-Type"];
            // The same JSON error checks as HttpGet, so an error body is not written to the file.
            if (contentType.Contains("json"))
            {
                JsonData jsondata = JsonMapper.ToObject(request.downloadHandler.text);
                if (jsondata.ContainsKey("code") && jsondata["code"].ToString() != "0") //opcode不为0代表出错
                {
                    MyLog.log.ErrorFormat("返回结果错误:{0}", jsondata.ToJson());
                    onError?.Invoke(jsondata.ToJson());
                    request.Dispose();
                    yield break;
                }
                if (jsondata.ContainsKey("error"))  //lms验证错误
                {
                    MyLog.log.ErrorFormat("网络超时:{0}", jsondata.ToJson());
                    onError?.Invoke(jsondata.ToJson());
                    request.Dispose();
                    yield break;
                }
            }
            long filelength = 0;
            using (FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                // The bytes are copied out and the request is disposed here, before the
                // transforms, so the handler's buffer is released early.
                var data = request.downloadHandler.data;
                request.Dispose();
                // Both Decrypt and XOREncrypt first AES-decrypt the download; XOREncrypt then XORs
                // the decrypted bytes with the same key.
                if (writetype == DownFileWriteType.Decrypt || writetype == DownFileWriteType.XOREncrypt)
                    data = AESEncryption.Decrypt(data, GlobalConstant.AESKey);
                if (writetype == DownFileWriteType.XOREncrypt)
                    data = SimpleEncryption.XOREncrypt(data, GlobalConstant.AESKey);
                // filelength is the length after any transform, and that is what onSuccess
                // reports.
                filelength = data.Length;
                if (data != null)
                    fs.Write(data, 0, data.Length);
                data = null;
                // The reference to the large array is dropped and a collection is forced to
                // reclaim it right away.
                System.GC.Collect();
            }
            MyLog.log.DebugFormat("文件下载成功!{0}", filename);
            // Runs after the using block has closed the file, so the callback can open it at once.
            onSuccess?.Invoke(filename, filelength);
        }
    }
}
