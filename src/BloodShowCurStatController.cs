/*
 * A status panel with three gray/blue button pairs and three titles, which highlights one selected
 * entry. OnShow reads the work mode from the scene's SceneLoader_DiseasePlayer and looks up every
 * child it needs. It wires three buttons so that each one publishes a DoButtonSelectWorkMessage
 * with its bloodShowType. In FakeData mode it swaps in a lock texture on pairs 1 and 3.
 * setShowType first resets everything to gray with restoreStat and then turns one pair blue. The
 * fields are only assigned in OnShow, so show has to run before setShowType (BloodUI2DManager does
 * this).
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Security.Cryptography;
using UnityEngine.UI;

public class BloodShowCurStatController : UI2DBase
{
    private GameObject btn1g;
    private GameObject btn1b;

    private GameObject btn2g;
    private GameObject btn2b;

    private GameObject btn3g;
    private GameObject btn3b;

    private Button xueyebtn;
    private Button xueyabtn;
    private Button xueguanbtn;

    private Text title1;
    private Text title2;
    private Text title3;

    /// <summary>
    /// Read once per show from the scene loader, and used only to decide whether pairs 1 and 3 are
    /// locked.
    /// </summary>
    private WorkMode_Blood mode;

    protected override string getName()
    {
        return "BloodCurStatPanel";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D/BloodCurStatPanel";
    }

    protected override string getUIParent()
    {
        return "DPlayer_UILayer2";
    }

    protected override void OnClose(GameObject root)
    {
    }

    protected override void OnShow(GameObject root)
    {
        // A SceneLoader_DiseasePlayer must be in the scene, because its workmode is read directly.
        mode = GameObject.FindObjectOfType<SceneLoader_DiseasePlayer>().workmode;
        btn1g = SearchObject.FindChild(rootNode.transform, "btn1_gray").gameObject;
        btn1b = SearchObject.FindChild(rootNode.transform, "btn1_blue").gameObject;

        btn2g = SearchObject.FindChild(rootNode.transform, "btn2_gray").gameObject;
        btn2b = SearchObject.FindChild(rootNode.transform, "btn2_blue").gameObject;

        btn3g = SearchObject.FindChild(rootNode.transform, "btn3_gray").gameObject;
        btn3b = SearchObject.FindChild(rootNode.transform, "btn3_blue").gameObject;

        title1 = SearchObject.FindChild(rootNode.transform, "title1").gameObject.GetComponent<Text>();
        title2 = SearchObject.FindChild(rootNode.transform, "title2").gameObject.GetComponent<Text>();
        title3 = SearchObject.FindChild(rootNode.transform, "title3").gameObject.GetComponent<Text>();

        xueyebtn = SearchObject.FindChild(rootNode.transform, "xueye_btn").GetComponent<Button>();
        xueyabtn = SearchObject.FindChild(rootNode.transform, "xueya_btn").GetComponent<Button>();
        xueguanbtn = SearchObject.FindChild(rootNode.transform, "xueguan_btn").GetComponent<Button>();
        xueyebtn.onClick.AddListener(onxueyeClick);
        xueyabtn.onClick.AddListener(onxueyaClick);
        xueguanbtn.onClick.AddListener(onxueguanClick);

        // In FakeData mode only pairs 1 and 3 get the lock texture, and the first child of each of
        // those button objects is hidden. Pair 2 keeps its normal look.
        if (mode == WorkMode_Blood.FakeData)
        {
            Texture2D lockimg = Resources.Load<Texture2D>("Sprite/ManBing/lock");
            btn1g.GetComponent<RawImage>().texture = lockimg;
            btn1g.transform.GetChild(0).gameObject.SetActive(false);

            btn1b.GetComponent<RawImage>().texture = lockimg;
            btn1b.transform.GetChild(0).gameObject.SetActive(false);

            btn3g.GetComponent<RawImage>().texture = lockimg;
            btn3g.transform.GetChild(0).gameObject.SetActive(false);

            btn3b.GetComponent<RawImage>().texture = lockimg;
            btn3b.transform.GetChild(0).gameObject.SetActive(false);
        }

        restoreStat();
    }

    private void onxueyeClick()
    {
        MyLog.log.Debug("血压按钮按下");
        // The message goes to the default messenger, where whichever subscriber handles
        // DoButtonSelectWorkMessage acts on the chosen type.
        MessageManager.getInstance().Publish(new DoButtonSelectWorkMessage(this, bloodShowType.xueye));
    }

    private void onxueyaClick()
    {
        MyLog.log.Debug("血压按钮按下");
        MessageManager.getInstance().Publish(new DoButtonSelectWorkMessage(this, bloodShowType.xueya));
    }

    private void onxueguanClick()
    {
        MyLog.log.Debug("血管按钮按下");
        MessageManager.getInstance().Publish(new DoButtonSelectWorkMessage(this, bloodShowType.xueguan));
    }

    /// <summary>
    /// Shows every gray variant, hides every blue one and sets all titles to color "333333". The
    /// title text is rewritten with the same words, so only the color changes.
    /// </summary>
    private void restoreStat()
    {
        btn1g.SetActive(true);
        btn1b.SetActive(false);

        btn2g.SetActive(true);
        btn2b.SetActive(false);

        btn3g.SetActive(true);
        btn3b.SetActive(false);

        UI2DTools.setTextWithColor(title1, "333333", "血液");
        UI2DTools.setTextWithColor(title2, "333333", "血压");
        UI2DTools.setTextWithColor(title3, "333333", "血管");
    }

    protected override void registEvent(GameObject root)
    {
    }

    /// <summary>
    /// The index runs from 1 to 3 and picks a pair. For example, setShowType(2) resets all three
    /// pairs, then shows btn2_blue and colors title2 "7691E9". Any other index, such as 0, leaves
    /// all three pairs gray.
    /// </summary>
    public void setShowType(int index)
    {
        restoreStat();
        switch (index)
        {
            case 1:
                btn1g.SetActive(false);
                btn1b.SetActive(true);
                UI2DTools.setTextWithColor(title1, "7691E9", "血液");
                break;
            case 2:
                btn2g.SetActive(false);
                btn2b.SetActive(true);
                UI2DTools.setTextWithColor(title2, "7691E9", "血压");
                break;
            case 3:
                btn3g.SetActive(false);
                btn3b.SetActive(true);
                UI2DTools.setTextWithColor(title3, "7691E9", "血管");
                break;
        }
    }
}
