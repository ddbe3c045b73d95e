/*
 * Fetches the URL as a texture in a coroutine and, when the request ends without a network or HTTP
 * error, sets it on this object's RawImage; on error it only logs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Downloads an image into the RawImage on this object (the user's avatar).
/// </summary>
public class ImageDownloader : MonoBehaviour
{
    public void SetOnlineTexture(string url)
    {
        StartCoroutine(download(url));
    }

    IEnumerator download(string url)
    {
        UnityWebRequest request = UnityWebRequestTexture.GetTexture(url);
        yield return request.SendWebRequest();
        // On failure the RawImage keeps its previous texture.
        if (request.isNetworkError || request.isHttpError)
        {
            MyLog.log.ErrorFormat("图片下载失败 url={0},error={1}", url, request.error);
            yield break;
        }
        GetComponent<RawImage>().texture = DownloadHandlerTexture.GetContent(request);
    }
}
