/*
 * Static helper that shows one loading-bar prefab under OtherUILayer, sets its scrollbar size as
 * progress, and destroys it. Calls go open, update, close. State lives in static fields, so only
 * one progress UI is tracked at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class PediaLoadProgress
{
    private static float blurweight = 2.6f;
    private static GameObject ui;
    private static GameObject LoadScrollbarDown;
    private static Material uimat;
    public static void openProgress()
    {
        GameObject otherUILayer = GameObject.Find("OtherUILayer");
        ui = GameObject.Instantiate(Resources.Load<GameObject>("Prefeb/UI/PediaLoadProgress"));
        ui.name = "PediaLoadProgress";
        ui.transform.SetParent(otherUILayer.transform, false);
        LoadScrollbarDown = GameObject.Find("LoadScrollbarDown");
        // Scrollbar size runs from 0 to 1, so 0 shows an empty bar and updateProgress expects
        // values in that range.
        LoadScrollbarDown.GetComponent<Scrollbar>().size = 0;
    }
    public static void updateProgress(float progress)
    {
        // If the cached bar reference is gone, finds it again by name and logs the progress value
        // as an error.
        if (LoadScrollbarDown == null)
        {
            LoadScrollbarDown = GameObject.Find("LoadScrollbarDown");
            MyLog.log.ErrorFormat("百科的进度条画面有错误，空指针。{0}",progress);
        }
        LoadScrollbarDown.GetComponent<Scrollbar>().size = progress;
    }
    public static void closeProgress()
    {
        // Deactivating first hides it at once, because Destroy only takes effect at the end of the
        // frame.
        ui.SetActive(false);
        GameObject.Destroy(ui);
        ui = null;
        LoadScrollbarDown = null;
    }
}
