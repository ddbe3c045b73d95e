/// <summary>
/// Chooses an asset-bundle code and a preference key from the stored gender and reports download
/// progress to the UI. getFullPath ignores its argument and uses the gender set by setGender, so
/// setGender must run first. Any value other than Gender.Male resolves to the female bundle and
/// key. When the download completes, it sets progress to 1 and publishes
/// RealHumanABCompleteMessage.
/// </summary>
public class RealHumanABManager : AssetBundleDownloaderBase, IRealHumanABManager
{


    public static string AB_Code_Male = "real-youth-male";
    public static string AB_Code_Female = "real-youth-female";

    private Gender m_Gender;

    public void setGender(Gender gen)
    {
        m_Gender = gen;
    }


    public string getFullPath(Gender gen)
    {
            return getFullABPath(getABCode());
    }

    protected override string getABCode()
    {
        string abcode;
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
        return "真实人体";
    }

    protected override string getPrefKeys()
    {
        // Uses the same Male/else split as getABCode, so the preference key and the bundle code
        // always refer to the same gender.
        if (m_Gender == Gender.Male)
        {
            return PrefKeys.RealHumanModelMaleParam;
        }
        else
        {
            return PrefKeys.RealHumanModelFemaleParam;
        }
    }

    protected override void OnDownloadComplete(string s)
    {
        MyLog.log.DebugFormat("首页小倩采臣AB包处理完毕[{0}]！", s);

        // Progress is reported under the class name, the same step name that OnUpdateProgress
        // uses.
        ContextToolsMain.getModule<IUI2DManager>().updateProgress(GetType().Name, 1);

        MessageManager.getInstance().Publish(new RealHumanABCompleteMessage(this));
    }

    protected override void OnUpdateProgress(float s)
    {
        ContextToolsMain.getModule<IUI2DManager>().updateProgress(GetType().Name, s);
    }
}
