/*
 * Loads text, JSON and XML, mostly through UnityWebRequest, so each of those paths must be a full
 * URI. GetStreamingPathStr and GetStreamingPathByte wait for their request on the calling thread,
 * while ReadStreamingFileAsync is a coroutine that hands the bytes to a callback. The XML readers
 * fetch bytes through GetRootXmlNode, strip a UTF-8 byte order mark and parse the root element.
 * They then flatten child elements into dictionaries, either one value per leaf or lists of values
 * under a node named after the platform. The XElement helpers instead load and save a local file
 * path directly.
 */
using System.Collections;
using UnityEngine.Networking;
using LitJson;
using System.Text;
using System;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class FileRead {

	/// <summary>
	/// Reads the whole file at a local path as UTF-8 in one call.
	/// </summary>
	public static string Read(string path){
		System.Text.Encoding encoding = new System.Text.UTF8Encoding(true);
		StreamReader sr =new StreamReader(path,encoding);
		string s= sr.ReadToEnd();
		sr.Close ();
		sr.Dispose ();
		return s;
	}
	public static void Write(string path){
		
	}
	/// <summary>
	/// 组装从文件里读取的数据-转换为float数组-xyz
	/// </summary>
	/// <param name="str"></param>
	/// <param name="count">大小</param>
	/// <returns></returns>
	public static float[] AssembleData(string str,int count){
		// Accepts text such as "(1.5, 2, 3)": the outer parentheses are trimmed, values are split
		// on commas and parsed with the invariant culture, so a dot is always the decimal mark;
		// entries past the parsed values stay 0, and more values than count throw
		// IndexOutOfRangeException.
		str = str.Trim ();
		str = str.TrimStart ('(');
		str = str.TrimEnd (')');
		string[] strArr = str.Split (',');
		float[] v = new float[count];
		for (int i = 0; i < strArr.Length; i++) {
			v [i] = float.Parse (strArr[i], System.Globalization.CultureInfo.InvariantCulture);
		}
		return v;
	}
	/// <summary>
	/// 去除引号
	/// </summary>
	/// <param name="str"></param>
	/// <returns></returns>
	public static string RemoveQuote(string str){
		// Only leading and trailing double quotes are removed, after surrounding whitespace; inner
		// quotes stay.
		str = str.Trim ();
		str = str.TrimStart ('"');
		str = str.TrimEnd ('"');
		return str;
	}
    /// <summary>
    /// 获取StreamingAssets目录文件
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string GetFileStr(string path)
    {
        return GetStreamingPathStr(path);
    }
    /// <summary>
    /// 返回StreamingAssets目录文件json
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static JsonData GetJson(string path)
    {
        return JsonMapper.ToObject(GetStreamingPathStr(path));
    }

    public static JsonData GetJsonFromBytes(byte[] bytebuffer)
    {
        return JsonMapper.ToObject(Encoding.UTF8.GetString(bytebuffer));
    }
    /// <summary>
    /// 返回StreamingAssets目录文件str
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string GetStreamingPathStr(string path)
    {
        // Returns an empty string when the request fails, after logging the error, so a failed
        // read looks the same as an empty file.
        string text = "";
        // new Uri throws UriFormatException for a relative path, so path must be absolute or a
        // full URI.
        Uri uri = new Uri(path);
        UnityWebRequest www = UnityWebRequest.Get(uri);
        MyLog.log.DebugFormat("调用GetStreamingPathStr={0}", uri);

        www.SendWebRequest();
        // Spins until the request finishes, holding the calling thread for the whole download.
        while (!www.isDone) { }
        if (www.isNetworkError || www.isHttpError)
        {
            MyLog.log.DebugFormat("调用GetStreamingPathStr={0},error={1}", uri, www.error);
            www.Dispose();
        }
        else
        {
            byte[] data = www.downloadHandler.data;

            www.Dispose();
            // The data is read before Dispose and then decoded with any UTF-8 BOM removed.
            text = UTF8BOMByteToString(data);
        }
        return text;

    }

    /// <summary>
    /// Coroutine form of the read: it must run through StartCoroutine, yields until the request
    /// completes, and calls OnReadEnd with the raw bytes only on success; on failure the callback
    /// is never called.
    /// </summary>
    public static IEnumerator ReadStreamingFileAsync(string path, Action<byte[]> OnReadEnd = null)
    {
        Uri uri = new Uri(path);
        UnityWebRequest request = UnityWebRequest.Get(uri);
        MyLog.log.DebugFormat("调用GetStreamingPathStr={0}", uri);

        var op = request.SendWebRequest();
        yield return op;

        if (request.isNetworkError || request.isHttpError)
        {
            MyLog.log.DebugFormat("调用GetStreamingPathStr={0},error={1}", uri, request.error);
            request.Dispose();
        }
        else
        {
            byte[] data = request.downloadHandler.data;
            request.Dispose();
            // Forces a garbage collection before the callback, which runs after the request has
            // been disposed.
            GC.Collect();
            OnReadEnd?.Invoke(data);
        }

    }

    private static string UTF8BOMByteToString(byte[] data)
    {
        string text;
        // Skips the three BOM bytes EF BB BF when present; data of three bytes or fewer is decoded
        // whole.
        if (data.Length > 3 && data[0] == 0xef && data[1] == 0xbb && data[2] == 0xbf)
            text = Encoding.UTF8.GetString(data, 3, data.Length - 3);
        else
            text = Encoding.UTF8.GetString(data);
        return text;
    }

    private static byte[] GetStreamingPathByte(string path)
    {
        // Returns null on a network or HTTP error and the raw bytes otherwise; like
        // GetStreamingPathStr, it blocks until the request is done.
        byte[] data = null;

        Uri uri = new Uri(path);
        UnityWebRequest www = UnityWebRequest.Get(uri);
        MyLog.log.Debug(uri);
        www.SendWebRequest();
        while (!www.isDone) { }
        if (www.isNetworkError || www.isHttpError)
        {
            MyLog.log.Debug(www.error);
        }
        else
        {
            data = www.downloadHandler.data;
        }
        www.Dispose();
        return data;
    }

    /// <summary>
    /// 读取配置文件的节点
    /// </summary>
    /// <param name="xmlPath"></param>
    /// <returns></returns>
    public static Dictionary<string, string> ReadXmlConfig(string xmlPath)
    {
        // Only children with exactly one child node are kept, so a leaf like <a>1</a> gives "a" ->
        // "1"; empty elements and elements with several children are skipped, and a repeated name
        // makes Dictionary.Add throw ArgumentException.
        Dictionary<string, string> dic = new Dictionary<string, string>();
        XmlNode root = GetRootXmlNode(xmlPath);
        foreach (XmlNode node in root.ChildNodes)
        {
            if (node.ChildNodes.Count == 1)
            {
                dic.Add(node.Name, node.InnerText);
            }
        }
        return dic;
    }
    /// <summary>
    /// 读取配置文件:到挂接文件名称
    /// </summary>
    /// <param name="xmlPath"></param>
    /// <returns></returns>
    public static Dictionary<string, List<string>> ReadMuiltyXmlConfig(string xmlPath, string platform)
    {
        var rootNode = GetRootXmlNode(xmlPath);
        return GetNodeDic(rootNode, platform);
    }

    public static Dictionary<string, List<string>> ReadMuiltyXmlConfig(XmlNode parentNode, string platform)
    {
        return GetNodeDic(parentNode, platform);
    }

    /// <summary>
    /// Looks only at root children that have more than one child node and whose name equals
    /// platform. Their children are grouped by name, so
    /// &lt;Android&gt;&lt;b&gt;x&lt;/b&gt;&lt;b&gt;y&lt;/b&gt;&lt;/Android&gt; with platform
    /// "Android" gives "b" -&gt; [x, y]. A platform node with a single child is skipped, and
    /// several nodes with the platform name merge into one dictionary.
    /// </summary>
    private static Dictionary<string, List<string>> GetNodeDic(XmlNode rootNode, string platform)
    {
        Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
        foreach (XmlNode node in rootNode.ChildNodes)
        {
            if (node.ChildNodes.Count > 1)
            {

                if (node.Name == platform)
                {
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        if (dic.ContainsKey(childNode.Name))
                        {
                            dic[childNode.Name].Add(childNode.InnerText);
                        }
                        else
                        {
                            dic.Add(childNode.Name, new List<string>());
                            dic[childNode.Name].Add(childNode.InnerText);
                        }

                    }
                }
            }
        }
        return dic;
    }

    public static string getStreamingAssetText(string path)
    {
        return GetStreamingPathStr(path);
    }
    /// <summary>
    /// 获取配置文件的根节点
    /// </summary>
    /// <param name="xmlPath"></param>
    /// <returns></returns>
    private static XmlNode GetRootXmlNode(string xmlPath)
    {
        XmlDocument xml = new XmlDocument();
        // With no resolver, external DTDs and entities are not fetched while loading.
        xml.XmlResolver = null;
        byte[] data = FileRead.GetStreamingPathByte(xmlPath);
        string text = "";
        byte[] utf8_bom = new byte[3] { 0xef, 0xbb, 0xbf };
        // Strips a leading UTF-8 BOM before the text is parsed.
        if (data[0] == utf8_bom[0] && data[1] == utf8_bom[1] && data[2] == utf8_bom[2])
            text = Encoding.UTF8.GetString(data, 3, data.Length - 3);
        else
            text = Encoding.UTF8.GetString(data);
        xml.LoadXml(text);

        // Returns the document element, so callers work below the root tag.
        return xml.DocumentElement;
    }
    /// <summary>
    /// 设置节点
    /// </summary>
    /// <param name="eleName"></param>
    /// <param name="value"></param>
    /// <param name="path"></param>
    public static void SetXElement(string eleName, string value, string path)
    {
        // Works on a local file path: the whole document is loaded, the element's value replaced
        // and the file saved back in full.
        XElement xml = FileRead.GetXElement(eleName, path);
        xml.Value = value.ToString();
        xml.Document.Save(path);
    }
    /// <summary>
    /// 获取节点
    /// </summary>
    /// <param name="eleName"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    public static XElement GetXElement(string eleName, string path)
    {
        XDocument xDoc = XDocument.Load(path);
        // Element finds only a direct child of the root with that name and returns null when there
        // is none.
        return xDoc.Root.Element(eleName);
    }



    /// <summary>
    /// 获取AssetBundle
    /// </summary>
    /// <param name="xmlPath"></param>
    /// <param name="nodeName"></param>
    /// <returns></returns>
    public static Dictionary<string, List<string>> GetBundles(string xmlPath, string nodeName, string platform)
    {
        var rootNode = GetRootXmlNode(xmlPath);
        // nodeName is an XPath evaluated from the root element; GetNodeDic then applies the
        // platform filter beneath that node.
        return ReadMuiltyXmlConfig(rootNode.SelectSingleNode(nodeName), platform);
    }

    public static String getFileName(String path)
    {
        // Keeps the text after the last '/', so "a/b/c.txt" gives "c.txt"; with no '/', lastIndex
        // is -1 and the whole path comes back, and backslashes are not treated as separators.
        int lastIndex = path.LastIndexOf('/');
        return path.Substring(lastIndex + 1, path.Length - lastIndex - 1);
    }

}
