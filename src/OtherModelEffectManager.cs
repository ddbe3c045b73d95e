/*
 * Applies scene adjustments after models load. It runs three NullObjectController steps in a fixed
 * order and then hides the listed parts under the individual model's root node.
 */
using LitJson;
using UnityEngine;

internal class OtherModelEffectManager : MonoBehaviour, IOtherModelEffectManager
{
    public void Dispose()
    {
        Destroy(gameObject);
    }


    public void doOtherModelEffect()
    {
        NullObjectController.ProblemMarkTreeTunning();
        NullObjectController.ProblemEmptyMarkRootTunning();
        NullObjectController.ProblemEmptyMarkStencilMaskTunning();
        HidePart();
    }


    public void HidePart()
    {
        var rootnode = ContextToolsMain.getModule<IIndividualModelManagerNew>().getRootNodeObject();
        var data = StaticDataFileManager.getHidepartData();

        for (int i = 0; i < data.Count; i++)
        {
            // Each entry's string form is searched under the root. Names that are not found are
            // skipped, and a found object must carry a Renderer.
            var result = SearchObject.FindChildByBuffer(rootnode.transform, data[i].ToString());

            if (result != null)
            {
                result.gameObject.GetComponent<Renderer>().enabled = false;
            }
        }
    }
}
