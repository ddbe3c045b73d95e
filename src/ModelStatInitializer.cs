/*
 * Sets a freshly loaded model's starting state from its AtlasModelInfo. A model with no info is
 * deactivated. If the info marks the model as not operable, its collider is disabled. If it marks
 * the model as transparent, every material slot is replaced with a copy of the transparent
 * template.
 */
using UnityEngine;

/// <summary>
/// 模型加载完成时，执行初始化状态的控制
/// </summary>
public class ModelStatInitializer 
{


    static string Unuse_TransparentRes = "Material/Unuse_Transparent";

    static Material Unuse_Transparent;

    /// <summary>
    /// 模型加载完成时初始化
    /// </summary>
    /// <param name="model"></param>
    /// <param name="modelInfo"></param>
    public static void OnModelNeedInitStat(GameObject model, AtlasModelInfo modelInfo)
    {
        // Reloaded on every call, before the info check.
        Unuse_Transparent = Resources.Load<Material>(Unuse_TransparentRes);


        if (modelInfo != null)
        {
            //判断破圈
            if (!modelInfo.canOperate)
            {
                var collider = model.GetComponent<Collider>();
                if (collider != null)
                {
                    collider.enabled = false;
                }
            }

            //判断是否透明
            if (modelInfo.isTransparent)
            {
                // Needs a MeshRenderer on the model; the number of slots is kept from its current
                // materials.
                model.GetComponent<MeshRenderer>().materials = MaterialTools.makeSimpleMaterial(model.transform, Unuse_Transparent);
            }

        }
        else
        {
            model.SetActive(false);
        }
    }
}
