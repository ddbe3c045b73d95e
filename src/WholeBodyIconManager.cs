/*
 * Creates one WholeBody3DUIController for each child of the whole-body tree node and labels it
 * with that node's title. All icon roots are then attached to the helix renderer
 * DG_HelixLineRender, in the same order. Dispose disposes every icon and empties both lists.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 全身部位的3D图标管理器
/// </summary>
public class WholeBodyIconManager :MonoBehaviour, IWholeBodyIconManager
{
    private List<UI3Dbase> iconlist = new List<UI3Dbase>();
    private List<Transform> tranlist = new List<Transform>();


    public void create3DIcons()
    {
        //创建icon的transform
        Transform wbroottrans = XMindTreeTools.getWholeBodyNode();
        iconlist.Clear();
        foreach (var child in wbroottrans)
        {
            // Each child needs a DGuideTreeNodeProperties component, since its title is read
            // directly.
            var properties = ((Transform)child).GetComponent<DGuideTreeNodeProperties>();

            UI3Dbase wb = new WholeBody3DUIController();
            wb.Create();
            wb.setData(properties.title);
            iconlist.Add(wb);
        }
        attachIconToHelix();
    }

    void attachIconToHelix()
    {
        HelixLineRender helix = GameObject.Find("DG_HelixLineRender").GetComponent<HelixLineRender>();
        tranlist.Clear();
        foreach (var icon in iconlist)
        {
            tranlist.Add(icon.getRoot());
        }
        helix.attachToHelixSocket(tranlist);
    }

    public void Dispose()
    {
        foreach (var icon in iconlist)
        {
            icon.Dispose();
        }
        iconlist.Clear();
        tranlist.Clear();
    }
}
