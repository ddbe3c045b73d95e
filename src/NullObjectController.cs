/*
 * Static helpers for the mark nodes on the body model. Tunning sets a named root's y scale from
 * the user's height and gender, and each public wrapper supplies one root name.
 * attachAllIssueToNullObj creates a hidden IssuePointMark3DUIController for each disease whose
 * marker node is found under MarkTreeRoot. It keeps them in the shared issuePoints list, which
 * toggleIssueMarkShow and hideAllIssueMar then work through. loadEmptyPrefabs instantiates two
 * prefabs under the existing EmptyMarkRoot object.
 */
using Loxodon.Framework.Services;
using System.Collections.Generic;
using UnityEngine;

public class NullObjectController
{
    /// <summary>
    /// Height clamp ranges by gender; both genders use the same center value of 180.
    /// </summary>
    private static float malemin = 130f;
    private static float malemax = 220f;
    private static float femalemin = 115f;
    private static float femalemax = 205f;
    private static float default_male = 180f;
    private static float default_female = 180f;
    private static string marktreename = "MarkTreeRoot";
    private static string emptymarkname = "EmptyMarkRoot";
    private static string emptymarkStencil = "EmptyMarkStencilMask";
    public static List<IssuePointMark3DUIController> issuePoints=new List<IssuePointMark3DUIController>();
    public static void ProblemMarkTreeTunning()
    {
        Tunning(marktreename);
    }

    public static void ProblemEmptyMarkRootTunning()
    {
        Tunning(emptymarkname);
    }

    public static void ProblemEmptyMarkStencilMaskTunning()
    {
        Tunning(emptymarkStencil);
    }

    /// <summary>
    /// The clamped range is in effect squeezed onto 165..195, and the scale is that height divided
    /// by the center. Heights above the center use one slope and heights below it another. Example
    /// for a male of 200: radio = 15/40 = 0.375, so the scale is 20/180 × 0.375 + 1 ≈ 1.042.
    /// </summary>
    private static void Tunning(string rootname)
    {
        UserInfoData info = ContextToolsGlobal.getModule<IUserInfoDataManager>().getUserInfoData();
        // Without user info the node keeps its current scale.
        if (info==null)
        {
            MyLog.log.Debug("缩放MarkTree失败，用户信息未获取成功！");
            return;
        }
        GameObject marktreenode = GameObject.Find(rootname);
        if (marktreenode!=null)
        {
            float assessheight;
            float realheightclamp;
            float centerval;
            float heightmin;
            float heightmax;
            // Every gender other than Male uses the female range.
            if (info.Gender==Gender.Male)
            {
                centerval = default_male;
                realheightclamp = Mathf.Clamp(info.Height, malemin, malemax);
                heightmin = malemin;
                heightmax = malemax;
            }
            else
            {
                centerval = default_female;
                realheightclamp = Mathf.Clamp(info.Height, femalemin, femalemax);
                heightmin = femalemin;
                heightmax = femalemax;
            }
            if (realheightclamp>=centerval)
            {
                float radio = (195 - centerval) / (heightmax - centerval);
                assessheight = (realheightclamp - centerval) / centerval * radio + 1f;
            }
            else
            {
                float radio = (centerval - 165) / (centerval - heightmin);
                assessheight = (realheightclamp - centerval) / centerval * radio + 1f;
            }
            Vector3 scale = marktreenode.transform.localScale;
            MyLog.log.DebugFormat("空节点{0}缩放完毕！,缩放系数{1},缩放前scale.y={2}", rootname, assessheight,scale.y);
            // Only y is replaced; x and z keep their current values.
            scale.y = assessheight;
            marktreenode.transform.localScale =scale;
        }
    }

    public static void attachAllIssueToNullObj(Transform rootnode)
    {
        // Clearing first makes a repeat call replace the list contents instead of adding to them.
        issuePoints.Clear();
        Transform marktreeroot=SearchObject.FindChild(rootnode, "MarkTreeRoot");
        foreach (var kv in ContextToolsMain.getModule<IIssuePointDataManager>().getModelBaseDiseaseDataDic())
        {
            string nullname = kv.Value.nullModelMark;
            Transform nullroot = SearchObject.FindChild(marktreeroot, nullname);
            // A disease whose marker node is missing gets no mark and is logged by its part's
            // NodeName.
            if (nullroot==null)
            {
                MyLog.log.DebugFormat("挂载叹号时，该疾病对应的空物体点没找到{0}", kv.Value.partdefine.NodeName);
                // Skips only this disease; the ones after it still get their marks.
                continue;
            }
            IssuePointMark3DUIController issuepoint= new IssuePointMark3DUIController();
            issuepoint.create(nullroot,kv.Value);
            issuepoint.hide();
            issuePoints.Add(issuepoint);
        }
    }

    public static void toggleIssueMarkShow(string syscode,bool isshow)
    {
        foreach (var item in issuePoints)
        {
            // Only marks whose syscode contains the given code are shown or hidden; the others
            // keep their state.
            if (item.syscode.Contains(syscode))
            {
                if (isshow)
                {
                    item.show(syscode);
                }
                else
                {
                    item.hide();
                }
            }
        }
        // The disease list flag is set to true after both showing and hiding.
        IssuePointDiseaseListController.ShowDiseaseList = true;
    }

    public static void hideAllIssueMar()
    {
        foreach (var item in issuePoints)
        {
                item.hide();
        }
    }

    public static void loadEmptyPrefabs()
    {
        GameObject root = GameObject.Find("EmptyMarkRoot");
        GameObject empty = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefeb/EmptyMarkRoot"),root.transform);
        // Renaming drops Unity's "(Clone)" suffix, so the copies carry the names the Tunning
        // wrappers look up with GameObject.Find.
        empty.name = "EmptyMarkRoot";
        GameObject stencilMask = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefeb/EmptyMarkStencilMask"), root.transform);
        stencilMask.name = "EmptyMarkStencilMask";
    }
}
