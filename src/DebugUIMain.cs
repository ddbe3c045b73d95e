/*
 * Builds a debug panel at startup and wires its buttons to publish model-control messages on the
 * default message bus, to step through system levels and parts, and to load atlases. Every button
 * is found by name with GameObject.Find, so the TestPanel prefab must already be in the scene
 * before the listeners are attached. The fields levelnum and partnum keep state between clicks and
 * wrap around to 0.
 */
using Loxodon.Framework.Messaging;
using Loxodon.Framework.Configurations;
using UnityEngine;
using UnityEngine.UI;

public class DebugUIMain : MonoBehaviour
{
    /// <summary>
    /// Next level to publish, starting at 0 as the field default and cycling 0, 1, 2, 3.
    /// </summary>
    int levelnum;
    /// <summary>
    /// Next part index, cycling 0 through 6 and formatted as a two-digit suffix.
    /// </summary>
    int partnum;
    private void Start()
    {
        InitDebugUI();
    }
    private void InitDebugUI()
    {
        // The clone is in the scene as soon as Instantiate returns, which is what lets the Find
        // calls below locate its buttons.
        GameObject testui = Instantiate(Resources.Load<GameObject>("Prefeb/TestUI/TestPanel"));
        // worldPositionStays false keeps the prefab's local layout relative to UILayer_0 instead
        // of keeping its world position.
        testui.transform.SetParent(GameObject.Find("UILayer_0").transform, false);
        GameObject.Find("P_Hide_Btn").GetComponent<Button>().onClick.AddListener(OnHideClick);
        GameObject.Find("P_Guli_Btn").GetComponent<Button>().onClick.AddListener(OnGuliClick);
        GameObject.Find("P_Transparent_Btn").GetComponent<Button>().onClick.AddListener(OnToumingClick);
        GameObject.Find("P_Return_Btn").GetComponent<Button>().onClick.AddListener(OnReturnClick);
        GameObject.Find("P_Reset_Btn").GetComponent<Button>().onClick.AddListener(OnResetClick);
        GameObject.Find("P_SystemLevel_Btn").GetComponent<Button>().onClick.AddListener(OnSystemLevelClick);
        GameObject.Find("P_Part_Btn").GetComponent<Button>().onClick.AddListener(OnPartClick);
        GameObject.Find("P_Search_Btn").GetComponent<Button>().onClick.AddListener(OnSearchMoedelClick);
        GameObject.Find("P_ChangeScene_Btn").GetComponent<Button>().onClick.AddListener(OnChangeSceneClick);
        GameObject.Find("P_LoadAtlasAdditive_Btn").GetComponent<Button>().onClick.AddListener(OnLoadAdditiveAtlas);
        GameObject.Find("P_LoadAtlasSA0101003_Btn").GetComponent<Button>().onClick.AddListener(OnLoadSA0101003Atlas);

        // Second panel holding the text objects that setPediaMsg fills in.
        GameObject showpediamsg = Instantiate(Resources.Load<GameObject>("Prefeb/TestUI/ShowPediaPanel"));
        showpediamsg.transform.SetParent(GameObject.Find("UILayer_0").transform, false);
    }
    /// <summary>
    /// These handlers only publish a message with this as sender; subscribers decide what happens
    /// to the selected model.
    /// </summary>
    private void OnHideClick()
    {
        MessageManager.getInstance().Publish(new HideSelectModelMessage(this));
    }
    private void OnGuliClick()
    {
        MessageManager.getInstance().Publish(new IsolateSelectModelMessage(this));
    }
    private void OnToumingClick()
    {
        MessageManager.getInstance().Publish(new TransparentSelectModelMessage(this));
    }
    private void OnReturnClick()
    {
        MessageManager.getInstance().Publish(new ModelStatBackMessage(this));
    }
    private void OnResetClick()
    {
        // Publishes two messages in order: the model reset first, then the camera move.
        MessageManager.getInstance().Publish(new ModelStatResetMessage(this));
        MessageManager.getInstance().Publish(new MoveCameraMessage(this, true));
    }
    /// <summary>
    /// Looks up the four text objects on every call, so the ShowPediaPanel created in InitDebugUI
    /// must still exist.
    /// </summary>
    public void setPediaMsg(string name, string Cname, string Ename, string introduce)
    {
        GameObject nameObj = GameObject.Find("PG_Pedia_Name");
        GameObject cnameObj = GameObject.Find("PG_Pedia_CName");
        GameObject enameObj = GameObject.Find("PG_Pedia_EName");
        GameObject introduceObj = GameObject.Find("PG_Pedia_Introduce");
        nameObj.GetComponent<Text>().text = name;
        cnameObj.GetComponent<Text>().text = Cname;
        enameObj.GetComponent<Text>().text = Ename;
        introduceObj.GetComponent<Text>().text = introduce;
    }

    private void OnSystemLevelClick()
    {
        string sys = GameObject.Find("P_SystemInput").GetComponent<InputField>().text;
        // The level field shows the value being published now, before the increment.
        GameObject.Find("P_LevelInput").GetComponent<InputField>().text = levelnum.ToString();
        MessageManager.getInstance().Publish(new ModelShowBySystemLevelMessage(this, sys, levelnum.ToString()));
        // Example: four clicks publish levels 0, 1, 2, 3, and levelnum then returns to 0.
        levelnum++;
        if (levelnum > 3)
        {
            levelnum = 0;
        }
    }

    private void OnPartClick()
    {
        // D2 pads to two digits, so partnum 3 gives lo_03.
        string part = "lo_" + string.Format("{0:D2}", partnum);
        MessageManager.getInstance().Publish(new ModelShowByPartMessage(this, part));
        GameObject.Find("P_PartInput").GetComponent<InputField>().text = part;
        partnum++;
        // Wraps after 6, so parts lo_00 through lo_06 repeat.
        if (partnum > 6)
        {
            partnum = 0;
        }
    }
    private void OnSearchMoedelClick()
    {
        // Sends the raw field text, which is an empty string when the field is blank.
        string search_str = GameObject.Find("P_ModelName").GetComponent<InputField>().text;
        MessageManager.getInstance().Publish(new SearchConretePartMessage(this, search_str));
    }

    private void OnChangeSceneClick()
    {
        // Calls the Global object's FromPrimaryCall handler with the string argument "2".
        GameObject.Find("Global").GetComponent<FromPrimaryCall>().OnCommonBackBtnClicked("2");//20190917 临时，外部带参数打开百科
        
        PropertiesConfiguration f = new PropertiesConfiguration("");
    }

    private void OnLoadAdditiveAtlas()
    {
        // Resolves the atlas loader from the PediaContextManager's container on each click rather
        // than caching it.
        GameObject.FindObjectOfType<PediaContextManager>().getContext().GetContainer().Resolve<IAdditiveAtlasLoader>().loadAtlasAddtive("SA0200009");
    }
    private void OnLoadSA0101003Atlas()
    {
        // Requests two atlases in sequence from the same loader.
        GameObject.FindObjectOfType<PediaContextManager>().getContext().GetContainer().Resolve<IAdditiveAtlasLoader>().loadAtlasAddtive("SA0101003");
        GameObject.FindObjectOfType<PediaContextManager>().getContext().GetContainer().Resolve<IAdditiveAtlasLoader>().loadAtlasAddtive("SA0200004");
    }
}
