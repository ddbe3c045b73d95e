/*
 * Returns the 全身部位 node found under the scene's XMindTreeRoot object.
 */
using UnityEngine;

public class XMindTreeTools {
    public static Transform getWholeBodyNode()
    {
        Transform xmind = GameObject.Find("XMindTreeRoot").transform;
        return SearchObject.FindChild(xmind, "全身部位");
    }
}
