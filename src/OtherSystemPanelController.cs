/*
 * Back-enabled panel listing the diseases filed under the "other" key of the issue-point data. On
 * show it builds one item for each entry whose sub-system appears in OtherSys. Each item gets a
 * title, a shortened name, an icon and a detail button. With no entries it opens a
 * SystemNormalPanelController reporting 其他 as normal, and OnClose closes that panel.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class OtherSystemPanelController : BackableUI2DBase
{
    #region UI生命周期
    protected override string getName()
    {
        return "IndividualOtherUICanvas";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/IndividualOtherUICanvas";
    }

    protected override void OnShow(GameObject root)
    {
        base.OnShow(root);
        InitChildItem(root);
    }

    #endregion

    protected void InitChildItem(GameObject root)
    {
        var parentTran = SearchObject.FindChild(root.transform, "Content");

        List<IssuePointDataStructure.DiseaseList> diseaseList = new List<IssuePointDataStructure.DiseaseList>();

        // A missing key leaves the list empty, which leads to the normal panel below.
        if (issuePointData.GetSpecificDiseaseInfoDic.ContainsKey("other"))
        {
            diseaseList = issuePointData.GetSpecificDiseaseInfoDic["other"];
        }

        if (diseaseList.Count == 0)
        {
            // Created on first need and reused across shows until OnClose clears it.
            if (sysnormalui == null)
            {
                sysnormalui = new SystemNormalPanelController();
            }

            sysnormalui.systemName = "其他";
            sysnormalui.show();
        }

        for (int i = 0; i < diseaseList.Count; i++)
        {
            // OtherSys is one comma-joined string, so this is a substring test: 肿瘤 passes, while
            // an unlisted sub-system is skipped without creating an item.
            if (!OtherSys.Contains(diseaseList[i].subSystem)) continue;


            // Items are appended under Content on each show; nothing here removes earlier
            // children.
            var item = Instantiate(Resources.Load<GameObject>("Prefeb/UI/MainUI/OtherItem"), parentTran.transform);

            var subItem = SearchObject.FindChild(item.transform, "Button");

            var btn = subItem.GetComponent<Button>();
            //设置子项文字内容
            if (diseaseList[i].diseaseType == "0")
            {
                SearchObject.FindChild(btn.transform, "TextDisease").gameObject.SetActive(true);
            }
            else
            {
                SearchObject.FindChild(btn.transform, "Text").gameObject.SetActive(true);
            }

            SearchObject.FindChild(item.transform, "title").GetComponent<Text>().text = diseaseList[i].subSystem;
            var contentText = SearchObject.FindChild(item.transform, "content").GetComponent<Text>();
            var itemDiseaseName = diseaseList[i].disease;
            // Names longer than seven characters keep six plus an ellipsis, e.g. an 8-character
            // name 八个字的疾病名称 becomes 八个字的疾病...; a 7-character name is kept whole.
            if (itemDiseaseName.Length > 7)
            {
                itemDiseaseName = itemDiseaseName.Substring(0, 6) + "...";
            }

            contentText.text = itemDiseaseName;
            var itemSpr = Resources.Load<Sprite>("Sprite/MainUI/other/" + diseaseList[i].subSystem);
            // A sub-system without its own sprite gets the 其他 icon.
            itemSpr = itemSpr == null ? Resources.Load<Sprite>("Sprite/MainUI/other/其他") : itemSpr;
            Debug.Log("Prefeb/Sprite/MainUI/other/" + diseaseList[i].subSystem);
            var image = SearchObject.FindChild(item.transform, "Icon").GetComponent<Image>();
            image.sprite = itemSpr;
            // Copied into locals so each listener keeps this item's values instead of reading
            // diseaseList later.
            var diseaseType = diseaseList[i].diseaseType;
            // Together with diseaseType these go to ToPrimaryAPI.OnDetailButtonClick when the
            // item's button is clicked.
            var icd = diseaseList[i].icdCode;
            btn.onClick.AddListener(() => { ToPrimaryAPI.OnDetailButtonClick(icd, diseaseType); });
        }
    }

    protected override void OnClose(GameObject root)
    {
        if (sysnormalui != null)
        {
            sysnormalui.close();
            sysnormalui = null;
        }
    }

    SystemNormalPanelController sysnormalui;

    /// <summary>
    /// Sub-system names accepted by this panel, matched by substring.
    /// </summary>
    string OtherSys = "皮肤系统,血管系统,血液系统,免疫系统,肿瘤,其他";
}
