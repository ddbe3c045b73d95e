/*
 * Recomputes bounds and normals once at start on its own mesh instance, for the MeshFilter of this
 * object and of each active child.
 */
using UnityEngine;

/**
	* 这是一个功能为计算连接边缘法线的脚本，用于NPR效果实现。
	* 
	* 启动时算一次，不用每次更新都算，影响性能。
	* */

	public class CaculateNormal : MonoBehaviour
	{
		// Use this for initialization
	void Start () {
             var meshFilters = transform.GetComponentsInChildren<MeshFilter>();

        for (int i = 0; i < meshFilters.Length; i++)
        {
            meshFilters[i].mesh.RecalculateBounds();
            meshFilters[i].mesh.RecalculateNormals();

        }


	}




}
