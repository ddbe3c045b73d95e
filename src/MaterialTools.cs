/*
 * Builds fresh materials from a template, one for each material slot of a target, for use as
 * overrides. copyMaterialWithTex picks where the slots come from: the renderer's live materials,
 * the default materials cached in NodeTools' buffer, or a single empty slot. It can also carry
 * each slot's textures over. makeSimpleMaterial always sizes the result from the renderer.
 */
using UnityEngine;

/// <summary>
/// 包含材质对象操作
/// </summary>
public class MaterialTools
{
    /// <summary>
    /// 复制材质，并且带着贴图复制。返回值为一个材质数组，长度是原targe的材质数据
    /// prevMtr 能够拿到前一组材质
    /// </summary>
    public static Material[] copyMaterialWithTex(Transform target, Material templateMtr, out Material[] prevMtrs, bool useCurRenderMtr, bool useTexture = false)
    {
        if (useCurRenderMtr) //使用被指向对象的材质还是使用默认材质，useCurRenderMtr 决定.使用当前材质:使用默认材质
        {
            prevMtrs = target.GetComponent<Renderer>().materials;
        }
        else if (NodeTools.Instance.MeshNodeBuffer.ContainsKey(target.name))
        {
            prevMtrs = NodeTools.Instance.MeshNodeBuffer[target.name].defaultMtrs;
        }
        else
        {
            // With no live or buffered source, one null slot gives one plain template copy and no
            // textures are copied.
            prevMtrs = new Material[1];
        }

        Material[] result = new Material[prevMtrs.Length];
        //如果当前红色高亮的模型节点有默认材质就使用默认材质
        //处理模型高亮
        for (int i = 0; i < prevMtrs.Length; i++)
        {
            result[i] = new Material(templateMtr);
            // Null source slots are skipped, so those results keep the template's own textures.
            if (useTexture && prevMtrs[i] != null)
            {
                result[i].mainTexture = prevMtrs[i].mainTexture;
                result[i].SetTexture("_BumpMap", prevMtrs[i].GetTexture("_BumpMap"));
                result[i].SetTexture("_BaseMap", prevMtrs[i].GetTexture("_BaseMap"));
            }
        }

        return result;
    }

    /// <summary>
    /// 基于模板材质，生成同等数量的材质并返回
    /// </summary>
    public static Material[] makeSimpleMaterial(Transform target, Material templateMtr)
    {
        Material[] prevMtrs;
        // Only the length of this array is used, to match the renderer's slot count.
        prevMtrs = target.GetComponent<Renderer>().materials;

        Material[] result = new Material[prevMtrs.Length];
        for (int i = 0; i < prevMtrs.Length; i++)
        {
            result[i] = new Material(templateMtr);
        }

        return result;
    }
}
