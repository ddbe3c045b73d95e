/*
 * Fetches one glucose value and broadcasts it as a BloodSugerGetEndMessage on the GaoXueTang
 * messenger. Fake-data mode, an HTTP success and an HTTP failure each feed a JSON string into
 * OnGetSugerDataSuccess, so parsing and publishing happen in one place.
 */
using LitJson;
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Messaging;
using UnityEngine;

//血糖数据获取
public class HighSugerDataWebGet : MonoBehaviour, IHighSugerDataWebGet
{
    /// <summary>
    /// Holds the last parsed value, which is 4 until a result arrives.
    /// </summary>
    private float bloodsuger = 4f;
    float fakedata = 4f;
    public float getBloodSugerVal()
    {
        return bloodsuger;
    }

    //获取血糖数据   
    public void webGetBloodStatus()
    {
        // This check needs a SceneLoader_HighSuger in the scene. Fake mode stores the value as the
        // string "4", and ToString turns it into the same text a number would give.
        if (GameObject.FindObjectOfType<SceneLoader_HighSuger>().workmode == WorkMode_HighSuger.FakeData)
        {
            JsonData datafield = new JsonData();
            datafield["data"] = new JsonData();
            datafield["data"]["value"] = "4";
            OnGetSugerDataSuccess(datafield.ToJson());
            return;
        }
        string url = PropertiesManager.Instance.getMedicalAttributeByCode("fbg");
        StartCoroutine(WebRequestTools.HttpGet(url,
        (s) =>
        {
            MyLog.log.DebugFormat("获取空腹血糖结果成功={0}", s);
            OnGetSugerDataSuccess(s);
        }, (s) =>
        {
            // On failure the user sees toast "104" for 2 seconds and fakedata is published
            // instead, so the flow controller still gets its second icon-update tick.
            MyLog.log.ErrorFormat("获取空腹血糖结果失败={0}，展示假数据！", s);
            ToastWindowController.Show("104",2.0f);
            JsonData jsonData = new JsonData();
            jsonData["data"] = new JsonData();
            jsonData["data"]["value"] = (double)fakedata;
            OnGetSugerDataSuccess(jsonData.ToJson());
        }));
    }

    void OnGetSugerDataSuccess(string s)
    {
        JsonData jsonData = JsonMapper.ToObject(s);
        MyLog.log.DebugFormat("得到的空腹血糖信息json数据：{0}", s);
        // A missing or null "data" field falls back to fakedata instead of being read.
        if (!jsonData.ContainsKey("data") || jsonData["data"] == null)
        {
            MyLog.log.WarnFormat("获取空腹血糖结果 无数据，使用默认数据:{0}",fakedata);
            bloodsuger = fakedata;
        }
        else
        {
            bloodsuger = ValueParser.parseFloat(jsonData["data"]["value"].ToString());
        }

        MessageManager.getInstance(MessagerType.GaoXueTang).Publish<BloodSugerGetEndMessage>(new BloodSugerGetEndMessage(this, bloodsuger));
    }

    #region IDisposable Support
    public void Dispose()
    {
        Destroy(this.gameObject);
    }
    #endregion
}
