/*
 * Keeps one AssetBundle file per code up to date with the server, under
 * persistentDataPath/DigitalBodyAB, together with a colon-separated record of what was saved. It
 * also applies vertex data read from a binary file to scene meshes. The downloader compares the
 * record stored in PreferencesTools under the subclass key against the code, the file size on disk
 * and the server versions, and downloads when any of them differs. The record is written only
 * after a download succeeds. Success, no update needed and handled failures all end in
 * OnDownloadComplete, with the saved path or an empty string. StaticMeshChangeVertices loads
 * vertex arrays first, and Change writes them into the meshes afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using System;
/// <summary>
/// Product downloader.
/// 商品数字模型的下载器
/// 如果检测到商品更新（对比版本号），则启动下载，下载后存储到磁盘，并记录下版本号
/// 如果商品暂时不下载，则记录商品的模型版本号
/// 用于比对以判断是否需要重新下载
/// </summary>
public abstract class AssetBundleDownloaderBase : MonoBehaviour
{



    /// <summary>
    /// Server info held from the info request until the download finishes; its ToString is what
    /// gets saved as the local record.
    /// </summary>
    CommonModelParams resultParam;



    /// <summary>
    /// 获取持久化AB文件是否存在的Key
    /// </summary>
    /// <returns></returns>


    protected abstract string getPrefKeys();
    protected abstract string getABCode() ;
    protected abstract string getChineseName() ;
    protected abstract void OnDownloadComplete(String s);
    protected abstract void OnUpdateProgress(float s);


    /// <summary>
    /// 获取当前的通用骨骼AB模型全路径
    /// </summary>
    /// <returns></returns>
    protected string getFullABPath(string AB_code) {

       string  path = System.IO.Path.Combine( Application.persistentDataPath , "DigitalBodyAB");

        // The folder is created on demand, so callers can write to or stat the returned path
        // directly.
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }


        // The file name is the code itself, giving persistentDataPath/DigitalBodyAB/<code>.
        string abfilename =path+ "/" + AB_code;
        return abfilename;
    }






    /// <summary>
    /// 启动通用目标模型的ab包下载 
    /// </summary>

    public void startLoadCommonAB() {

        checkAndDownloadAB();
    }

    private void showlog(string log) {

        // The messages act as format strings, with {0} filled from getChineseName.
        MyLog.log.DebugFormat(log, getChineseName());
    }

    /// <summary>
    /// 检查并下载通用的目标骨骼AB包
    /// 1.没有下载过，启动下载
    /// 2。有下载过，但是从服务器发现更高版本，启动下载
    /// </summary>
    void checkAndDownloadAB() {
        string prefstr = PreferencesTools.Instance .getString(getPrefKeys());
        string code = getABCode();
        //本地查找记录
        if (string.IsNullOrEmpty(prefstr))
        {
            //这个是第一次运行APP，启动网络请求下载
            showlog( "{0}AB缓存信息为空时，重新下载（首次运行）");
            startDownloadAB();
            return;
        }

        //如果代码不一样也启动重新下载（存在特殊情况）
        CommonModelParams Localparms = new CommonModelParams();
        Localparms.fromString(prefstr);

        // A record saved for a different code means the file on disk belongs to another bundle.
        if (code !=Localparms.ABCode) {

            showlog("{0}ABCode与缓存不一致，重新下载");
            startDownloadAB();

            return;
        }

        //检查缓存文件是否存在磁盘中
        FileInfo abfile = new FileInfo(getFullABPath(code));

        // Rawsize, taken from the server's rawSize when the record was saved, is compared with the
        // byte length of the file on disk. A mismatch, like a missing file, starts a download.
        if (!abfile.Exists || abfile.Length!= Localparms.Rawsize) //如果ab文件不存在则进行模型下载
        {
            showlog("{0}ABcode模型缓存大小和实际文件大小不一致，重新下载");
            startDownloadAB();
            return;
        }else //否则需要商品是否需要更新
        {
            checkABNeedUpdate(Localparms);
        }
    
    
    }

    /// <summary>
    /// Fetches the current server info and downloads only if the remote app version is higher, or
    /// the same with a higher bundle version. Example: local AppVer 3 and ABVer 7 against remote 3
    /// and 8 downloads; remote 2 and 9 does not, because the app version is compared first.
    /// </summary>
    void checkABNeedUpdate(CommonModelParams localParm) {

         webGetABDownloadInfo((CommonModelParams parm,string url) =>
        {

            MyLog.log.DebugFormat("本地ABInfo={0}, 远程ABInfo={1}", localParm.ToString(), parm.ToString());

            if (parm.AppVer > localParm.AppVer)
            {

                showlog("{0}的AB下载处理中，远程AB包的app版本号大于本地，开始下载");
                // startDownloadAB requests the info again and uses that copy, not parm.
                startDownloadAB();

            }
            else if (parm.AppVer == localParm.AppVer&&
                    parm.ABVer > localParm.ABVer)
            {
                showlog("{0}的AB下载处理中，app版本好相同，远程AB包的ab版本号大于本地,开始下载");
                startDownloadAB();

            }
            else
            {

                DonotNeedDownloadAB();

            }

        });

    }








    /// <summary>
    /// 获取AB包信息，大小
    /// 如果成功，则启动下载
    /// 如果失败则，告知，并继续
    /// </summary>
    void webGetABDownloadInfo(Action<CommonModelParams,string> OnSuccess = null) {

        string code = getABCode();
        // The app version sent with the request comes from the authentication data, and the
        // platform is always sent as "android".
        string appver = ContextToolsGlobal.getModule<IAuthenticateDataManager>().getAuthenData().AppVersion;
        string abtype = "android";
        string url = PropertiesManager.Instance.getDownloadIndivualModelUrl(code, appver, abtype);

        StartCoroutine(WebRequestTools.HttpGet(url, (s) =>
        {
            MyLog.log.DebugFormat("准备下载的AB包信息={0}", s);

            // Reads data.size, data.version, data.appVersion and data.url directly, so a missing
            // one throws inside the callback and OnSuccess is not called. Only rawSize is checked
            // first, and it defaults to 0.
            JsonData jd = JsonMapper.ToObject(s);
            //提取返回值

            long filesize = ValueParser.parseLong(jd["data"]["size"].ToString());
            //出现不能  ContainsKey 正常 jd["data"] 类型判断错误，应该是JsonObject类型
            long rawsize = jd["data"].ContainsKey("rawSize") ? ValueParser.parseLong(jd["data"]["rawSize"].ToString()) : 0;

            int abver = ValueParser.parseInt(jd["data"]["version"].ToString());
            int appver = ValueParser.parseInt(jd["data"]["appVersion"].ToString());
            // This is a path relative to the domain; OnGetCommonABInfoSuccess adds getDomainUrl in
            // front of it.
            string abdownloadUrl = jd["data"]["url"].ToString();

            CommonModelParams param = new CommonModelParams();
            param.ABCode = code;
            param.ABVer = abver;
            param.Filesize = filesize;
            param.Rawsize = rawsize;
            param.AppVer = appver;





            if (OnSuccess != null) OnSuccess(param, abdownloadUrl);



        }, (s) => {

            MyLog.log.ErrorFormat("AssetBundleDownladerBase 获取AB信息失败 {0}，但是继续往下运行", s);
            //提示用户
            ToastWindowController.Show("101", 5.0f);


            // A failed info request still lets startup continue. A toast shows for 5 seconds, and
            // any cached file is treated as current.
            DonotNeedDownloadAB();

        }));
    }

    /// <summary>
    /// The info is stored in resultParam before the download starts because the success callback
    /// saves resultParam as the record.
    /// </summary>
    void startDownloadAB()
    {
        
        
             showlog( "{0}准备开始下载模型AB包");
        webGetABDownloadInfo((CommonModelParams parm,string url)=> {
            resultParam = parm;
                OnGetCommonABInfoSuccess(url);

        });

      

    }

    /// <summary>
    /// Reports completion with an empty path, the same value a failed download reports.
    /// </summary>
    void DonotNeedDownloadAB() {
        showlog("{0}的模型AB包不需要下载！");
        OnDownloadComplete("");

    }


    /// <summary>
    /// 获取AB信息成功之后，进行这里
    /// </summary>
    void OnGetCommonABInfoSuccess(string url) {

        string fullUrl = PropertiesManager.Instance.getDomainUrl() + url;



        string downloadPath = getFullABPath(getABCode());

        // Downloads straight to the cached file path using the XOREncrypt write type. Progress
        // values are passed on to the subclass.
        StartCoroutine(WebRequestTools.HttpDownloadFile(fullUrl, downloadPath, DownFileWriteType.XOREncrypt,
         (s, size) => {

             MyLog.log.DebugFormat("AB包文件下载完毕！{0}", s);

             // Saved only after a successful download. This record is what checkAndDownloadAB
             // compares on the next start.
             PreferencesTools.Instance.setString(getPrefKeys(), resultParam.ToString());

             OnDownloadComplete(s);

         }, (s) =>
         {
             // On failure nothing is saved, so the next start downloads again; the callers still
             // get OnDownloadComplete and carry on with whatever is cached.
             MyLog.log.ErrorFormat("通用AB包数据下载失败 {0}", s);
             OnDownloadComplete("");

         }, (s) =>
         {

             OnUpdateProgress(s);

         },60));







    }




    /// <summary>
    /// 删除组件需要
    /// </summary>
    public void Dispose()
    {
        Destroy(gameObject);

    }



}

/// <summary>
/// Version and size info for one bundle, stored as ABVer:ABCode:Filesize:Rawsize:AppVer. Example:
/// "8:body:1024:2048:3" is ABVer 8, code "body", sizes 1024 and 2048, and AppVer 3.
/// </summary>
public class CommonModelParams
{


    int aBVer = 0;
    int appVer = 0;
    string aBCode;
    long filesize;
    long rawsize;

    /// <summary>
    /// 获取商品模型的版本号
    /// </summary>
    /// <returns></returns>
    public int ABVer { get => aBVer; set => aBVer = value; }





    public string ABCode { get => aBCode; set => aBCode = value; }

    /// <summary>
    /// 获取文件大小，私有化服务器
    /// </summary>
    /// <returns>The file size.</returns>

    public long Filesize { get => filesize; set => filesize = value; }

    /// <summary>
    /// Gets the size of the original file.
    /// </summary>
    /// <returns>The original file size.</returns>

    public long Rawsize { get => rawsize; set => rawsize = value; }
    public int AppVer { get => appVer; set => appVer = value; }

    public override string ToString()
    {

        return ABVer + ":" + ABCode + ":" + filesize + ":" + rawsize + ":" + AppVer;


    }

    /// <summary>
    /// 从字符创中解析数据
    /// </summary>
    /// <param name="str">String.</param>
    public void fromString(string str)
    {

        // Splits on ':', so a code that contains ':' moves every later field. A record with three
        // parts leaves rawsize and appVer at 0, and fewer than three parts throws
        // IndexOutOfRangeException.
        string[] strs = str.Split(':');


        ABVer = ValueParser.parseInt(strs[0]);
        ABCode = strs[1];
        filesize = ValueParser.parseLong(strs[2]);
        if (strs.Length > 3) rawsize = ValueParser.parseLong(strs[3]);
        if (strs.Length > 4) appVer = ValueParser.parseInt(strs[4]);


    }

    /// <summary>
    /// Checks only the number of parts: it returns true for exactly five, whatever they contain,
    /// and does not read the instance's fields.
    /// </summary>
    public bool checkValid(string str)
    {
        string[] strs = str.Split(':');

        if (strs.Length != 5) return false;



        return true;


    }
    /// <summary>
    /// Compares all five fields. GetHashCode combines the same five, so equal records hash alike.
    /// </summary>
    public override bool Equals(object obj)
    {
        var parms = obj as CommonModelParams;
        return parms != null &&
               aBVer == parms.aBVer &&
               aBCode == parms.aBCode &&
        filesize == parms.filesize &&
        rawsize == parms.rawsize &&
        appVer == parms.appVer;
    }

    public override int GetHashCode()
    {
        int hashCode = 1168599805;
        hashCode = hashCode * -1521134295 + aBVer.GetHashCode();
        hashCode = hashCode * -1521134295 + appVer.GetHashCode();
        hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(aBCode);
        hashCode = hashCode * -1521134295 + filesize.GetHashCode();
        hashCode = hashCode * -1521134295 + rawsize.GetHashCode();
        return hashCode;
    }
}



/// <summary>
/// Reads per-object vertex arrays in Load and writes them into those objects' meshes in Change.
/// VerticesDic is created by Load, so Change must run after Load has finished.
/// </summary>
public class StaticMeshChangeVertices
{
    Dictionary<GameObject, Vector3[]> VerticesDic;

    /// <summary>
    /// Static and shared by every instance. Each handler receives the vertex array of any object
    /// whose name it accepts, before the array is stored.
    /// </summary>
    public static List<IModelSpecialWork> specialWorkList = new List<IModelSpecialWork>();

    Transform Parent;

    Vector3 HairChangePos;

    //加载形态改变的DAT数据
    public System.Collections.IEnumerator Load(string Path,Transform parent, Action<System.Object> onCompleted)
    {
        //初始化变形缓冲
        VerticesDic = new Dictionary<GameObject, Vector3[]>();
        Parent = parent;

        // Going through Uri turns an absolute file path into a file URL that UnityWebRequest can
        // fetch.
        System.Uri uri = new System.Uri(Path);
        UnityEngine.Networking.UnityWebRequest request = UnityEngine.Networking.UnityWebRequest.Get(uri.AbsoluteUri);
        yield return request.SendWebRequest();

        // A failed request (a missing file) gives no data and nothing to change; the request is
        // released even when the data does not parse.
        byte[] vertexBuffer = request.downloadHandler.data;


        try
        {
            if (!request.isNetworkError && !request.isHttpError) ReadByteToMesh(vertexBuffer, Path);
        }
        finally
        {
            request.Dispose();
        }
        vertexBuffer = null;



        // Hands the path back even when the request failed and nothing was read.
        if (onCompleted != null) onCompleted(Path);
    }

    /// <summary>
    /// Reads single-byte chars up to a zero and returns them as ASCII, after clearing the shared
    /// buffer. index also counts the terminator, hence index - 1. Example: "arm\0" leaves index at
    /// 4 and returns "arm". A name longer than 128 characters throws.
    /// </summary>
    private string readstring(byte[] buffer, System.IO.BinaryReader br)
    {
        System.Array.Clear(buffer, 0, buffer.Length);
        char oneChar = ' ';
        int index = 0;
        while (oneChar != '\0')
        {
            oneChar = br.ReadChar();
            if (oneChar != '\0') {
                if (index >= buffer.Length)
                {
                    throw new System.IO.InvalidDataException("name length exceeds " + buffer.Length);
                }
                buffer[index] = (byte)oneChar;
            }
            index++;
        }

        return System.Text.Encoding.ASCII.GetString(buffer).Substring(0, index - 1);
    }

    /// <summary>
    /// The count is stored as a float and truncated. It must fit the remaining bytes at 12 per
    /// vertex (three floats): with 120 bytes left, counts 0 to 10 pass and 11 throws.
    /// </summary>
    private static int readVertexCount(System.IO.BinaryReader br)
    {
        int count = (int)br.ReadSingle();
        long remaining = br.BaseStream.Length - br.BaseStream.Position;
        if (count < 0 || count > remaining / 12)
        {
            throw new System.IO.InvalidDataException("vertex count out of range: " + count);
        }
        return count;
    }

    private void ReadByteToMesh(byte[] byteArr, string path)
    {
        //使用从 byteArr 到新的内存存储流。 要写入当前流中的数据。 
        System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.MemoryStream(byteArr), System.Text.Encoding.ASCII);

        byte[] cppbuffer = new byte[128];
        var totalLength = 0.0f;
        // The header is two floats; the first is skipped and the second is the record count. An
        // empty buffer gives zero records.
        if (br.PeekChar() != -1) { br.ReadSingle(); }
        if (br.PeekChar() != -1) { totalLength = br.ReadSingle(); }

        MyLog.log.Debug("DefoarmDataByte file=" + path + " totalLength= " + totalLength);
        // Records follow one another directly: a zero-terminated name, a float vertex count, then
        // that many x, y, z floats.
        for (int dataIndex = 0; dataIndex < totalLength; dataIndex++)
        {

            string namestring = readstring(cppbuffer, br);

            //查找场景中是否存在该模型
            Transform TargetTran = SearchObject.FindChild(Parent, namestring);



            if (!TargetTran)
            {
                MyLog.log.Debug("模型名称不存在" + namestring);
                // The vertex bytes of an unknown object (count * 12) are still skipped, so the
                // next record starts at the right place.
                var count = readVertexCount(br);
                br.ReadChars(count * 4 * 3);

                continue;
            }

            GameObject modelTarget = TargetTran.gameObject;

            Mesh mesh = modelTarget.GetComponent<MeshFilter>().mesh;
            int vertexCount = readVertexCount(br);
            Vector3[] newVertices = new Vector3[vertexCount];
            for (int i = 0; i < vertexCount; i++)
            {

                float x = br.ReadSingle();
                float y = br.ReadSingle();
                float z = br.ReadSingle();

                newVertices[i] = new Vector3(x, y, z);
            }

            //从  IModelSpecialWork  中检索所有处理器，传入参数，调用特殊处理逻辑
            foreach (var specialWork in specialWorkList)
            {
                if (specialWork.isNeedDoSpecial(namestring))
                {
                    specialWork.doSpecialWork(newVertices, modelTarget, namestring);
                }

            }



            // Add throws if two records resolve to the same object.
            VerticesDic.Add(modelTarget, newVertices);

        }




        br.Dispose();
    }




    /// <summary>
    /// Writes each stored array into the object's own mesh instance (MeshFilter.mesh) and
    /// recomputes normals and bounds. A count mismatch is only logged, and the array is still
    /// assigned.
    /// </summary>
    public void Change()
    {

        foreach (var entry in VerticesDic)
        {

            Mesh mesh = entry.Key.GetComponent<MeshFilter>().mesh;


            if (mesh.vertices.Length != entry.Value.Length)
            {
                MyLog.log.ErrorFormat("{0}的定点数不一致！默认{1},变形数据顶点数{2}", entry.Key.name, mesh.vertices.Length, entry.Value.Length);
            }


            mesh.vertices = entry.Value;
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }


    }


}
