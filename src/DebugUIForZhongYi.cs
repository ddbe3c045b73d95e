/*
 * Debug panel for the acupoint scene. On Start it instantiates a button panel and a message panel
 * from Resources under UILayer_0, then wires three buttons that it finds by name. Search and
 * toggle clicks are published as messages on the shared messenger for a subscriber such as the
 * acupoint model controller. setZhongYiMsg writes six text fields, also found by name. The panels
 * are parented before the Find calls because those calls only locate objects that already exist
 * and are active in the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Loxodon.Framework.Configurations;
using Loxodon.Framework.Messaging;
using Loxodon.Log;

/// <summary>
/// 中医界面调试赋值脚本
/// </summary>
public class DebugUIForZhongYi : MonoBehaviour
{
    /// <summary>
    /// Builds the debug panels when the scene starts.
    /// </summary>
    void Start()
    {
        InitZYDebugUI();
    }

    void InitZYDebugUI()
    {
        GameObject btns = Instantiate(Resources.Load<GameObject>("Prefeb/TestUI/ZhongYiBtnPanel"));
        // SetParent with worldPositionStays set to false keeps the prefab's local layout relative
        // to the UI layer instead of preserving its world position.
        btns.transform.SetParent(GameObject.Find("UILayer_0").transform,false);

        GameObject msgs = Instantiate(Resources.Load<GameObject>("Prefeb/TestUI/ZhongYiMsgShowPanel"));
        msgs.transform.SetParent(GameObject.Find("UILayer_0").transform,false);

        GameObject.Find("P_SearchAcu").GetComponent<Button>().onClick.AddListener(OnSearchAcu);
        GameObject.Find("P_ToggleShow").GetComponent<Button>().onClick.AddListener(OnToggleShow);
        GameObject.Find("P_ReturnToMain").GetComponent<Button>().onClick.AddListener(OnReturnToMain);
    }

    /// <summary>
    /// Every field is located with GameObject.Find on each call, so the message panel must be
    /// present and active whenever this is called.
    /// </summary>
    public void setZhongYiMsg(string iso_code, string noun_name, string sm_ch_name, string position, string cure, string handle)
    {
        GameObject.Find("P_isocode").GetComponent<Text>().text = iso_code;
        GameObject.Find("P_nounname").GetComponent<Text>().text = noun_name;
        GameObject.Find("P_sm_ch_name").GetComponent<Text>().text = sm_ch_name;
        GameObject.Find("P_position").GetComponent<Text>().text = position;
        GameObject.Find("P_cure").GetComponent<Text>().text = cure;
        GameObject.Find("P_handle").GetComponent<Text>().text = handle;
    }

    public void OnSearchAcu()
    {
        string searchname = GameObject.Find("P_AcuPointName").GetComponent<InputField>().text;
        // The input text is published exactly as typed, including an empty string.
        MessageManager.getInstance().Publish(new SearchAcupointByNameMessage(this, searchname));
    }

    public void OnToggleShow()
    {
        MessageManager.getInstance().Publish(new ToggleJingMaiShowMessage(this));
    }

    public void OnReturnToMain()
    {
        // Back to the home scene through FromPrimaryCall on Global, as the host app does.
        GameObject.Find("Global").GetComponent<FromPrimaryCall>().ChangeScene("individual");

        PropertiesConfiguration configuration = new PropertiesConfiguration("");
    }
}
