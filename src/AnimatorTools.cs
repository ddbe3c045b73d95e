/*
 * Static helpers that reactivate the first child of a model root. enableWithAnim also turns that
 * child's Animator on and plays the "huxi" state, while restoreStandard only reactivates the
 * child.
 */
using UnityEngine;

public class AnimatorTools
{
   public static void enableWithAnim(GameObject modelroot_real)
    {
        // A root with no children is left untouched, which keeps GetChild(0) from being called on
        // an empty transform.
        if (modelroot_real.transform.childCount>0)
        {
            modelroot_real.transform.GetChild(0).gameObject.SetActive(true);
            modelroot_real.transform.GetChild(0).GetComponent<Animator>().enabled = true;
            modelroot_real.transform.GetChild(0).GetComponent<Animator>().Play("huxi");  
        }
    }

    public static void restoreStandard(GameObject modelroot_real)
    {
        if (modelroot_real.transform.childCount > 0)
        {
            modelroot_real.transform.GetChild(0).gameObject.SetActive(true);
        }
    }
}
