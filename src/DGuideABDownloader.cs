/*
 * Specialises the base downloader by gender: setGender picks both the bundle code and the
 * preference key, and getFullPath builds the path from that code. Completion publishes a
 * DGuideABCompleteMessage, and progress is forwarded to the UI manager under this type's name.
 * setGender should be called before a download starts.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class DGuideABDownloader : AssetBundleDownloaderBase,IDGuideABDownloader, IDisposable
{
    public static string AB_Code_Male = "lefthand-diseaseguide-male";
    public static string AB_Code_Female = "lefthand-diseaseguide-female";

    
    private Gender m_Gender;//性别
    
    public void setGender(Gender gen)
    {
        m_Gender = gen;
    }

    public string getFullPath()
    {
        return getFullABPath(getABCode());
    }

    protected override string getABCode()
    {
        // Any gender other than Male maps to the female bundle code.
        return m_Gender == Gender.Male ?AB_Code_Male: AB_Code_Female;
    }

    protected override string getChineseName()
    {
        return "哪疼点哪";
    }

    protected override string getPrefKeys()
    {
        if(m_Gender == Gender.Male)
        {
            return PrefKeys.DeseaseGuideModelMaleParam;
        }
        else
        {
            return PrefKeys.DeseaseGuideModelFemaleParam;
        }
    }

    protected override void OnDownloadComplete(string s)
    {
        MyLog.log.DebugFormat("哪疼点哪AB包文件下载完毕！{0}",s);
        MessageManager.getInstance().Publish(new DGuideABCompleteMessage(this));
    }

    protected override void OnUpdateProgress(float s)
    {
        ContextToolsForDiseaseGuide.getModule<IDGuideUIManager>().updateProgress(GetType().Name, s);
    }
}
