/*
 * Rebuilds the list of disease items for one system and shows or hides it. OnShow destroys the old
 * items under Content. It then clones the DiseaseItem prefab for each diseaseData entry whose
 * sysCode equals System and fills in its title, type label and detail button. The static
 * ButtonInstanceID bookkeeping then decides whether the list root is visible, and that state is
 * shared by every instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class IssuePointDiseaseListController : UI2DBase_Disease {
    public static  bool ShowDiseaseList = true;
    public ModelNodeBaseDisease modelNodeBaseDisease;
    public int ButtonInstanceID;
    public string System;
    /// <summary>
    /// Static, so it remembers the last button across all instances; it starts at 0.
    /// </summary>
    private static int FormerButtonInstanceID;
    protected override string getName() {
        return "MuiltyDiseaseItem";
    }

    protected override string getRootResPath() {
        return "Prefeb/UI/MainUI/MuiltyDiseaseItem";
    }
    
    private void ClearChildGameObject(Transform parent)
    {
        for (int childNum = 0; childNum < parent.childCount; childNum++)
        {
            // Unity defers Destroy to the end of the frame, so childCount does not shrink inside
            // this loop and each old item is visited.
            UnityEngine.Object.Destroy(parent.GetChild(childNum).gameObject);
        }
    }

    protected override void OnShow(GameObject root) {

        Transform Content = SearchObject.FindChild(root.transform, "Content");
        ClearChildGameObject(Content);
        Transform itemclone = Resources.Load<Transform>("Prefeb/UI/MainUI/DiseaseItem");
        

        for (int i=0;i< modelNodeBaseDisease.diseaseData.Count;i++)
        {
            if(modelNodeBaseDisease.diseaseData[i].sysCode == System)
            {
                // itemclone is reassigned here, so each item after the first is cloned from the
                // previous instance rather than from the loaded prefab.
                itemclone = UnityEngine.Object.Instantiate(itemclone, Content);
                Text DiseaseText = SearchObject.FindChild(itemclone, "Text_title_right").GetComponent<Text>();
                DiseaseText.gameObject.SetActive(true);
                DiseaseText.text = modelNodeBaseDisease.diseaseData[i].disease;
                // A 10-character name becomes its first 7 characters plus "...", 10 characters in
                // all.
                if (DiseaseText.text.Length > 7)
                {
                    DiseaseText.text = DiseaseText.text.Substring(0, 7) + "...";
                }
                // Only diseaseType "1" shows the "Text" label; any other value shows "TextDisease"
                // instead.
                if (modelNodeBaseDisease.diseaseData[i].diseaseType == "1")
                {
                    SearchObject.FindChild(itemclone, "Text").gameObject.SetActive(true);
                    SearchObject.FindChild(itemclone, "TextDisease").gameObject.SetActive(false);
                }
                else
                {
                    SearchObject.FindChild(itemclone, "Text").gameObject.SetActive(false);
                    SearchObject.FindChild(itemclone, "TextDisease").gameObject.SetActive(true);
                }
                Button button_info = SearchObject.FindChild(itemclone, "button_info").GetComponent<Button>();
                // Copied into locals inside the loop so each listener keeps this item's code and
                // type.
                string icdCode = modelNodeBaseDisease.diseaseData[i].icdCode;
                string type = modelNodeBaseDisease.diseaseData[i].diseaseType;
                button_info.onClick.AddListener(delegate{ ToPrimaryAPI.OnDetailButtonClick(icdCode, type); });
            }
       
        }

        // A different button shows the list and sets the flag false. Repeats of the same button
        // then alternate: A shows (false), A hides (true), A shows (false).
        if (ButtonInstanceID != FormerButtonInstanceID)
        {
            root.SetActive(true);
            FormerButtonInstanceID = ButtonInstanceID;
            ShowDiseaseList = false;
        }
        else
        {
            if (ShowDiseaseList)
            {
                root.SetActive(true);
            }
            else {
                root.SetActive(false);
            }
            ShowDiseaseList = !ShowDiseaseList;
        }
    }

    protected override void registEvent(GameObject root) {
        
    }

    protected override void OnClose(GameObject root) {
    }
}
