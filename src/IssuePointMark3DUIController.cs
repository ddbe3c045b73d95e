/*
 * Builds and drives one clickable world-space issue marker for a diseased model node. create loads
 * the marker prefab, places and shrinks it, makes it face the camera and wires its button. show
 * and hide toggle the marker, and show also records the current system code. A click opens an
 * IssuePointDiseaseListController for the stored disease with the button's instance id and that
 * code. create must run before show or hide.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 异常点3D UI控制器
/// </summary>
public class IssuePointMark3DUIController
{
    public string resPath = "Prefeb/UI/Canvas_Scroll_2D";

    public string name;

    public string syscode;

    public string currentSystemCode;

    private Transform rootnode;

    private ModelNodeBaseDisease m_Disease;

    public void create(Transform _parent, ModelNodeBaseDisease disease)
    {

        var res = Resources.Load<GameObject>(resPath);
        if (_parent != null)
        {
            this.rootnode = GameObject.Instantiate(res, _parent).transform;
        }
        else
        {
            this.rootnode = GameObject.Instantiate(res).transform;
        }

        this.rootnode.localPosition = new Vector3(0, 0, 0);
        this.rootnode.rotation = Quaternion.identity;
        // Scale 0.001 shrinks the prefab's units to world size, e.g. a 100-unit wide panel becomes
        // 0.1 world units.
        this.rootnode.localScale = new Vector3(0.001f, 0.001f, 0.001f);
        this.rootnode.gameObject.AddComponent<LookatCamera>();

        this.name = "IssuePointMark";

        m_Disease = disease;

        syscode = disease.syscode;

        //点击事件
        var buttonNode = SearchObject.FindChild(rootnode, "button_main").GetComponent<Button>();

        // Captured once so that every click passes the same id to the list controller.
        var id = buttonNode.GetInstanceID();

        //给按钮添加缩放效果组件
        buttonNode.gameObject.AddComponent<PointerEventEffecter>().target = rootnode.gameObject;

        // Listeners already on the prefab's button are removed, so a click runs only the handler
        // below.
        buttonNode.onClick.RemoveAllListeners();

        buttonNode.onClick.AddListener(() =>
        {
            OnIssuePointBtnClick(id);
        });
    }

    public void show(string curSystem)
    {
        this.rootnode.gameObject.SetActive(true);

        currentSystemCode = curSystem;
    }

    public void hide()
    {
        this.rootnode.gameObject.SetActive(false);
    }

    //当异常点按钮点击
    void OnIssuePointBtnClick(int id)
    {
        MyLog.log.DebugFormat("叹号被点击了！对应的疾病个数{0},{1}", m_Disease.diseaseData.Count, m_Disease.partdefine.NodeName);
        new IssuePointDiseaseListController()
        {
            modelNodeBaseDisease = m_Disease,
            ButtonInstanceID = id,
            System = currentSystemCode
        }.show();
    }
}
