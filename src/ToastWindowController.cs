using System.IO;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

//土司窗数据、逻辑脚本
public class ToastWindowController : MonoBehaviour
{
    float fadetime = 2.0f;

    const string path = "Prefeb/UI/2D/ToastWindow";
    const string parentName = "Global_UILayer_0";
    static GameObject instance;
    static JsonData ToastWindowMessageData;

    /// <summary>
    /// One static window is reused. The first call instantiates it under Global_UILayer_0 and loads
    /// the message table. Codes missing from the table show 未知错误.
    /// </summary>
    public static void Show(string code, float durationTime = 5.0f)
    {
        if (instance == null)
        {
            instance = Instantiate(Resources.Load<GameObject>(path), GameObject.Find(parentName).transform);
            instance.AddComponent<ToastWindowController>();
            ToastWindowMessageData = FileRead.GetJson(Path.Combine(Application.streamingAssetsPath, "DataFiles", "ToastWindowMessage.json"));
        }

        ToastWindowController toast = instance.GetComponent<ToastWindowController>();

        // The fade and destroy scheduled by an earlier Show, and a fade under way, are cancelled so the
        // new message gets its own time.
        toast.CancelInvoke();
        instance.GetComponent<CanvasGroup>().DOKill();

        // Alpha is reset so a call made during a fade makes the window fully visible again.
        instance.GetComponent<CanvasGroup>().alpha = 1.0f;

        string str = "未知错误";
        if (ToastWindowMessageData.ContainsKey(code))
        {
            str = ToastWindowMessageData[code].ToString();
        }

        //显示土司内容
        instance.transform.Find("Image/Text_content").GetComponent<Text>().text = str;

        // The fade starts after durationTime and lasts fadetime. Destroy follows at durationTime +
        // fadetime + 0.1, e.g. 5 + 2 + 0.1 = 7.1 s with defaults, so the fade ends first.
        toast.DelayToFadeByTime(durationTime);

        toast.destroyMessageBox(durationTime);
    }
    public void DelayToFadeByTime(float durationTime)
    {
        Invoke("startDelayFade", durationTime);
    }

    void startDelayFade()
    {
        instance.GetComponent<CanvasGroup>().DOFade(0, fadetime);
    }

    public void destroyMessageBox(float durationTime)
    {
        Invoke("doDestory", durationTime + fadetime + 0.1f);
    }

    /// <summary>
    /// Clearing instance makes the next Show build a fresh window. Each Show cancels the invokes
    /// scheduled by an earlier one.
    /// </summary>
    void doDestory()
    {
        Destroy(instance);
        instance = null;
    }

    void Update()
    {

    }
}
