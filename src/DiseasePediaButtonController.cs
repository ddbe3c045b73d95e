/*
 * Main-screen button for the disease pedia: registEvent clears runtime listeners on the first
 * child Button and adds one that calls ToPrimaryAPI.ToDiseasePedia unless canClick returns false.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiseasePediaButtonController : UI2DBase_M
{
    protected override string getName()
    {
        return "DiseasePediaButton";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D/DiseasePediaButton";
    }

    protected override void OnClose(GameObject root)
    {
    }

    protected override void OnShow(GameObject root)
    {
    }

    protected override void registEvent(GameObject root)
    {
        root.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
        root.GetComponentInChildren<Button>().onClick.AddListener(() =>
        {
            onBtnClick();
        });
    }
    private void onBtnClick()
    {
        // This is the base class's canClick gate; a refused click does nothing.
        if (!canClick())
        {
            return;
        }
        ToPrimaryAPI.ToDiseasePedia();
    }
}
