/*
 * Back-enabled panel that marks the general-status rows already laid out under Content. It first
 * resets every row to normal with empty text. Then, for each generalStatus entry, it looks up the
 * icdCode in LifeAndHistory.json and finds the row whose title equals that code's title2. On that
 * row it hides the normal label and appends showContent. Rows with no match stay normal.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class StatusPanelController : BackableUI2DBase
{
    #region UI生命周期
    protected override string getName()
    {
        return "IndividualStatusUICanvas";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/IndividualStatusUICanvas";
    }

    protected override void OnShow(GameObject root)
    {
        base.OnShow(root);
        InitChildItem(root);
    }
    #endregion

    public void InitChildItem(GameObject root)
    {
        var parentTran = SearchObject.FindChild(root.transform, "Content");

        List<IssuePointDataStructure.StateList> StatusData = new List<IssuePointDataStructure.StateList>();

        if (issuePointData.GetStateAndHistoryInfoDic.ContainsKey("generalStatus"))
        {
            StatusData = issuePointData.GetStateAndHistoryInfoDic["generalStatus"];
        }

        //重置所有显示项为正常状态
        for (int k = 0; k < parentTran.transform.childCount; k++)
        {
            var currentTran = parentTran.transform.GetChild(k);
            SearchObject.FindChild(currentTran, "content_normal").gameObject.SetActive(true);
            SearchObject.FindChild(currentTran, "content_low").gameObject.SetActive(false);
            SearchObject.FindChild(currentTran, "content_height").gameObject.SetActive(false);
            SearchObject.FindChild(currentTran, "Text").GetComponent<Text>().text = "";
        }

        for (var i = 0; i < StatusData.Count; i++)
        {
            // The file is read again for each status entry; the result does not depend on i.
            JsonData jsondata = FileRead.GetJson(Path.Combine(Application.streamingAssetsPath, "DataFiles", "LifeAndHistory.json"));
            for (int j = 0; j < parentTran.transform.childCount; j++)
            {
                var currentTran = parentTran.transform.GetChild(j);
                var itemTitle = SearchObject.FindChild(currentTran, "title").GetComponent<Text>();
                var itemText = SearchObject.FindChild(currentTran, "Text").GetComponent<Text>();
                var item_normal = SearchObject.FindChild(currentTran, "content_normal").gameObject;
                var item_low = SearchObject.FindChild(currentTran, "content_low").gameObject;
                var item_height = SearchObject.FindChild(currentTran, "content_height").gameObject;

                // Codes missing from the file are skipped. Several matches on one row each append
                // their text after four spaces, so two matches give "    A    B".
                if (jsondata.ContainsKey(StatusData[i].icdCode) && itemTitle.text == jsondata[StatusData[i].icdCode]["title2"].ToString())
                {
                    // Only the normal label is hidden; content_low and content_height stay off, as
                    // the reset left them.
                    item_normal.SetActive(false);
                    itemText.text = itemText.text + "    " + jsondata[StatusData[i].icdCode]["showContent"].ToString();
                }
            }
        }
    }

    protected override void OnClose(GameObject root)
    {
    }
}
