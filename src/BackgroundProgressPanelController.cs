/*
 * Shows a scrollbar progress panel under a named parent. Each frame it eases the bar toward the
 * last progress value, and closes the panel once the bar passes 0.97.
 */
using UnityEngine;
using UnityEngine.UI;


public class BackgroundProgressPanelController : UI2DBase
{



    Scrollbar scrollbar;

    float targetSize;


    float lerpspeed = 1.5f;

    string UIParent = "";

  


    public BackgroundProgressPanelController(string parent, float speed = 1.5f)
    {
        UIParent = parent;
        lerpspeed = speed;

    }



    protected override string getUIParent()
    {
        return UIParent;
    }

    protected override string getName()
    {
        return "BackgroundProgressPanel";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D/BackgroundProgressBar";
    }

    protected override void OnShow(GameObject root)
    {


        scrollbar = SearchObject.FindChild(root.transform, "Scrollbar").GetComponent<Scrollbar>();
        scrollbar.size = 0;
        targetSize = 0;

    }


    protected override void registEvent(GameObject root)
    {
       
    }

    public void Update() {

        if (scrollbar == null) return;

        // Each frame covers deltaTime * lerpspeed of the remaining gap. At 60 fps and speed 1.5,
        // going from 0 toward 1 reaches 0.025 after one frame. The bar only approaches its target,
        // so a target of 1 closes the panel by passing 0.97, and targets below 0.97 never close
        // it.
        scrollbar.size = scrollbar.size + (targetSize - scrollbar.size) * Time.deltaTime * lerpspeed;
       

        if (scrollbar.size > 0.97f) {
            close();
        }



    }

    public void updateProgress(float progress)
    {

        targetSize = progress;

    }




    protected override void OnClose(GameObject root)
    {

    }
}
