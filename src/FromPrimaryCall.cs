using UnityEngine;

/// <summary>
/// The host app's entry points: it calls these by UnitySendMessage on the object "Global".
/// </summary>
public class FromPrimaryCall : MonoBehaviour
{
    /// <summary>
    /// "ut:agent:appver". The agent may hold ':' itself, so the token ends at the first ':' and the
    /// version starts after the last one. A new sign-in shows the account holder's own profile.
    /// </summary>
    public void GetUTAndAgent(string param)
    {
        MyLog.log.DebugFormat("GetUTAndAgent={0}", param);
        int first = param.IndexOf(':');
        int last = param.LastIndexOf(':');
        AuthenData data = new AuthenData(param.Substring(0, first), param.Substring(first + 1, last - first - 1), param.Substring(last + 1));
        ContextToolsGlobal.getModule<IAuthenticateDataManager>().setAuthenData(data);
        UserInfoData.FamilyRelation = UserInfoData.FamilyInfoMap["-1"];
        ContextToolsGlobal.getModule<IUserInfoDataManager>().setUserInfoNeedUpdate();
    }

    /// <summary>
    /// "familyCode:relation". A relation code is named through FamilyInfoMap; the showing scene is
    /// asked to refresh with the member's profile.
    /// </summary>
    public void UpdateUnityInfo(string param)
    {
        MyLog.log.DebugFormat("UpdateUnityInfo={0}", param);
        int split = param.IndexOf(':');
        string relation = param.Substring(split + 1);
        ContextToolsGlobal.getModule<IAuthenticateDataManager>().getAuthenData().FamilyCode = param.Substring(0, split);
        UserInfoData.FamilyRelation = UserInfoData.FamilyInfoMap.ContainsKey(relation) ? UserInfoData.FamilyInfoMap[relation] : relation;
        ContextToolsGlobal.getModule<IUserInfoDataManager>().setUserInfoNeedUpdate();
        MessageManager.getInstance().Publish(new StartRefreshSceneContentMessage(this));
    }

    /// <summary>
    /// Hands the scene code to its loader: individual, natengdianna, timemachine,
    /// gaoxueya:type:manageId, gaoxuetang:type or pedia:atlas[,atlas]:ver:type.
    /// </summary>
    public void ChangeScene(string code)
    {
        MyLog.log.DebugFormat("ChangeScene={0}", code);
        int split = code.IndexOf(':');
        string scene = split < 0 ? code : code.Substring(0, split);
        string param = split < 0 ? "" : code.Substring(split + 1);
        switch (scene)
        {
            case "individual":
                FindObjectOfType<SceneLoader_IndividualMain>().loadSubScene();
                break;
            case "natengdianna":
                FindObjectOfType<SceneLoader_DGuide>().loadSubScene();
                break;
            case "timemachine":
                FindObjectOfType<SceneLoader_TimeMachine>().loadSubScene();
                break;
            case "gaoxueya":
                SceneLoader_DiseasePlayer diseasePlayer = FindObjectOfType<SceneLoader_DiseasePlayer>();
                diseasePlayer.setParam(param);
                diseasePlayer.loadSubScene();
                break;
            case "gaoxuetang":
                SceneLoader_HighSuger highSuger = FindObjectOfType<SceneLoader_HighSuger>();
                highSuger.setParam(param);
                highSuger.loadSubScene();
                break;
            case "pedia":
                FindObjectOfType<SceneLoader_Pedia>().loadSceneForPedia(param);
                break;
            default:
                MyLog.log.ErrorFormat("未知的场景代码：{0}", code);
                break;
        }
    }

    /// <summary>
    /// Published on the default messenger and on the glucose scene's own one, where its flow listens.
    /// </summary>
    public void OnCommonBackBtnClicked(string type)
    {
        MyLog.log.DebugFormat("OnCommonBackBtnClicked={0}", type);
        MessageManager.getInstance().Publish(new CommonBackBtnClickedMessage(this, type));
        MessageManager.getInstance(MessagerType.GaoXueTang).Publish(new CommonBackBtnClickedMessage(this, type));
    }
}
