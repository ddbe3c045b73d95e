/*
 * Creates one inactive 3D button for each UI3DSystemType name and attaches the buttons to the
 * HelixLine socket. Later it shows or hides them and restyles them from the processed issue data.
 * update3DIconStat reads the disease groups in IssuePointDataStructure, so it gives counts only
 * after issue data has been processed. Dispose destroys the icons and then the manager itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SystemIconManager : MonoBehaviour, ISystemIconManager
{
    private List<Transform> iconlist = new List<Transform>();

    public void createSystemIcon()
    {
        // The enum names double as system keys; update3DIconStat looks them up in
        // SpecificDiseaseInfoDic.
        var tmpnames = Enum.GetNames(typeof(UI3DSystemType));

        var tmpBtnTemplate = Resources.Load<GameObject>("Prefeb/UI/3D/SystemSelect3DBtn");

        // Icons of an earlier call are destroyed, or they would stay in the scene out of Dispose's reach.
        foreach (var i in iconlist)
        {
            Destroy(i.gameObject);
        }
        iconlist.Clear();

        foreach (var tmpsysName in tmpnames)
        {
            var tmpBtn = Instantiate(tmpBtnTemplate);

            tmpBtn.name = "icon3d_" + tmpsysName;

            var tmpController = tmpBtn.AddComponent<SystemIconEffectController>();

            // init runs before systemName is assigned, so it cannot depend on the name.
            tmpController.init();

            // Icons stay hidden until showAllSysIcon(true) is called.
            tmpBtn.SetActive(false);

            tmpController.systemName = tmpsysName;

            iconlist.Add(tmpBtn.transform);
        }

        attachIconToHelix();
    }

    public void attachIconToHelix()
    {
        GameObject.Find("HelixLine").GetComponent<HelixLineRender>().attachToHelixSocket(iconlist);
    }

    public void showAllSysIcon(bool isEnable)
    {
        foreach (var i in iconlist)
        {
            i.gameObject.SetActive(isEnable);
        }
    }

    public void update3DIconStat()
    {
        var issuePointDataManager = ContextToolsMain.getModule<IIssuePointDataManager>();

        foreach (var i in iconlist)
        {
            var tmpController = i.gameObject.GetComponent<SystemIconEffectController>();

            var issueData = issuePointDataManager.getIssuePointDataStructure();


            // A substring test: any name that contains either marker always gets the plain image
            // and a count of 0.
            if ((tmpController.systemName.Contains("generalStatus") || tmpController.systemName.Contains("healthHistory")))
            {
                tmpController.showButtonImg(true, tmpController.systemName);
                tmpController.showMarkText(0);
            }
            else
            {
                // A system with no grouped diseases is styled the same as an empty list.
                if (!issueData.GetSpecificDiseaseInfoDic.ContainsKey(tmpController.systemName))
                {
                    tmpController.showButtonImg(true, tmpController.systemName);
                    tmpController.showMarkText(0);
                    continue;
                }

                var diseaseFullList = issueData.GetSpecificDiseaseInfoDic[tmpController.systemName];

                // For example, 3 entries turn the button image off and show a mark of 3.
                if (diseaseFullList.Count > 0)
                {
                    tmpController.showButtonImg(false, tmpController.systemName);
                    tmpController.showMarkText(diseaseFullList.Count);
                }
                else
                {
                    tmpController.showButtonImg(true, tmpController.systemName);
                    tmpController.showMarkText(diseaseFullList.Count);
                }
            }
        }
    }

    public void Dispose()
    {
        foreach (var i in iconlist)
        {
            Destroy(i.gameObject);
        }

        // The icons are separate scene objects, so they are destroyed one by one before the
        // manager.
        Destroy(gameObject);
    }
}
