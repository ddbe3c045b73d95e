/*
 * Gets the user's blood pressure state and publishes it as a BloodPressureGetEndMessage.
 * webGetBloodStatus builds a fixed JSON reply in FakeData mode or when the HTTP GET fails.
 * Otherwise it fetches the configured URL in a coroutine. All three paths end in
 * OnGetPressureDataSuccess, which parses the reply into bloodstatdata and then publishes it. The
 * coroutine runs on this MonoBehaviour, so the object must be active.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// 血压信息
/// </summary>
public class BloodDataWebGet : MonoBehaviour, IBloodDataWebGet
{
    /// <summary>
    /// Null until the first reply has been parsed; each later reply replaces it.
    /// </summary>
    BloodStatusData bloodstatdata;
    public BloodStatusData getBloodStatusData()
    {
        return bloodstatdata;
    }

    public void webGetBloodStatus()
    {
        WorkMode_Blood workmod = GameObject.FindObjectOfType<SceneLoader_DiseasePlayer>().workmode;
        if (workmod == WorkMode_Blood.FakeData)
        {
            JsonData jd = new JsonData();
            jd["data"] = new JsonData();
            // hasValue is "false" here, so the goal and current strings below are never parsed.
            jd["data"]["hasValue"] = "false";
            jd["data"]["goalValue"] = "120/80";
            jd["data"]["currValue"] = "130/90";
            OnGetPressureDataSuccess(jd.ToJson());
        }
        else
        {
            //单体血压
            string blp_url = PropertiesManager.Instance.getMedicalBloodpress();

            StartCoroutine(WebRequestTools.HttpGet(blp_url, (s) =>
            {
                MyLog.log.DebugFormat("获取血压结果成功={0}", s);
                OnGetPressureDataSuccess(s);

            }, (s) =>
            {
                MyLog.log.ErrorFormat("获取血压结果失败={0}，展示假数据！", s);
                // After the toast, the failure path falls back to the same fixed reply as FakeData
                // mode.
                ToastWindowController.Show("102", 2.0f);
                JsonData jd = new JsonData();
                jd["data"] = new JsonData();
                jd["data"]["hasValue"] = "false";
                jd["data"]["goalValue"] = "120/80";
                jd["data"]["currValue"] = "130/90";
                OnGetPressureDataSuccess(jd.ToJson());

            }));
        }
    }


    private void OnGetPressureDataSuccess(string s)
    {
        JsonData jsondata = JsonMapper.ToObject(s);
        MyLog.log.DebugFormat("血压信息json数据{0}", s);
        bloodstatdata = new BloodStatusData();
        bloodstatdata.hasValue = ValueParser.parseBoolString(jsondata["data"]["hasValue"].ToString());
        if (bloodstatdata.hasValue)
        {
            // goalValue is split on '/' into x and y, so "120/80" gives (120, 80); an empty string
            // leaves goalValue at zero.
            string goalValue = ValueParser.parseString(jsondata["data"]["goalValue"]);
            if (!string.IsNullOrEmpty(goalValue))
            {
                    int goalValue_hight = ValueParser.parseInt(goalValue.Split('/')[0]);
                    int goalValue_low = ValueParser.parseInt(goalValue.Split('/')[1]);
                    bloodstatdata.goalValue = new Vector2(goalValue_hight, goalValue_low);
                
            }
            // currValue comes from the user info module's sbp and dbp, not from the reply's
            // currValue field.
            UserInfoData userdata = ContextToolsGlobal.getModule<IUserInfoDataManager>().getUserInfoData();
            bloodstatdata.currValue = new Vector2(userdata.sbp, userdata.dbp);
        }
        MyLog.log.DebugFormat("血压信息解析完毕：{0}", bloodstatdata.ToString());
        MessageManager.getInstance().Publish<BloodPressureGetEndMessage>(new BloodPressureGetEndMessage(this, bloodstatdata.currValue, bloodstatdata.goalValue, bloodstatdata.hasValue));
    }

    public void Dispose()
    {
        GameObject.Destroy(this.gameObject);
    }
}
