/*
 * Decides whether the cached deform files can be reused or must be fetched again, and then signals
 * readiness by publishing DeformDataPrepareEndMessage. Three checks must all pass to reuse the
 * cache: the stored parameter string matches the current parameters, the stored server total size
 * is non-zero, and the on-disk size equals that total. If any check fails, the folder is wiped, a
 * file list is requested, and every listed file is downloaded concurrently. Each outcome the code
 * handles ends by publishing the same message: cache hit, all downloads done, empty list, list
 * failure, or download failure.
 */
using UnityEngine;
using System;
using System.IO;
using LitJson;
using Loxodon.Framework.Messaging;
using Loxodon.Framework.Asynchronous;
using Loxodon.Framework.Services;

public class DeformDataManager : MonoBehaviour, IDeformDataManager, IDisposable
{
    public string OtherFileFolderPath;
    public string DeformDataPath;
    /// <summary>
    /// Copied into parm.Ver before comparing. Raising it therefore makes the stored parameters
    /// unequal and forces a fresh download; it is also sent in the list query and the download
    /// URLs.
    /// </summary>
    public static int DeformDataVersion = 5;//变形数据的版本

    void Start()
    {
        // Start builds DeformDataPath, which the other methods rely on, so it must run before
        // checkAndPrepareData.
        OtherFileFolderPath = Path.Combine(Application.persistentDataPath, "DigitalBodyOther");
        DeformDataPath = Path.Combine(OtherFileFolderPath, "deform");
        if (!Directory.Exists(DeformDataPath))
        {
            Directory.CreateDirectory(DeformDataPath);
        }
    }

    public void checkAndPrepareData(DeformDataParameter parm)
    {
        ContextToolsMain.getModule<IUI2DManager>().updateProgress(GetType().Name, 0);
        parm.Ver = DeformDataVersion;
        // The stored value is the colon string written from parm.ToString() after a successful
        // list request.
        string oldParmString = PreferencesTools.Instance.getString(PrefKeys.DeformDataParams);
        if (string.IsNullOrEmpty(oldParmString))
        {
            //首次下载
            MyLog.log.DebugFormat("首次下载可变人体数据!参数={0}", parm.ToString());
            startDownloadData(parm);
            return;
        }
        DeformDataParameter oldParm = new DeformDataParameter();
        // An older six-field string leaves Hip and Bust at 0 on this new instance. Equals then
        // still matches when the new parameters also have 0 for both.
        oldParm.fromString(oldParmString);
        //检查参数是否发生改变了
        if (!oldParm.Equals(parm))
        {
            //重新下载
            MyLog.log.DebugFormat("可变人体参数发生改变，从新下载!原来={0}，新的={1}", oldParm.ToString(), parm.ToString());
            startDownloadData(parm);
            return;
        }
        //检查缓存的文件个数和大小是否吻合
        long cachedSize = ValueParser.parseLong(PreferencesTools.Instance.getString(PrefKeys.DeformDataTotalSize));
        if (cachedSize == 0)
        {
            MyLog.log.DebugFormat("可变数据size=0，重新下载！");
            //重新下载
            startDownloadData(parm);
            return;
        }
        if (!Directory.Exists(DeformDataPath))
        {
            Directory.CreateDirectory(DeformDataPath);
        }
        DirectoryInfo folder = new DirectoryInfo(DeformDataPath);
        // Every file in the folder, subfolders included, is summed. For example, if the server
        // total is 1000 and the files add up to 990, the mismatch below forces a fresh download.
        FileInfo[] files = folder.GetFiles("*.*", SearchOption.AllDirectories);
        long totalFileSize = 0;
        foreach (FileInfo file in files)
        {
            totalFileSize += file.Length;
        }
        //缓存文件的大小和server端描述的不一致,重新下载
        if (totalFileSize != cachedSize)
        {
            MyLog.log.DebugFormat("可变人体数据缓存文件不完整，从新下载!实际尺寸{0},预计尺寸{1}", totalFileSize, cachedSize);

            startDownloadData(parm);
            return;
        }
        //无需重新下取变型数据，通知外部
        DoNotNeedToDownload();
    }

    void startDownloadData(DeformDataParameter parm)
    {
        MyLog.log.DebugFormat("开始下载可变人体数据，参数={0}", parm.ToString());
        ContextToolsMain.getModule<IUI2DManager>().setCurrentShowText("匹配3D可变数字人体中");
        //清空
        if (Directory.Exists(DeformDataPath))
        {
            // Deleting first means the next size check counts only files from this download.
            Directory.Delete(DeformDataPath, true);
        }
        //先取得可变人体数据列表
        string baseFileListUrl = PropertiesManager.Instance.getIndividualDeformDataListUrl();
        string baseFileListParam = PropertiesManager.Instance.getIndividualDeformDataListParam();
        // Placeholders map to {0} height, {1} weight, {2} age, {3} gender, {5} version and {7}
        // bust. Positions 4 and 6 are filled with 0, so Waist and Hip are not sent.
        string fullfileUrl = baseFileListUrl + "?" + string.Format(baseFileListParam, parm.Height, parm.Weight, parm.Age, parm.Gender, 0, parm.Ver, 0, parm.Bust);
    	StartCoroutine(WebRequestTools.HttpGet(fullfileUrl,
      (string s) =>
      {
	      //网络请求是否成功，不一定文件，参数数据的缓存必须在可变个数获取成功后的回调中
	    PreferencesTools.Instance.setString(PrefKeys.DeformDataParams, parm.ToString());
        // Because the parameters are saved only on this path, a failed list request keeps the old
        // string. The next check then still sees a mismatch and downloads again.
        OnGetDeformFileListSuccess(s);
      },
      (string s) =>
      {
          //取得列表及数据失败，依然要继续执行
        onDownloadFailButPass();
       // The failure path publishes the end message before logging, so the overall flow goes on
       // without new deform data.
       MyLog.log.DebugFormat("可变人体数据获取失败 {0}", s);
       ToastWindowController.Show("106", 5f);
       MyLog.log.Error(s);
      }));
    }

