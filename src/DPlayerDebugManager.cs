/*
 * On Start, builds a test panel under the DPlayer_UILayer0 object and wires its back button to
 * FromPrimaryCall.OnCommonBackBtnClicked with "1".
 */
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Messaging;
using Loxodon.Framework.Services;
using UnityEngine;
using UnityEngine.UI;

public class DPlayerDebugManager : MonoBehaviour
{
    void Start()
    {
        InitDebugUI();
    }

    private void InitDebugUI()
    {
        var prefab = Resources.Load<GameObject>("Prefeb/TestUI/DPlayer_TestPanel");
        var go = Instantiate(prefab);
        //挂载根节点
        var root = GameObject.Find("DPlayer_UILayer0");
        // False keeps the prefab's local layout under the UI layer instead of keeping its world
        // position.
        go.transform.SetParent(root.transform, false);
        // Drops the "(Clone)" suffix that Instantiate adds.
        go.name = prefab.name;

        GameObject.Find("BackToMainBtn").GetComponent<Button>().onClick.AddListener(OnBackBtnClick);

    }
    void OnBackBtnClick()
    {
        GameObject.FindObjectOfType<FromPrimaryCall>().OnCommonBackBtnClicked("1");
    }
}
