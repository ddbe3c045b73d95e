/*
 * Builds a test harness at Start by loading two test panels under Main_UILayer_2, reading a set of
 * input fields, and binding buttons by object name. Each handler re-reads the inputs with
 * getInputData and forwards them to user info, a scene change or a model manager, or else sends a
 * fixed message or scene string.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainDebugManager : MonoBehaviour
{
    /// <summary>
    /// These are cached copies of the numeric input fields, refreshed only by getInputData. Gender
    /// is kept as an int and converted with UserInfoData.getGenderFromInt wherever a Gender is
    /// needed.
    /// </summary>
    int height = 0;
    int weight = 0;
    int age = 0;
    int gender = 0;
    int waist = 0;

    /// <summary>
    /// These hold the atlas names and versions for the two pedia entries. OnEnterPedia joins the
    /// first pair with the 01 suffix and the second pair with 02.
    /// </summary>
    string atlas1;
    string atlas2;
    int ver1 = 0;
    int ver2 = 0;
    // Use this for initialization
    void Start()
    {
        InitDebugUI();
    }

    void InitDebugUI()
    {
        // GameObject.Find returns only active objects, so this canvas object must be active in the
        // scene before Start runs, or the SetParent calls below dereference null.
        GameObject MainCanvas = GameObject.Find("Main_UILayer_2");
        //实例化测试UI
        var PG_MainEventTest = Resources.Load<GameObject>("Prefeb/TestUI/PG_MainTest_Panel");
        GameObject UIPG_MainEventTest = GameObject.Instantiate(PG_MainEventTest);
        UIPG_MainEventTest.transform.SetParent(MainCanvas.transform, false);

        //实例化图鉴UI
        var PediaLoadTestPanel = Resources.Load<GameObject>("Prefeb/TestUI/PediaLoadTestPanel");
        GameObject UIPediaLoadTestPanel = GameObject.Instantiate(PediaLoadTestPanel);
        UIPediaLoadTestPanel.transform.SetParent(MainCanvas.transform, false);


        // This runs after the test panels are created, so fields they contain are already in the
        // scene when looked up by name; it seeds the cached values before any click.
        getInputData();
        //生成模型数据按钮点击事件绑定
        GameObject PG_GetDeformData_btn = GameObject.Find("PG_GetDeformData_btn");
        // Each binding below finds its button by exact object name and adds a runtime listener. A
        // missing or inactive object makes the GetComponent call dereference null.
        Button getDeformDataBtn = PG_GetDeformData_btn.GetComponent<Button>();
        getDeformDataBtn.onClick.AddListener(OnGetDeformDataClick);

        //清空存储按钮点击事件绑定
        GameObject PG_ClearPrefenceBtn = GameObject.Find("PG_ClearPrefenceBtn");
        Button clearPrefBtn = PG_ClearPrefenceBtn.GetComponent<Button>();
        clearPrefBtn.onClick.AddListener(OnClearAllPrefClick);

        //加载静态数据
        GameObject PG_LoadStaticDataBtn = GameObject.Find("PG_LoadStaticDataBtn");
        Button loadStaticDataBtn = PG_LoadStaticDataBtn.GetComponent<Button>();
        loadStaticDataBtn.onClick.AddListener(OnLoadStaticDataClick);
        //聚焦系统方法
        GameObject FocusSystemBtn = GameObject.Find("FocusSystemBtn");
        Button FocusSystemBtn_btn = FocusSystemBtn.GetComponent<Button>();
        FocusSystemBtn_btn.onClick.AddListener(OnFocusSystemBtn);

        //按钮返回测试
        GameObject BackBtnTest = GameObject.Find("BackBtnTest");
        Button BackBtnTest_btn = BackBtnTest.GetComponent<Button>();
        BackBtnTest_btn.onClick.AddListener(OnBackBtnTest);

        //跳转生理图鉴并下载生理模型
        GameObject DownPediaAB = GameObject.Find("DownPediaAB");
        Button DownPediaAB_btn = DownPediaAB.GetComponent<Button>();
        DownPediaAB_btn.onClick.AddListener(OnDownPediaAB);
        //跳转生理图鉴
        GameObject EnterPediaBtn = GameObject.Find("EnterPediaBtn");
        Button EnterPediaBtn_btn = EnterPediaBtn.GetComponent<Button>();
        EnterPediaBtn_btn.onClick.AddListener(OnEnterPediaBtn);

        //跳转中医图鉴并下载中医体质AB
        GameObject DownZhongYiAB = GameObject.Find("DownZhongYiAB");
        Button DownZhongYiAB_btn = DownZhongYiAB.GetComponent<Button>();
        DownZhongYiAB_btn.onClick.AddListener(OnDownZhongYiAB);
        //跳转中医图鉴
        GameObject EnterZhongYiBtn = GameObject.Find("EnterZhongYiBtn");
        Button EnterZhongYiBtn_btn = EnterZhongYiBtn.GetComponent<Button>();
        EnterZhongYiBtn_btn.onClick.AddListener(OnEnterZhongYiBtn);

        //跳转到哪疼点哪
        GameObject EnterDGuide = GameObject.Find("EnterDGuide");
        Button EnterDGuide_btn = EnterDGuide.GetComponent<Button>();
        EnterDGuide_btn.onClick.AddListener(OnEnterDGuide);

        //跳转到数据分析

        GameObject EnterDPlayer = GameObject.Find("EnterDPlayer");
        Button EnterDPlayer_btn = EnterDPlayer.GetComponent<Button>();
        EnterDPlayer_btn.onClick.AddListener(OnEnterDPlayer);

        //主界面返回场景按钮事件绑定
        GameObject MainReturnBtn = GameObject.Find("PG_MainReturnBtn");
        Button MainReturnBtn_btn = MainReturnBtn.GetComponent<Button>();
        MainReturnBtn_btn.onClick.AddListener(OnMainReturnBtnClick);
    }

    /// <summary>
    /// SendMessage calls a method named FocusSystem on every component of MainRoot with the fixed
    /// argument stomach. With the default options, it logs an error if no component has that
    /// method.
    /// </summary>
    private void OnFocusSystemBtn()
    {
        GameObject.Find("MainRoot").SendMessage("FocusSystem", "stomach");
    }

    private void OnDownPediaAB()
    {
        OnEnterPedia(2);
    }
    private void OnEnterPediaBtn()
    {
        OnEnterPedia(0);
    }
    private void OnDownZhongYiAB()
    {
        OnEnterPedia(3);
    }
    private void OnEnterZhongYiBtn()
    {
        OnEnterPedia(1);
    }
    private void OnEnterDGuide()
    {
        GameObject.Find("Global").GetComponent<FromPrimaryCall>().ChangeScene("natengdianna"); ;
    }

    private void OnEnterDPlayer()
    {
        GameObject.Find("Global").GetComponent<FromPrimaryCall>().ChangeScene("gaoxueya:0:39196");
    }
    private void OnBackBtnTest()
    {
        GameObject.Find("MainRoot").SendMessage("TopBtnBack");
    }
    /// <summary>
    /// typeid chooses two things independently: 0 and 1 turn showPediaUseDownload off and 2 and 3
    /// turn it on, while 0 and 2 use the first atlas and 1 and 3 the second. For example, typeid 2
    /// with atlas1 a and ver1 3 sends pedia:a:3:01 with download on. Any other value behaves like
    /// 3.
    /// </summary>
    public void OnEnterPedia(int typeid)
    {
        // Re-reads the inputs so the atlas names and versions reflect what is typed now, not what
        // was there at startup.
        getInputData();
        if (typeid == 0 || typeid == 1)
        {
            FindObjectOfType<SceneLoader_Pedia>().showPediaUseDownload = false;
        }
        else
        {
            FindObjectOfType<SceneLoader_Pedia>().showPediaUseDownload = true;
        }
        if (typeid == 0 || typeid == 2)
        {
            string url = "pedia:" + atlas1 + ":" + ver1 + ":" + "01";
            GameObject.Find("Global").SendMessage("ChangeScene", url);
        }
        else
        {
            string url = "pedia:" + atlas2 + ":" + ver2 + ":" + "02";

            GameObject.Find("Global").SendMessage("ChangeScene", url);
        }
    }


    /// <summary>
    /// Reads each input field by object name into the cached fields: numbers go through
    /// ValueParser.parseInt, and atlas names are kept as raw text. Each Find result is dereferenced
    /// at once, so every named field must exist and be active.
    /// </summary>
    private void getInputData()
    {
        //获取参数数据
        GameObject PG_Height = GameObject.Find("PG_Height");
        InputField height_input = PG_Height.GetComponent<InputField>();
        height = ValueParser.parseInt(height_input.text); ;

        GameObject PG_Weight = GameObject.Find("PG_Weight");
        InputField weight_input = PG_Weight.GetComponent<InputField>();
        weight = ValueParser.parseInt(weight_input.text);

        GameObject PG_Age = GameObject.Find("PG_Age");
        InputField age_input = PG_Age.GetComponent<InputField>();
        age = ValueParser.parseInt(age_input.text);

        GameObject PG_Gender = GameObject.Find("PG_Gender");
        InputField gender_input = PG_Gender.GetComponent<InputField>();
        gender = ValueParser.parseInt(gender_input.text);

        GameObject PG_Waist = GameObject.Find("PG_Waist");
        InputField waist_input = PG_Waist.GetComponent<InputField>();
        waist = ValueParser.parseInt(waist_input.text);

        //图集跳转参数
        GameObject atlasParam1 = GameObject.Find("AtlasParam1");
        InputField atlasParam1_input = atlasParam1.GetComponent<InputField>();
        atlas1 = atlasParam1_input.text;

        GameObject atlasParam2 = GameObject.Find("AtlasParam2");
        InputField atlasParam2_input = atlasParam2.GetComponent<InputField>();
        atlas2 = atlasParam2_input.text;


        GameObject atlasVerion1 = GameObject.Find("AtlasVersion1");
        InputField atlasVerion1_input = atlasVerion1.GetComponent<InputField>();
        ver1 = ValueParser.parseInt(atlasVerion1_input.text);

        GameObject atlasVerion2 = GameObject.Find("AtlasVersion2");
        InputField atlasVerion2_input = atlasVerion2.GetComponent<InputField>();
        ver2 = ValueParser.parseInt(atlasVerion2_input.text);

    }

    /// <summary>
    /// Writes height, weight, age and gender into the UserInfoData instance returned by the
    /// manager. Waist is read but not stored here, and nothing here saves the data anywhere else.
    /// </summary>
    private void saveToUserInfo()
    {
        IUserInfoDataManager UserInfoManager = ContextToolsGlobal.getModule<IUserInfoDataManager>();
        UserInfoData data = UserInfoManager.getUserInfoData();
        data.Height = height;
        data.Weight = weight;
        data.Age = age;
        data.Gender = UserInfoData.getGenderFromInt(gender);
    }


    //生成变形数据按钮点击事件
    private void OnGetDeformDataClick()
    {

        DeformDataParameter data = new DeformDataParameter();
        getInputData();
        saveToUserInfo();
        data.Height = height;
        data.Weight = weight;
        data.Age = age;
        data.Waist = waist;
        data.Gender = gender;

        // Clears every stored preference, then raises the inner version by one, so 4 becomes 5.
        // The version is read after the clear, so it is whatever the manager returns at that
        // point.
        PreferencesTools.Instance.ClearAll();

        int newVer = ContextToolsGlobal.getModule<IUserInfoDataManager>().getInnerVer();
        ContextToolsGlobal.getModule<IUserInfoDataManager>().setInnerVer(newVer + 1);
    }

    //清空所有本地存储
    private void OnClearAllPrefClick()
    {
        PreferencesTools.Instance.ClearAll();
    }


    /// <summary>
    /// 获取个性化AssetBundle
    /// </summary>
    private void OnGetABInfoBtnClick()
    {
        // Converts the cached int gender to a Gender and hands it to the individual bundle manager
        // before starting the common bundle load. this.gender refers to the int field because the
        // local Gender shadows it.
        getInputData();
        Gender gender = UserInfoData.getGenderFromInt(this.gender);
        ContextToolsMain.getModule<IIndividualABManagerNew>().setGender(gender);
        ContextToolsMain.getModule<IIndividualABManagerNew>().startLoadCommonAB();
    }

    /// <summary>
    /// 获取个性化数据
    /// </summary>
    private void OnLoadABDataBtnClick()
    {
        // Stores the int gender on the user info data, then passes the converted Gender to the
        // model manager before asking it to load the model from its bundle.
        getInputData();
        Gender gender = UserInfoData.getGenderFromInt(this.gender);
        ContextToolsGlobal.getModule<IUserInfoDataManager>().getUserInfoData().SetIntGender(this.gender);
        ContextToolsMain.getModule<IIndividualModelManagerNew>().setGender(gender);
        ContextToolsMain.getModule<IIndividualModelManagerNew>().loadIndvidualModelFromAB();

    }

    /// <summary>
    /// 应用形变
    /// </summary>
    private void OnLoadDeformDataClick()
    {
        ContextToolsMain.getModule<IApplyDeformDataToModel>().startApplyDataLoad();
    }

    private void OnLoadStaticDataClick()
    {
        // Touches each static data table and logs two results: the male nerve-system model count
        // and the life-history entry for one fixed code.
        Dictionary<string, Historycontent> lifeAndHistoryDic = StaticDataFileManager.LifeAndHistoryDic;

        SysModelDefinetion sysModelDef = StaticDataFileManager.SysModelDefData;

        Dictionary<string, Partdefine> partDefineDic = StaticDataFileManager.PartDefineDataDic;

        string[] models = StaticDataFileManager.GetSysModelList(Gender.Male, AnatomySystemType.nerve);

        MyLog.log.Debug("神经系统的模型个数" + models.Length);

        Historycontent content = StaticDataFileManager.GetLifeHistoryByIcd("ZH004");

        MyLog.log.Debug("HistoryContent内容" + content);
    }



    /// <summary>
    /// 主方法入口,返回按钮点击事件
    /// </summary>
    private void OnMainReturnBtnClick()
    {
        FindObjectOfType<FromPrimaryCall>().OnCommonBackBtnClicked("3");
    }

}