    void DoNotNeedToDownload()
    {
        MyLog.log.Debug("不需要从新下载可变人体数据！");
        ContextToolsMain.getModule<IUI2DManager>().updateProgress(GetType().Name, 1);
        MessageManager.getInstance().Publish<DeformDataPrepareEndMessage>(new DeformDataPrepareEndMessage(this));
    }

    void OnGetDeformFileListSuccess(string result)
    {
        MyLog.log.DebugFormat("可变人体数据列表获取成功 {0}", result);
        // The response must hold data.totalSize and data.fileNameList; the total is saved before
        // any file is fetched.
        JsonData jd = JsonMapper.ToObject(result);
        //总大小
        PreferencesTools.Instance.setString(PrefKeys.DeformDataTotalSize, jd["data"]["totalSize"].ToString());
        JsonData namelist = jd["data"]["fileNameList"];
        // Shared countdown for the download callbacks below; a failed download never decrements
        // it.
        int filecount = namelist.Count;
        MyLog.log.DebugFormat("可变人体数据的数量={0}", filecount);
        string fileList = "";
        if (filecount == 0)
        {
            MyLog.log.ErrorFormat("可变人体数据文件请求结果错误，文件个数为0");
            ContextToolsMain.getModule<IUI2DManager>().closeProgressPanel();
            onDownloadComplete();
            return;
        }
        foreach (JsonData name in namelist)
        {
            // Local names are joined with ':' in list order, for example "a.dat:b.dat", and saved
            // once all downloads have been started.
            string fileName = FileRead.getFileName(name.ToString());
            //拼起来存下来
            if (fileList == "")
            {
                fileList += fileName;
            }
            else
            {
                fileList = fileList + ":" + fileName;
            }
            string filePath = Path.Combine(DeformDataPath, fileName);
            string fullfileUrl = PropertiesManager.Instance.getDownloadDeformDataUrl(name.ToString(), DeformDataVersion);
            StartCoroutine(WebRequestTools.HttpDownloadFile(fullfileUrl, filePath, DownFileWriteType.NoChange,
             (string s, long size) =>
             {//success
		     // With 4 files the first success leaves 3 and reports (4-3)/4 = 0.25; the fourth
		     // success reports 1 and completes.
		     int leftcount= --filecount;
                 float val = (float)(namelist.Count - leftcount) / namelist.Count;
                 ContextToolsMain.getModule<IUI2DManager>().updateProgress(GetType().Name, val);
                 // Completion fires only when every download has succeeded. After any failure the
                 // count cannot reach zero, so completion comes from TimeoutAction instead.
                 if (leftcount== 0)
                 {
                     onDownloadComplete();
                 }
             },
             (string s) =>
             {
                 MyLog.log.ErrorFormat("可变人体数据下载失败 {0}", s);
                    // The first file failure deletes the whole deform folder and sends the done
                    // message once, in TimeoutAction.
                    ContextToolsMain.getModule<IUI2DManager>().closeProgressPanel();
                 //继续执行，让它读取缓存数据
                 // The folder path must match DeformDataPath.
                 TimeoutAction();
             },
             (float s) =>
             {
                      //单个下载进度
                  },
                 90
                 )
                 );
        }
        // Saved as soon as the downloads are started, not when they finish.
        PreferencesTools.Instance.setString(PrefKeys.DeformDataFileList, fileList);
    }

    void OnUpdateProgress(float s)
    {
        ContextToolsMain.getModule<IUI2DManager>().updateProgress(this.GetType().Name, s);
    }

    void TimeoutAction()
    {
        // A later failure of the same run finds the folder already deleted and the done message
        // already sent.
        if (!Directory.Exists(DeformDataPath)) return;
        // Removes the partly downloaded files, so the next checkAndPrepareData finds a size
        // mismatch and downloads again.
        Directory.Delete(Path.Combine(Application.persistentDataPath, "DigitalBodyOther", "deform"), true);
        //无需重新读取变型数据，通知外部
        //继续执行
        onDownloadComplete();
        //弹出文字，10秒消失
        ToastWindowController.Show("107", 10);
    }

    /// <summary>
    /// The same message as in the cache-hit and fail-but-pass paths, so listeners cannot tell from
    /// the message which path ran.
    /// </summary>
    void onDownloadComplete()
    {
        MyLog.log.DebugFormat("可变人体数据下载完毕！");
        ContextToolsMain.getModule<IUI2DManager>().updateProgress(GetType().Name, 1);
        MessageManager.getInstance().Publish<DeformDataPrepareEndMessage>(new DeformDataPrepareEndMessage(this));
    }

    void onDownloadFailButPass()
    {
        MyLog.log.DebugFormat("网络获取失败但是继续执行！");
        ContextToolsMain.getModule<IUI2DManager>().updateProgress(GetType().Name, 1);
        MessageManager.getInstance().Publish<DeformDataPrepareEndMessage>(new DeformDataPrepareEndMessage(this));
    }

    public void Dispose()
    {
        GameObject.Destroy(this.gameObject);
    }
}
