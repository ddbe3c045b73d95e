/*
 * Main-screen button for the body pedia: registEvent clears runtime listeners on the first child
 * Button and adds one that calls ToPrimaryAPI.ToBodyPedia unless canClick returns false.
 */
using UnityEngine;
using UnityEngine.UI;

public class BodyPediaButtonController : UI2DBase_M
{
    protected override string getName()
    {
        return "BodyPediaButton";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D/BodyPediaButton";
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
        ToPrimaryAPI.ToBodyPedia();
    }
}
