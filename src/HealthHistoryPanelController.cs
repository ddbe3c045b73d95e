/*
 * Fills the history panel's rows from the "healthHistory" list in issuePointData's state
 * dictionary. OnShow calls the base class and then InitChildItem. InitChildItem first resets each
 * row. Then, for each history entry, it looks up the entry's icdCode in LifeAndHistory.json under
 * the streaming assets folder and compares that record's "title2" to each row's "title" text. A
 * matching row drops its placeholder and has the entry's disease appended to its "Text" child.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class HealthHistoryPanelController : BackableUI2DBase {
    protected override string getName() {
        return "IndividualHistoryUICanvas";
    }

    protected override string getRootResPath() {
        return "Prefeb/UI/IndividualHistoryUICanvas";
    }
    protected override void OnShow(GameObject root) {
        base.OnShow(root);
        InitChildItem(root);
    }

    /// <summary>
    /// Resets every row to the placeholder and clears its disease text before filling, so a reshow
    /// does not keep stale disease text or append the entries again.
    /// </summary>
    protected void InitChildItem(GameObject root) {
        Transform Content = SearchObject.FindChild(root.transform, "Content");
        for (int childNum = 0; childNum < Content.childCount; childNum++)
        {
            GameObject content_normal = SearchObject.FindChild(Content.GetChild(childNum), "content_normal").gameObject;
            content_normal.SetActive(true);
            content_normal.GetComponent<Text>().text = "无";
            SearchObject.FindChild(Content.GetChild(childNum), "Text").GetComponent<Text>().text = "";
        }
        List<IssuePointDataStructure.StateList> historyList = new List<IssuePointDataStructure.StateList>();
        // Without this key historyList stays empty, so every row keeps the placeholder set by the
        // reset loop above.
        if (issuePointData.GetStateAndHistoryInfoDic.ContainsKey("healthHistory"))
        {
            historyList = issuePointData.GetStateAndHistoryInfoDic["healthHistory"];
        }

        for (int i = 0; i < historyList.Count; i++)
        {
            // The file is read and parsed again for each history entry, since this call sits
            // inside the outer loop.
            JsonData json = FileRead.GetJson(Path.Combine(Application.streamingAssetsPath, "DataFiles", "LifeAndHistory.json"));
            for (int childNum = 0; childNum < Content.childCount; childNum++)
            {
                Transform child = Content.GetChild(childNum);
                Text childTitle = SearchObject.FindChild(child, "title").GetComponent<Text>();
                Text contentText = SearchObject.FindChild(child, "Text").GetComponent<Text>();
                GameObject content_normal = SearchObject.FindChild(child, "content_normal").gameObject;

                // ContainsKey guards the indexer, so unknown codes are skipped. One entry fills
                // every row whose title text equals its "title2" exactly.
                if (json.ContainsKey(historyList[i].icdCode) && childTitle.text == json[historyList[i].icdCode]["title2"].ToString())
                {
                    content_normal.GetComponent<Text>().text = "";
                    contentText.text = contentText.text+" "+historyList[i].disease;
                    // A " 无" anywhere in the joined text reverts the row to the placeholder and
                    // empties it, and later entries append again. So entries "无" then "A" leave "
                    // A" with no placeholder.
                    if (contentText.text.Contains(" 无")) {
                        content_normal.GetComponent<Text>().text = "无";
                        contentText.text = "";
                    }
                }
            }
        }
    }
    protected override void OnClose(GameObject root) {
    }
}
