/*
 * User avatar panel placed under the main UI. On show, it fills in the user's name, avatar and
 * family-relation badge from the user info module, and its family button hands control to native
 * code to switch users. The name is shortened by getStr, which counts CJK ideographs as two width
 * units.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;

public class PainIconController : UI2DBase
{
    protected override string getName()
    {
        return "Icon_Pain";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/PainUI/Icon_Pain";
    }

    protected override string getUIParent()
    {
        return "mainUI";
    }

    protected override void OnClose(GameObject root)
    {
    }

    protected override void OnShow(GameObject root)
    {
        updateContent();
    }

    protected override void registEvent(GameObject root)
    {
        // Listeners are cleared first so that repeated registration leaves only one click handler.
        var FamilyBtn = root.transform.Find("FamilyBtn").GetComponent<Button>();

        FamilyBtn.onClick.RemoveAllListeners();
        FamilyBtn.onClick.AddListener(() =>
        {
            OnFamilyBtnClick();
        });
    }


    //切换用户按钮点击事件
    private void OnFamilyBtnClick()
    {
        MyLog.log.Debug("哪疼点哪界面进入家人更换界面");
        ToPrimaryAPI.OnIconClick();
    }

    public void updateContent()
    {
        MyLog.log.Debug("开始刷新头像显示内容！");
        var userData = ContextToolsGlobal.getModule<IUserInfoDataManager>().getUserInfoData();

        //小于11
        string userName = getStr(userData.Name, 11, "...");

        //更改用户名字
        var nameText = rootNode.transform.Find("Icon/UserName").GetComponent<Text>();
        // The name shown here was cut to a display width of 11, including the "..." suffix.
        nameText.text = userName;


        //更换头像
        if (!string.IsNullOrEmpty(userData.AvatorUrl))
        {
            // A non-empty URL is downloaded by the child ImageDownloader.
            string url = userData.AvatorUrl;
            var im = rootNode.GetComponentInChildren<ImageDownloader>();
            im.SetOnlineTexture(url);
        }
        else
        {
            Sprite sp;
            // Without a URL a built-in sprite is used, and every gender other than Female gets the
            // male one.
            if (userData.Gender == Gender.Female)
            {
                sp = Resources.Load<Sprite>("Sprite/MainUI/other/icon_female");
            }
            else
            {
                sp = Resources.Load<Sprite>("Sprite/MainUI/other/icon_male");
            }
            rootNode.GetComponentInChildren<RawImage>().texture = sp.texture;
        }

        //更换家人关系
        if (UserInfoData.FamilyRelation == "本人")
        {
            // The self relation uses the self sprite and fixed label; any other relation uses the
            // others sprite and shows its own text, each with its own text colour.
            Sprite tSprite = Resources.Load<Sprite>("Sprite/MainUI/self");
            rootNode.transform.Find("ImageBlue").GetComponent<Image>().sprite = tSprite;
            rootNode.transform.Find("ImageBlue/Text").GetComponent<Text>().text = "本人";
            Color color;
            ColorUtility.TryParseHtmlString("#10A8E5", out color);
            rootNode.transform.Find("ImageBlue/Text").GetComponent<Text>().color = color;
        }
        else
        {
            Sprite tSprite = Resources.Load<Sprite>("Sprite/MainUI/others");
            rootNode.transform.Find("ImageBlue").GetComponent<Image>().sprite = tSprite;
            rootNode.transform.Find("ImageBlue/Text").GetComponent<Text>().text = UserInfoData.FamilyRelation;
            Color color;
            ColorUtility.TryParseHtmlString("#F5A623", out color);
            rootNode.transform.Find("ImageBlue/Text").GetComponent<Text>().color = color;
        }
    }

    /// <summary>
    /// Truncates s to a display width of l, where each character in U+4E00–U+9FA5 counts as 2 and
    /// every other character as 1, and appends endStr when it cuts so that the whole result fits.
    /// Example: with l = 11 and endStr "...", six ideographs weigh 12 &gt; 11, so characters are
    /// dropped until the prefix weighs at most 8, leaving four ideographs plus "...". s must not be
    /// null, because its Length is read immediately.
    /// </summary>
    public string getStr(string s, int l, string endStr)
    {
        string re = s.Substring(0, s.Length < l ? s.Length : l);
        // A weighted length within l means s has at most l characters, so re is all of s here.
        if (Regex.Replace(s, @"[\u4e00-\u9fa5]", "zz", RegexOptions.IgnoreCase).Length <= l)//如果字符串没有超出指定的长度
            return re;
        else
        {
            // Walks prefixes from longest to empty; the empty prefix weighs 0, so the final return
            // is reached only when endStr is longer than l.
            for (int i = re.Length; i >= 0; i--)
            {
                re = re.Substring(0, i);
                if (Regex.Replace(re, @"[\u4e00-\u9fa5]", "zz", RegexOptions.IgnoreCase).Length <= (l - endStr.Length))
                {
                    return re + endStr;
                }
            }
            return endStr;
        }
    }
}
