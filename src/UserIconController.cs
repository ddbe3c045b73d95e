/*
 * User badge showing the current user's name, avatar and family relation. updateContent runs on
 * every show. It shortens the name with getStr and loads the avatar from the URL if one is set, or
 * else a sprite chosen by gender. It styles the relation tag blue for 本人 and orange for any other
 * relation.
 */
using System.Text.RegularExpressions;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class UserIconController : UI2DBase_M
{
    protected override string getName()
    {
        return "UserIcon";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D/Icon";
    }

    /// <summary>
    /// Only the badge shows the shortened name; the shared user info keeps the full one.
    /// </summary>
    public void updateContent()
    {
        MyLog.log.Debug("开始刷新头像显示内容！");
        UserInfoData userinfo = ContextToolsGlobal.getModule<IUserInfoDataManager>().getUserInfoData();

        // Width 11 with CJK counting two, so up to five CJK characters show whole, while six or
        // more become four plus "...".
        string userName = getStr(userinfo.Name, 11, "...");

        rootNode.transform.Find("Icon/UserName").GetComponent<Text>().text = userName;

        if (!string.IsNullOrEmpty(userinfo.AvatorUrl))//如果头像url不为空，则使用url
        {

            var url = userinfo.AvatorUrl;

            rootNode.GetComponentInChildren<ImageDownloader>().SetOnlineTexture(url);
        }
        else
        {
            Sprite texture;
            if (userinfo.Gender == Gender.Female)
            {
                texture = Resources.Load<Sprite>("Sprite/MainUI/other/icon_female");
            }
            else
            {
                texture = Resources.Load<Sprite>("Sprite/MainUI/other/icon_male");
            }
            // The fallback sprite's texture goes into the RawImage; the URL case is left to
            // ImageDownloader.
            rootNode.GetComponentInChildren<RawImage>().texture = texture.texture;
        }

        // FamilyRelation is read from the UserInfoData type itself, not from the userinfo instance
        // fetched above.
        if (UserInfoData.FamilyRelation == "本人")
        {
            var sprite = Resources.Load<Sprite>("Sprite/MainUI/self");
            rootNode.transform.Find("ImageBlue").GetComponent<Image>().sprite = sprite;
            rootNode.transform.Find("ImageBlue/Text").GetComponent<Text>().text = "本人";
            UnityEngine.ColorUtility.TryParseHtmlString("#10A8E5", out var color);
            rootNode.transform.Find("ImageBlue/Text").GetComponent<Text>().color = color;
        }
        else
        {
            var sprite = Resources.Load<Sprite>("Sprite/MainUI/others");
            rootNode.transform.Find("ImageBlue").GetComponent<Image>().sprite = sprite;
            rootNode.transform.Find("ImageBlue/Text").GetComponent<Text>().text = UserInfoData.FamilyRelation;
            UnityEngine.ColorUtility.TryParseHtmlString("#F5A623", out var color);
            rootNode.transform.Find("ImageBlue/Text").GetComponent<Text>().color = color;

        }


    }

    protected override void registEvent(GameObject root)
    {
    }

    protected override void OnShow(GameObject root)
    {
        updateContent();
    }

    protected override void OnClose(GameObject root)
    {
    }

    public string getStr(string s, int l, string endStr)
    {
        string t = s.Substring(0, s.Length < l ? s.Length : l);//得到的子串，根据传过来的长度来确定得到的子串
        if (Regex.Replace(s, "[\u4e00-\u9fa5]", "zz", RegexOptions.IgnoreCase).Length > l)//如果字符串的长度大于限定长度，则从子串的最后一位开始依次去掉一位字符，直到达到限定长度，然后和结束串连接到一块
        {
            // Trace with 张三李四王五六, l 11, "...": the width is 14 > 11 and the limit is 8. Widths 14,
            // 12 and 10 fail, then 4 characters give 8, so the result is 张三李四....
            for (int i = t.Length; i >= 0; i--)
            {
                t = t.Substring(0, i);
                if (Regex.Replace(t, "[\u4e00-\u9fa5]", "zz", RegexOptions.IgnoreCase).Length <= (l - endStr.Length))
                {
                    return t + endStr;
                }
            }
            // Reached only when l is smaller than endStr's length, since otherwise the zero-length
            // prefix always fits.
            return endStr;
        }
        else//如果比限定长度小，直接返回
        {
            return t;
        }
    }
}
