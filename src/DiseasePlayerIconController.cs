/*
 * A user icon panel. On show it finds DetailBtn, hides "ImageDown/Image" when type is 0, and
 * starts a user-info request. registEvent relies on DetailBtn having been set in OnShow. The
 * request runs as a coroutine with FamilyCode blanked around its start. Its callback sets the user
 * name, shortened by getStr to a display width of 11 in which each CJK character counts as 2. It
 * then loads the avatar from the returned URL or, if there is none, uses a default sprite chosen
 * by gender. The detail button calls the native page only when type is 0.
 */
using LitJson;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class DiseasePlayerIconController : UI2DBase
{
    public int type;
    private Button DetailBtn;
    protected override string getName()
    {
        return "Icon_HighPressure";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/PainUI/Icon_HighPressure";
    }

    protected override string getUIParent()
    {
        return "DPlayer_UILayer4";
    }

    protected override void OnClose(GameObject root)
    {
    }

    protected override void OnShow(GameObject root)
    {
        // Without braces, the if only controls the next line, so DetailBtn is looked up for every
        // type.
        if (type == 0)
            root.transform.Find("ImageDown/Image").gameObject.SetActive(false);
        DetailBtn = root.transform.Find("DetailBtn").GetComponent<Button>();
        updateContent();
    }

    protected override void registEvent(GameObject root)
    {
        DetailBtn.onClick.AddListener(() =>
        {
            OnDetailBtnClick();
        });
    }

    private void OnDetailBtnClick()
    {
        MyLog.log.Debug("OnDetailBtnClick:");
        if (type == 0)
            ToPrimaryAPI.ShowManBingGuanLi();
        else
            MyLog.log.Debug("type is  1 ,不进行原生调用");
    }
    public void updateContent()
    {
        MyLog.log.Debug("开始刷新头像显示内容！");
        string userName = "";
        string avatorUrl = "";
        string gender = "";
        string userInfoUrl = PropertiesManager.Instance.getUserInfoUrl();

        IAuthenticateDataManager authManager = ContextToolsGlobal.getModule<IAuthenticateDataManager>();
        string FamilyCode = authManager.getAuthenData().FamilyCode;//保存当前的本人html

        // FamilyCode is blanked for this request only: HttpGet reads it before its first yield, so it is
        // restored as soon as the request has started.
        authManager.getAuthenData().FamilyCode = ""; //避免headerinfo重复发送！
        // The coroutine runs on the first MonoBehaviour found under the icon root, so the prefab
        // must contain one.
        rootNode.transform.GetComponentInChildren<MonoBehaviour>().StartCoroutine(WebRequestTools.HttpGet(userInfoUrl, (s) =>
               {
                   // The response is expected to be JSON with data.name, data.avatar and
                   // data.gender.
                   JsonData data = JsonMapper.ToObject(s);
                   userName = data["data"]["name"].ToString();
                   userName = getStr(userName, 11, "...");
                   rootNode.transform.Find("Icon/UserName").GetComponent<Text>().text = userName;
                   avatorUrl = ValueParser.parseString(data["data"]["avatar"]);
                   gender = data["data"]["gender"].ToString();
                   if (!string.IsNullOrEmpty(avatorUrl))
                   {
                       rootNode.GetComponentInChildren<ImageDownloader>().SetOnlineTexture(avatorUrl);
                   }
                   else
                   {
                       Sprite defaultpic;
                       // Gender "1" selects the female icon. Any other value, including an empty
                       // one, selects the male icon.
                       if (gender == "1")
                       {
                           defaultpic = Resources.Load<Sprite>("Sprite/MainUI/other/icon_female");
                       }
                       else
                       {
                           defaultpic = Resources.Load<Sprite>("Sprite/MainUI/other/icon_male");
                       }
                       rootNode.GetComponentInChildren<RawImage>().texture = defaultpic.texture;
                   }
               }, null)
            );
        authManager.getAuthenData().FamilyCode = FamilyCode; //恢复原值
    }


    public string getStr(string s, int l, string endStr)
    {
        string str = s.Substring(0, s.Length < l ? s.Length : l); //取前M位
        // Replacing each CJK character with "zz" turns the string length into display width. When
        // the width fits, str is the whole of s.
        if (Regex.Replace(s, "[\u4e00-\u9fa5]", "zz", RegexOptions.IgnoreCase).Length <= l)
        {
            return str;
        }
        else
        {
            // The loop shortens str until its width leaves room for endStr. At i=0, the empty
            // string fits whenever l is at least endStr.Length.
            for (int i = str.Length; i >= 0; i--)
            {
                str = str.Substring(0, i);
                if (Regex.Replace(str, "[\u4e00-\u9fa5]", "zz", RegexOptions.IgnoreCase).Length <= l - endStr.Length) //在加上尾巴
                {
                    return str + endStr;
                }
            }
        }
        // This is only reached when l is smaller than endStr.Length.
        return endStr;
    }
}
