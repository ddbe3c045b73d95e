/*
 * Debug panel that drives the FromPrimaryCall component on the object named Global by hand.
 * startDebugUI loads a panel prefab under Global_UILayer_0 and binds its buttons to handlers. Each
 * handler sends one of three things: colon-joined credentials to GetUTAndAgent, a fixed user
 * string to UpdateUnityInfo, or a scene code to ChangeScene. The two pedia buttons also read a
 * download toggle and two input fields before they switch scenes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlobalDataDebugManager : MonoBehaviour
{
    void Start()
    {

    }

    /// <summary>
    /// GlobalSceneStarter.runMainRoutine calls this, so the panel is built from there and not from
    /// this component's empty Start.
    /// </summary>
    public void startDebugUI()
    {
        InitDebugUI();
    }

    private void InitDebugUI()
    {
        //加载调试面板并绑定到Global_UILayer_0上
        var panelPrefab = Resources.Load<GameObject>("Prefeb/TestUI/GlobalDebugPanel");
        var go = Instantiate(panelPrefab);
        var targetRoot = GameObject.Find("Global_UILayer_0");
        // GameObject.Find only sees active objects, so Global_UILayer_0 must exist and be active,
        // or this line throws a NullReferenceException.
        go.transform.SetParent(targetRoot.transform, false);
        //挂接事件///////
        GameObject.Find("P_GetUTBtn").GetComponent<Button>().onClick.AddListener(OnGetUTClick);
        GameObject.Find("P_GetUTBtn2").GetComponent<Button>().onClick.AddListener(OnGetUTClick2);
        GameObject.Find("P_UpdateUserBtn").GetComponent<Button>().onClick.AddListener(OnUpdateUserClick);
        GameObject.Find("P_EnterMain").GetComponent<Button>().onClick.AddListener(OnEnterMainClick);
        GameObject.Find("P_EnterPedia").GetComponent<Button>().onClick.AddListener(OnEnterPediaClick);
        GameObject.Find("P_EnterPediaZ").GetComponent<Button>().onClick.AddListener(OnEnterPediaZhongyiClick);
        GameObject.Find("P_EnterNatengDianNa").GetComponent<Button>().onClick.AddListener(OnEnterNatengdiannaClick);
        GameObject.Find("P_EnterTimeMachine").GetComponent<Button>().onClick.AddListener(OnEnterTimeMachine);
        GameObject.Find("P_EnterGaoxueya").GetComponent<Button>().onClick.AddListener(OnEnterGaoxueyaClick);
        GameObject.Find("P_EnterGaoxueTang").GetComponent<Button>().onClick.AddListener(OnEnterGaoxuetangClick);
    }

    void OnGetUTClick()
    {
        // Joins token, agent and app version with colons, e.g. "<UT>:<Agent>:400".
        GameObject.Find("Global").GetComponent<FromPrimaryCall>().GetUTAndAgent(UT + ":" + Agent+":"+AppVer);
    }

    void OnGetUTClick2()
    {
        // Second test account: uses UT2 and Agent2, with the same shared AppVer.
        GameObject.Find("Global").GetComponent<FromPrimaryCall>().GetUTAndAgent(UT2 + ":" + Agent2 + ":" + AppVer);
    }

    void OnUpdateUserClick() 
    {
        GameObject.Find("Global").GetComponent<FromPrimaryCall>().UpdateUnityInfo(":大爷");


    }

    void OnEnterMainClick() {
        GameObject.Find("Global").GetComponent<FromPrimaryCall>().ChangeScene("individual");
    }

    void OnEnterPediaClick()
    {
        // Copies the toggle onto the scene's SceneLoader_Pedia; FindObjectOfType returns null when
        // no active one exists.
        GameObject.FindObjectOfType<SceneLoader_Pedia>().showPediaUseDownload = GameObject.Find("UseDownloadT").GetComponent<Toggle>().isOn;
        string atlases = GameObject.Find("PediaAIn").GetComponent<InputField>().text;
        string version = GameObject.Find("PediaAInVer").GetComponent<InputField>().text;
        // With atlas input "a,b" and version "3" this gives "pedia:a,b:3:01"; int.Parse in
        // SetPediaSceneNewData reads a type segment of "01" as 1.
        string code = "pedia:" + atlases+":"+version + ":01";
        // SendMessage invokes every method named ChangeScene on Global's components by reflection,
        // whereas the other buttons call FromPrimaryCall.ChangeScene directly.
        GameObject.Find("Global").SendMessage("ChangeScene", code);
    }

    void OnEnterPediaZhongyiClick() {
        GameObject.FindObjectOfType<SceneLoader_Pedia>().showPediaUseDownload = GameObject.Find("UseDownloadT").GetComponent<Toggle>().isOn;
        string atlases = GameObject.Find("PediaAInZ").GetComponent<InputField>().text;
        string version = GameObject.Find("PediaAInVerZ").GetComponent<InputField>().text;
        // Same as the pedia button but with its own inputs and the type segment "02".
        string code = "pedia:" + atlases + ":" + version + ":02";
        GameObject.Find("Global").SendMessage("ChangeScene", code);
    }

    void OnEnterNatengdiannaClick()
    {
        GameObject.Find("Global").GetComponent<FromPrimaryCall>().ChangeScene("natengdianna");
    }

    void OnEnterTimeMachine() {
       GameObject.Find("Global").GetComponent<FromPrimaryCall>().ChangeScene("timemachine");
    }

    void OnEnterGaoxueyaClick()
    {
        GameObject.Find("Global").GetComponent<FromPrimaryCall>().ChangeScene("gaoxueya:0:39196");
    }

    void OnEnterGaoxuetangClick()
    {
        GameObject.Find("Global").GetComponent<FromPrimaryCall>().ChangeScene("gaoxuetang:0");
    }

    public static string UT2 = "YOUR_USER_TOKEN_2";
    public static string Agent2 = "Dalvik/2.1.0 (Linux; U; Android 10; Redmi Note 7 Pro MIUI/V12.0.2.0.QFHCNXM)";

    public static string UT = "YOUR_USER_TOKEN_1";
    public static string Agent = "Dalvik/2.1.0 (Linux; U; Android 10; Redmi Note 7 Pro MIUI/V12.0.2.0.QFHCNXM)";

    public static string AppVer = "400";
}
