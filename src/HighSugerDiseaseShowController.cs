/*
 * Detail panel for one complication. setShowContent stores a title, and when UI2DBase.show()
 * creates or reuses the panel HighSugerDiseaseShowPanel under HighSuger_UILayer4, OnShow writes
 * that title into it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail panel of a tapped complication icon: shows the title given before show().
/// </summary>
public class HighSugerDiseaseShowController : UI2DBase
{
    /// <summary>
    /// Starts empty, so calling show() without setShowContent first leaves the Title text blank.
    /// </summary>
    string title = "";

    public void setShowContent(string _title)
    {
        title = _title;
    }

    protected override string getName()
    {
        return "HighSugerDiseaseShowPanel";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D/HighSugerDiseaseShowPanel";
    }

    protected override string getUIParent()
    {
        return "HighSuger_UILayer4";
    }

    protected override void registEvent(GameObject root)
    {
    }

    protected override void OnShow(GameObject root)
    {
        // Runs on every show(), before registEvent, so a reused panel also gets the latest title.
        // The search covers the whole subtree depth-first.
        SearchObject.FindChild(root.transform, "Title").GetComponent<Text>().text = title;
    }

    protected override void OnClose(GameObject root)
    {
    }
}
