/*
 * Holds the current UserInfoData and fetches it over HTTP when flagged. setUserInfoNeedUpdate sets
 * the flag, and startWebGetUserInfo then clears it and runs a GET coroutine. The coroutine fills
 * the data from the JSON on success, or with fixed defaults on failure. innerVer rises by one
 * after either outcome, so callers can compare getInnerVer values to tell that the data was
 * replaced.
 */
using UnityEngine;
using LitJson;

public class UserInfoDataManager : MonoBehaviour, IUserInfoDataManager
{
    UserInfoData userInfoData;
    public int innerVer = 0;

    /// <summary>
    /// False at creation, so startWebGetUserInfo only runs the not-needed callback until
    /// setUserInfoNeedUpdate is called.
    /// </summary>
    bool userInfoNeedUpdate;


    public int getInnerVer()
    {
        return innerVer;
    }

    public UserInfoData getUserInfoData()
    {
        return userInfoData;
    }

    public void Dispose()
    {
        userInfoData = null;
    }

    public void setInnerVer(int v)
    {
        innerVer = v;
    }

    /// <summary>
    /// Resets only the version counter; any loaded user data is kept.
    /// </summary>
    public void init()
    {
        innerVer = 0;
    }

    /// <summary>
    /// Returns the existing component when the node already has one, so it never adds a second; a
    /// null node gets a new GameObject.
    /// </summary>
    public static UserInfoDataManager create(GameObject node = null)
    {
        if (node == null) { node = new GameObject("UserInfoDataManager"); }
        if (node.GetComponent<UserInfoDataManager>() == null)
        {
            return node.AddComponent<UserInfoDataManager>();
        }
        else
        {
            return node.GetComponent<UserInfoDataManager>();
        }
    }

    public void startWebGetUserInfo(System.Action OnGetUserInfoComplete, System.Action OnUserNotNeedUpdateCall = null)
    {
        if (!userInfoNeedUpdate)
        {
            OnUserNotNeedUpdateCall?.Invoke();
            return;
        }

        // Cleared before the request starts, so a call made while the request is in flight takes
        // the not-needed path. After a failure it stays cleared, and nothing is refetched until
        // the flag is set again.
        userInfoNeedUpdate = false;
        var url = PropertiesManager.Instance.getUserInfoUrl();
        StartCoroutine(
                WebRequestTools.HttpGet(url,
                (s) =>
                {
                    OnGetUserInfoSuccess(s);
                    innerVer++;
                    OnGetUserInfoComplete?.Invoke();
                    MyLog.log.DebugFormat("用户信息获取成功userinfo={0}", s);
                },
                (s) =>
                {
                    // OnGetUserInfoComplete is not invoked on this path; only the version bump and
                    // the toast signal the fallback.
                    createDefaultUserData();
                    innerVer++;
                    MyLog.log.ErrorFormat("用户信息获取失败,使用临时账号：error={0}", s);
                    ToastWindowController.Show("103", 2);
                }
                
            ));
    }

    public void setUserInfoNeedUpdate()
    {
        MyLog.log.DebugFormat("设置了用户信息需要重新获取!userInfoNeedUpdate = true");
        userInfoNeedUpdate = true;
    }


    void OnGetUserInfoSuccess(string str)
    {
        MyLog.log.DebugFormat("獲取用户信息结果{0}", str);
        userInfoData = new UserInfoData();

        // Expects a "data" object. hip, waist and bust default to 0, and sbp and dbp default to
        // 120 and 80 through an overload that takes the parent object and the key.
        var v = JsonMapper.ToObject(str);
        userInfoData.Name = v["data"]["name"].ToString();
        userInfoData.AvatorUrl = ValueParser.parseString(v["data"]["avatar"]);
        userInfoData.Height = ValueParser.parseInt(v["data"]["height"].ToString());
        userInfoData.Weight = ValueParser.parseFloat(v["data"]["weight"].ToString());
        userInfoData.Age = ValueParser.parseInt(v["data"]["age"].ToString());
        userInfoData.SetIntGender(ValueParser.parseInt(v["data"]["gender"].ToString()));
        userInfoData.hip = ValueParser.parseInt(v["data"]["hip"], defaultval: 0);
        userInfoData.waist = ValueParser.parseInt(v["data"]["waist"], defaultval: 0);
        userInfoData.bust = ValueParser.parseInt(v["data"]["bust"], defaultval: 0);
        userInfoData.sbp = ValueParser.parseInt(v["data"], "sbp", defaultval: 120);
        userInfoData.dbp = ValueParser.parseInt(v["data"], "dbp", defaultval: 80);
    }

    void createDefaultUserData()
    {
        userInfoData = new UserInfoData();
        userInfoData.Name = "临时";
        userInfoData.AvatorUrl = "";
        userInfoData.Height = 170;
        userInfoData.Weight = 85;
        userInfoData.Age = 30;
        userInfoData.SetIntGender(0);
        userInfoData.hip = 0;
        userInfoData.waist = 0;
        userInfoData.bust = 0;
        userInfoData.sbp = 120;
        userInfoData.dbp = 80;
    }
}
