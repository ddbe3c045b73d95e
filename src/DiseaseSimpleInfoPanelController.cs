/*
 * A 2D panel under TMPlayer_UILayer1 that shows six text values for one entry of
 * liveDiseaseInfo.json. OnShow caches the six Text components by child name, and setContent writes
 * the entry's fields into them, so setContent depends on OnShow having run. TimeMachineUI2DManager
 * keeps this order by calling show before setContent.
 */
using UnityEngine;
using UnityEngine.UI;
 
 
using LitJson;
using System.IO;

public class DiseaseSimpleInfoPanelController : UI2DBase
{
    private Text CostContent;
    private Text RevertContent;
    private Text RevertTimeContent;
    private Text FiveLiveContent;
    private Text ToBedTimeContent;
    private Text RateContent;
    protected override string getName()
    {
        return "DiseaseSimpleInfoPanel";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D/DiseaseSimpleInfoPanel";
    }

    protected override string getUIParent()
    {
        return "TMPlayer_UILayer1";
    }

    protected override void OnClose(GameObject root)
    {
    }

    protected override void OnShow(GameObject root)
    {
        // Children are looked up under rootNode, not under the root parameter.
        CostContent = SearchObject.FindChild(rootNode.transform, "CostContent").GetComponent<Text>();
        RevertContent = SearchObject.FindChild(rootNode.transform, "RevertContent").GetComponent<Text>();
        RevertTimeContent = SearchObject.FindChild(rootNode.transform, "RevertTimeContent").GetComponent<Text>();
        FiveLiveContent = SearchObject.FindChild(rootNode.transform, "FiveLiveContent").GetComponent<Text>();
        ToBedTimeContent = SearchObject.FindChild(rootNode.transform, "ToBedTimeContent").GetComponent<Text>();
        RateContent = SearchObject.FindChild(rootNode.transform, "RateContent").GetComponent<Text>();
    }
    protected override void registEvent(GameObject root)
    {

    }
    public void setContent(string id)
    {
        
        // The file is read and parsed again on every call; nothing is cached between calls.
        JsonData data = FileRead.GetJson(Path.Combine(Application.streamingAssetsPath, "DataFiles", "liveDiseaseInfo.json"));
        // Narrows to the object keyed by id (for example "zf02" from the UI2D manager); each field
        // below is read by a fixed key inside it.
        data = data[id];
        CostContent.text = ValueParser.parseString(data["平均花费"]);
        RevertContent.text = ValueParser.parseString(data["可逆转性"]);
        RevertTimeContent.text = ValueParser.parseString(data["逆转周期"]);
        FiveLiveContent.text = ValueParser.parseString(data["5年生存率"]);
        ToBedTimeContent.text = ValueParser.parseString(data["发展为严重肝病的时间"]);
        RateContent.text = ValueParser.parseString(data["发病风险"]);
    }
}
