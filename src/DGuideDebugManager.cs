/*
 * Adds a test panel under DGuide_Layer_Debug and hooks two of its buttons to FromPrimaryCall:
 * refresh calls UpdateUnityInfo with ":" and back calls OnCommonBackBtnClicked with "0".
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start loads the debug panel and wires its refresh and back buttons (InitDebugUI).
/// </summary>
public class DGuideDebugManager : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        InitDebugUI();
	}

    private void InitDebugUI()
    {
        GameObject DUIPrefab = Resources.Load<GameObject>("Prefeb/TestUI/DGuide_TestPanel");
        GameObject DUItestGO = GameObject.Instantiate<GameObject>(DUIPrefab);
        DUItestGO.transform.SetParent(GameObject.Find("DGuide_Layer_Debug").transform , false);
        DUItestGO.name = DUIPrefab.name;
        
        // The buttons are found by name in the whole scene after the panel is instantiated, so
        // they must be active and uniquely named.
        GameObject.Find("DGuideBackToMainBtn").GetComponent<Button>().onClick.AddListener(OnBackBtnClick);
        GameObject.Find("DGuideRefresh").GetComponent<Button>().onClick.AddListener(OnDGuideRefreshBtnClick);

        
    }

    //刷新按钮
    private void OnDGuideRefreshBtnClick()
    {
        // FromPrimaryCall is looked up again on each click.
        FromPrimaryCall pcall = GameObject.FindObjectOfType<FromPrimaryCall>();
        pcall.UpdateUnityInfo(":");
    }

    //返回按钮
    private void OnBackBtnClick()
    {
        FromPrimaryCall pcall = GameObject.FindObjectOfType<FromPrimaryCall>();
        pcall.OnCommonBackBtnClicked("0");
    }
}
