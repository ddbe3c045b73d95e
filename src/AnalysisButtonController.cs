/*
 * Shows the health-analysis button with a score ring. OnShow calls updatePoint, which reads the
 * survey points and sets the number text, ring sprite and fill amount. The click listener calls
 * ToPrimaryAPI.ToHealthAnalysis when the base class's canClick allows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnalysisButtonController : UI2DBase_M
{

    protected override string getName()
    {
        return "ButtonAnalysis";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D/ButtonAnalysis";
    }




    protected override void OnShow(GameObject root)
    {
        updatePoint();
    }
    /// <summary>
    /// 展示时刷新健康分析按钮的分数
    /// </summary>
    public void updatePoint()
    {
        MyLog.log.Debug("开始刷新分析按钮的显示分数！");
        SurveyPoints scoredata = ContextToolsMain.getModule<ISurveyResultDataManager>().getSurveyPoints();
        // Without survey data, the previous text and ring are left as they were.
        if (scoredata == null)
        {
            return;
        }
        var scoreText = SearchObject.FindChild(rootNode.transform, "TextNum").GetComponent<Text>();
        var scoreImage = SearchObject.FindChild(rootNode.transform, "Image").GetComponent<Image>();

        if (scoredata.total == 0d)
        {
            scoreText.text = "0";
            scoreImage.fillAmount = 0f;
            return;
        }
        // The total is truncated, so 83.9 becomes 83 and still picks the yellow ring; below 70 is
        // red, and 84 and up is blue.
        int score = (int)scoredata.total;
        Sprite sprite;
        if (score < 70)
        {
            sprite = Resources.Load<Sprite>("Sprite/MainUI/other/redRing");
        }
        else if (score < 84)
        {
            sprite = Resources.Load<Sprite>("Sprite/MainUI/other/yellowRing");
        }
        else
        {
            sprite = Resources.Load<Sprite>("Sprite/MainUI/other/blueRing");
        }
        // A sprite that fails to load leaves the image's current sprite in place.
        if (sprite != null)
        {
            scoreImage.sprite = sprite;
        }

        // The extra half point puts the fill slightly above the number, so a score of 75 fills
        // 0.755 of the ring.
        scoreImage.fillAmount = (score + 0.5f) / 100;
        scoreText.text = score.ToString();


    }

    protected override void registEvent(GameObject root)
    {
        // Removing runtime listeners first means repeated registration leaves a single handler on
        // the button.
        root.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
        root.GetComponentInChildren<Button>().onClick.AddListener(() =>
        {
            onBtnClick();
        });
    }
    private void onBtnClick()
    {
        MyLog.log.Debug("分析按钮点击！");

        if (!canClick())
        {
            return;
        }
        ToPrimaryAPI.ToHealthAnalysis();
    }
    protected override void OnClose(GameObject root)
    {
    }
}
