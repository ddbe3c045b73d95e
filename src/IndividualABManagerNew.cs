/*
 * Supplies the base downloader with a bundle code and a preferences key that both depend on the
 * stored gender. When the download finishes, it sets its progress to 1 and publishes
 * IndividualABCompleteMessage, which MainFlowController handles. setGender must be called before
 * anything that reads the code or key.
 */
using UnityEngine;
using System;
using Loxodon.Framework.Messaging;
using Loxodon.Framework.Services;

public class IndividualABManagerNew : AssetBundleDownloaderBase, IIndividualABManagerNew, IDisposable
{
    public static string AB_Code_Male = "individual-male";
    public static string AB_Code_Female = "individual-female";
    Gender m_Gender;
    public void setGender(Gender gen)
    {
        m_Gender = gen;
    }

    public string getFullPath(Gender gen)
    {
        // The path is built from getABCode, so it follows the gender last given to setGender.
        return getFullABPath(getABCode());
    }

    protected override string getABCode()
    {
        string abcode;
        // Only Gender.Male selects the male bundle; any other value, the default included, selects
        // the female one.
        if (m_Gender == Gender.Male)
        {
            abcode = AB_Code_Male;
        }
        else
        {
            abcode = AB_Code_Female;
        }
        return abcode;
    }

    protected override string getChineseName()
    {
        return "首页";
    }

    protected override string getPrefKeys()
    {
        // Uses the same gender test as getABCode, so the bundle and its preferences key always
        // belong to the same gender.
        if (m_Gender == Gender.Male)
        {
            return PrefKeys.IndividualModelMaleParam;
        }
        else
        {
            return PrefKeys.IndividualModelFemaleParam;
        }
    }

    //下载后执行，具体的初始化工作由外部执行
    protected override void OnDownloadComplete(string s)
    {
        MyLog.log.DebugFormat("首页X光人体AB包处理完毕[{0}]！", s);
        //设置结束，通知外部
        ContextToolsMain.getModule<IUI2DManager>().updateProgress(GetType().Name, 1);
        MessageManager.getInstance().Publish<IndividualABCompleteMessage>(new IndividualABCompleteMessage(this));
    }

    protected override void OnUpdateProgress(float s)
    {
        ContextToolsMain.getModule<IUI2DManager>().updateProgress(GetType().Name, s);
    }
}
