/*
 * Shows the user icon panel, with its name, resource path and parent layer supplied through the
 * UI2DBase overrides. OnShow looks up the detail button and calls updateContent, which fills in
 * the user's name and avatar from the global user info data. The type field decides whether a
 * sub-image is hidden and whether the detail button calls ToPrimaryAPI. Names are shortened by
 * getStr, which counts each CJK character as two units of width.
 */
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Messaging;
using Loxodon.Framework.Services;
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.U2D;

public class HighSugerPlayerIconController : UI2DBase
{
    
    protected override string getName()
    {
        return "Icon_HighSuger";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/PainUI/Icon_HighSuger";
    }

    protected override string getUIParent()
    {
        return "HighSuger_UILayer4";
    }

    protected override void OnClose(GameObject root)
    {
        
    }

    /// <summary>
    /// With 0, ImageDown/Image is hidden and clicks call ToPrimaryAPI. Any other value keeps the
    /// image and only logs on click.
    /// </summary>
    public int type = 0;
    private Button DetailBtn;
    protected override void OnShow(GameObject root)
    {
        if (type==0)
        {
            root.transform.Find("ImageDown/Image").gameObject.SetActive(false);
        }
        DetailBtn = root.transform.Find("DetailBtn").GetComponent<Button>();
        updateContent();
    }

    protected override void registEvent(GameObject root)
    {
        // DetailBtn is assigned in OnShow, so this needs OnShow to have run first.
        DetailBtn.onClick.AddListener(() => { OnDetailBtnClick(); });
    }

    private void OnDetailBtnClick()
    {
        MyLog.log.Debug("OnDetailBtnClick:");
        if (type == 0)
        {
            ToPrimaryAPI.ShowManBingGuanLi();
        }
        else
        {
            MyLog.log.Debug("type is  1 ,不进行原生调用");
        }
    }

    public void updateContent()
    {
        MyLog.log.Debug("开始刷新头像显示内容！");
        UserInfoData userinfodata = ContextToolsGlobal.getModule<IUserInfoDataManager>().getUserInfoData();
        // The shortened form is for display only; the shared user data keeps the full name.
        string username = getStr(userinfodata.Name, 11, "...");
        rootNode.transform.Find("Icon/UserName").GetComponent<Text>().text = username;
        // With an avatar URL the image is downloaded. Otherwise a bundled sprite is picked by
        // gender, and every value other than Female gets the male icon.
        if (!string.IsNullOrEmpty(userinfodata.AvatorUrl))
        {
            rootNode.GetComponentInChildren<ImageDownloader>().SetOnlineTexture(userinfodata.AvatorUrl);
        }
        else
        {
            Sprite defaultpic;
            if (userinfodata.Gender==Gender.Female)
            {
                 defaultpic = Resources.Load<Sprite>("Sprite/MainUI/other/icon_female");
            }
            else
            {
                defaultpic = Resources.Load<Sprite>("Sprite/MainUI/other/icon_male");
            }
            
            rootNode.GetComponentInChildren<RawImage>().texture = defaultpic.texture;
        }
    }

    /// <summary>
    /// Width counts each character in U+4E00–U+9FA5 as 2 and every other character as 1. If all of
    /// s fits in l it is returned unchanged. Otherwise characters are dropped from the end of its
    /// first l characters until the width is at most l minus the length of endStr, and endStr is
    /// appended. Example with l=11 and "...": six CJK characters have width 12, so the result is
    /// four characters (width 8) plus "...".
    /// </summary>
    public string getStr(string s,int l,string endStr)
    {
        string str = s.Substring(0, (s.Length < l ? s.Length : l));
        if (Regex.Replace(s, @"[\u4e00-\u9fa5]", "zz", RegexOptions.IgnoreCase).Length <= l)
        {
            return str;
        }
        else
        {
            for (int i = str.Length; i >= 0; i--)
            {
                str = str.Substring(0, i);
                if (Regex.Replace(str, @"[\u4e00-\u9fa5]", "zz", RegexOptions.IgnoreCase).Length <= (l - endStr.Length))
                {
                    return str + endStr;
                }
            }
        }
        // Reached only when even the empty prefix is too wide, that is when endStr is longer than
        // l.
        return endStr;
    }
}
