/*
 * Shows the current user's badge with name, avatar and relation tag, filled by updateContent when
 * the panel is shown. registEvent clears old listeners and wires the two buttons to ToPrimaryAPI.
 * getStr shortens the name by display width, counting each CJK ideograph as two.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UGUI = UnityEngine.UI;

public class LSDUserIconController : UI2DBase_M
{
    //Get
    private Button MyselfBtn;
    private Button FamilyBtn;
    
    protected override string getName()
    {
        return "Icon_lsd";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D_lsd/Icon_lsd";
    }

    protected override void OnClose(GameObject root)
    {
        
    }

    protected override void OnShow(GameObject root)
    {
        //显示头像等信息
        updateContent();
    }

    protected override void registEvent(GameObject root)
    {
        //初始化组件
        MyselfBtn = root.transform.Find("MyselfBtn").GetComponent<Button>();
        FamilyBtn = root.transform.Find("FamilyBtn").GetComponent<Button>();

        MyselfBtn.onClick.RemoveAllListeners();
        FamilyBtn.onClick.RemoveAllListeners();

        MyselfBtn.onClick.AddListener(delegate {
            OnMyselfBtnClick();
        });
        
        FamilyBtn.onClick.AddListener(delegate {
            OnFamilyBtnClick();
        });
    }

    private void OnFamilyBtnClick()
    {
        MyLog.log.Debug("OnFamilyBtnClick");
        ToPrimaryAPI.OnIconClick();
    }

    private void OnMyselfBtnClick()
    {
        MyLog.log.Debug("OnMyselfBtnClick");
        ToPrimaryAPI.OnMyselfClick();
    }
    
    
    public void updateContent()
    {
        MyLog.log.Debug("开始刷新头像显示内容！");
        
        UserInfoData userInfoData    =   ContextToolsGlobal.getModule<IUserInfoDataManager>().getUserInfoData();

        // Only the badge shows the shortened name; the shared user record keeps the full one.
        string userName = getStr(userInfoData.Name, 11, "...");
        
        rootNode.transform.Find("Icon/UserName").GetComponent<Text>().text = userName;

        // With a URL, the avatar goes to the ImageDownloader found under the root. Otherwise a
        // bundled icon is used: female for Gender.Female, male for anything else.
        if (!string.IsNullOrEmpty(userInfoData.AvatorUrl))
        {
            string url = userInfoData.AvatorUrl;
            rootNode.GetComponentInChildren<ImageDownloader>().SetOnlineTexture(url);
        }
        else
        {
            Sprite sprite;
            if (userInfoData.Gender==Gender.Female)
            {
                sprite = Resources.Load<Sprite>("Sprite/MainUI/other/icon_female");
            }
            else
            {
                sprite = Resources.Load<Sprite>("Sprite/MainUI/other/icon_male");
            }
            rootNode.GetComponentInChildren<RawImage>().texture = sprite.texture;
        }

        // The self tag gets fixed text and one color pair; any other relation shows its own text
        // in a second pair.
        if (UserInfoData.FamilyRelation=="本人")
        {
            Color bgColor;
            ColorUtility.TryParseHtmlString("#E6F6FE", out bgColor);
            rootNode.transform.Find("ImageBlue").GetComponent<Image>().color = bgColor;
            rootNode.transform.Find("ImageBlue/Text").GetComponent<Text>().text = "本人";
            Color textColor;
            ColorUtility.TryParseHtmlString("#10A8E5", out textColor);
            rootNode.transform.Find("ImageBlue/Text").GetComponent<Text>().color = textColor;
        }
        else
        {
            Color bgColor;
            ColorUtility.TryParseHtmlString("#FFF0D3", out bgColor);
            rootNode.transform.Find("ImageBlue").GetComponent<Image>().color = bgColor;
            rootNode.transform.Find("ImageBlue/Text").GetComponent<Text>().text = UserInfoData.FamilyRelation;
            Color textColor;
            ColorUtility.TryParseHtmlString("#F5A623", out textColor);
            rootNode.transform.Find("ImageBlue/Text").GetComponent<Text>().color = textColor;
        }
    }
    
    public string getStr(string s, int l, string endStr)
    {
        string temp = s.Substring(0, s.Length < l ? s.Length : l);
        if (Regex.Replace(s, @"[\u4e00-\u9fa5]", "zz", RegexOptions.IgnoreCase).Length <= l)
        {
            return temp;
        }

        // The first pass keeps the full prefix; i counts down to 0, the empty string, whose width
        // is 0.
        for (int i = temp.Length; i >= 0; i--)
        {
            temp = temp.Substring(0, i);

            if (Regex.Replace(temp, @"[\u4e00-\u9fa5]", "zz", RegexOptions.IgnoreCase).Length <= l - endStr.Length) {
                return temp + endStr;
            }
        }

        // Reached only when endStr is longer than l; s must not be null, since s.Length is read
        // first.
        return endStr;
    }
}
