/*
 * Runs the main LSD screen. registEvent finds the buttons by path, replaces their listeners, hides
 * all category sub-buttons and refreshes the score ring. Four category buttons (HealthData,
 * HealthEstimate, HealthService, HealthDiscover) open and close their child buttons through the
 * single shared ChildBtnShow flag and the BlackGround overlay, recording themselves in
 * CurVisibleBtn. Tapping the overlay or a child re-invokes that category's onClick to close it
 * before the child forwards its index to ToPrimaryAPI. The other buttons call ToPrimaryAPI
 * directly or reload user data, and updatePoint colors the analysis ring by the survey total.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LSDMainPanel : UI2DBase_M
{
    //Get
    private Button HealthAnalysis;
    private Button HealthData;
    private Button HealthEstimate;
    private Button HealthService;
    private Button HealthDiscover;
    private Button ExitConfirmBtn;
    private Button PainBtn;
    private Button ExitSelectBtn;
    private Button RefreshBtn;
    private Button ResetBtn;
    private Button VideoBtn;
    private Image BlackGround;
    private Button BlackGroundBtn;
    /// <summary>
    /// One flag serves all four menus; each category click flips it, whichever category set it
    /// last.
    /// </summary>
    private bool ChildBtnShow;
    /// <summary>
    /// The last category clicked; null until the first category click and never reset afterwards.
    /// </summary>
    private Button CurVisibleBtn;
    
    protected override string getName()
    {
        return "LSD_Main_Panel";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D_lsd/LSD_Main_Panel";
    }

    protected override void OnClose(GameObject root)
    {
        
    }

    protected override void OnShow(GameObject root)
    {
        
    }
    

    protected override void registEvent(GameObject root)
    {
        
        // Transform.Find returns null for a missing path and GetComponent on it then throws, so
        // each of these children must exist under root.
        HealthAnalysis = root.transform.Find("HealthAnalysis").GetComponent<Button>();
        HealthData = root.transform.Find("HealthData").GetComponent<Button>();
        HealthEstimate = root.transform.Find("HealthEstimate").GetComponent<Button>();
        HealthService = root.transform.Find("HealthService").GetComponent<Button>();
        HealthDiscover = root.transform.Find("HealthDiscover").GetComponent<Button>();
        ExitConfirmBtn = root.transform.Find("ExitConfirmBtn").GetComponent<Button>();
        // This button sits inside ExitConfirmBtn's Image child, which the two exit handlers show
        // and hide.
        ExitSelectBtn = root.transform.Find("ExitConfirmBtn/Image/ExitSelectBtn").GetComponent<Button>();
        BlackGround = root.transform.Find("BlackGround").GetComponent<Image>();
        // The overlay is both the dimming image and the button that closes the open menu.
        BlackGroundBtn = BlackGround.GetComponent<Button>();
        PainBtn = root.transform.Find("PainBtn").GetComponent<Button>();
        RefreshBtn = root.transform.Find("RefreshBtn").GetComponent<Button>();
        ResetBtn = root.transform.Find("ResetBtn").GetComponent<Button>();
        VideoBtn = root.transform.Find("VideoBtn").GetComponent<Button>();
        
        // Clearing first leaves each of these buttons with only the listener added below, even if
        // registEvent runs again.
        HealthAnalysis.onClick.RemoveAllListeners();
        HealthData.onClick.RemoveAllListeners();
        HealthEstimate.onClick.RemoveAllListeners();
        HealthService.onClick.RemoveAllListeners();
        HealthDiscover.onClick.RemoveAllListeners();
        ExitConfirmBtn.onClick.RemoveAllListeners();
        ExitSelectBtn.onClick.RemoveAllListeners();
        BlackGroundBtn.onClick.RemoveAllListeners();
        PainBtn.onClick.RemoveAllListeners();
        RefreshBtn.onClick.RemoveAllListeners();
        ResetBtn.onClick.RemoveAllListeners();
        VideoBtn.onClick.RemoveAllListeners();
        
        HealthAnalysis.onClick.AddListener(delegate
        {
            OnHealthAnalysisClick();
        });
        
        HealthData.onClick.AddListener(delegate
        {
            OnHealthDataClick();
        });
        
        HealthEstimate.onClick.AddListener(delegate
        {
            OnHealthEstimateClick();
        });
        
        HealthService.onClick.AddListener(delegate
        {
            OnHealthServiceClick();
        });
        
        HealthDiscover.onClick.AddListener(delegate
        {
            OnHealthDiscoverClick();
        });
        
        ExitConfirmBtn.onClick.AddListener(delegate
        {
            OnExitBtnClick();
        });
        ExitSelectBtn.onClick.AddListener(delegate
        {
            OnExitSelectBtnClick();
        });
        BlackGroundBtn.onClick.AddListener(delegate
        {
            OnBlackBackgroundBtnClick();
        });
        
        PainBtn.onClick.AddListener(delegate
        {
            OnPainBtnClick();
        });
        RefreshBtn.onClick.AddListener(delegate
        {
            OnRefreshBtnClick();
        });
        ResetBtn.onClick.AddListener(delegate
        {
            OnResetBtnClick();
        });

        VideoBtn.onClick.AddListener(delegate
        {
            OnVideoBtnClick();
        });
        
        // Both read the fields assigned above, so they must come after the lookups.
        InitChildBtn();
        updatePoint();
    }

    private void OnVideoBtnClick()
    {
        MyLog.log.Debug("OnVideoBtnClick");
        ToPrimaryAPI.OnVideoAskClick("");
    }

    private void OnResetBtnClick()
    {
        MyLog.log.Debug("点击了ResetBtn");

        // Shows the progress panel before the gender, model and deform data are reloaded.
        MessageManager.getInstance().Publish(new ShowProgressPanelMessage(this, true));

        UserInfoData userInfoData = ContextToolsGlobal.getModule<IUserInfoDataManager>().getUserInfoData();

        MyLog.log.Debug("开始更新用户数据");

        // 更新模型性别

        ContextToolsMain.getModule<IIndividualABManagerNew>().setGender(userInfoData.Gender);

        // 开始加载机体模型
        ContextToolsMain.getModule<IIndividualABManagerNew>().startLoadCommonAB();

        // 新增！！每次请求服务器之前重置一次模型数据，防止没有默认模型数据
        DeformDataParameter defomrDataParam = new DeformDataParameter();

        // Height, weight and age are fixed defaults, while waist, gender, hip and bust come from
        // the user record.
        defomrDataParam.Height = 165;
        defomrDataParam.Weight = 70;
        defomrDataParam.Age = 25;

        defomrDataParam.Waist = userInfoData.waist;
        defomrDataParam.Gender = userInfoData.GetIntGender();
        defomrDataParam.Hip = userInfoData.hip;
        defomrDataParam.Bust = userInfoData.bust;

        ContextToolsMain.getModule<IDeformDataManager>().checkAndPrepareData(defomrDataParam);

        //发布问题点假数据
        string fakeJson = "{ \"code\":\"0\",\"data\":[ ],\"msg\":\"成功\",\t\"success\":true}";
        ContextToolsMain.getModule<IIssuePointDataManager>().setFakeInfo(fakeJson);
        //发布调查结果假数据
        fakeJson ="{\"data\":{\"sleep\":67,\"total\":100,\"habit\":83,\"createTime\":\"2020 - 03 - 26 19:02:37\",\"isEmpty\":\"1\",\"mental\":81,\"diet\":87,\"body\":67,\"sport\":77}}";
        ContextToolsMain.getModule<ISurveyResultDataManager>().setFakeInfo(fakeJson);
    }

    private void OnRefreshBtnClick()
    {
        IAuthenticateDataManager iAuthenticateDataManager = ContextToolsGlobal.getModule<IAuthenticateDataManager>();
        if (iAuthenticateDataManager != null)
        {
            // Sends the family code and the static FamilyRelation joined by ":"; nothing is sent
            // when the manager is null.
            string code = iAuthenticateDataManager.getAuthenData().FamilyCode;
            GameObject.Find("Global").GetComponent<FromPrimaryCall>().UpdateUnityInfo(code+":"+UserInfoData.FamilyRelation);
        }
    }
    
    private void OnPainBtnClick()
    {
        MyLog.log.Debug("OnPainBtnClick");
        ToPrimaryAPI.OnDguidClick("");
    }

    private void OnBlackBackgroundBtnClick()
    {
        // Re-invoking the open category's handler flips ChildBtnShow back, which hides its
        // children and the overlay. Example: open HealthData (flag true), tap the overlay, and the
        // flag returns to false.
        if (CurVisibleBtn != null)
        {
            CurVisibleBtn.onClick.Invoke();
        }
    }
    

    /// <summary>
    /// 各个分类按钮注册回调
    /// </summary>
    private void InitChildBtn()
    {
        // Each child starts hidden. index is copied per iteration because the for-loop variable is
        // shared, so closures over i would all see the final count.
        for (int i = 0; i < HealthData.transform.childCount; i++)
        {
            Component childBtn = HealthData.transform.GetChild(i);
            childBtn.gameObject.SetActive(false);
            int index = i;
            childBtn.GetComponentInChildren<Button>().onClick.AddListener(delegate { OnHealthDataChildClick(index);});
        }
        
        for (int i = 0; i < HealthEstimate.transform.childCount; i++)
        {
            Component childBtn = HealthEstimate.transform.GetChild(i);
            childBtn.gameObject.SetActive(false);
            int index = i;
            childBtn.GetComponentInChildren<Button>().onClick.AddListener(delegate { OnHealthEstimateChildClick(index);});
        }

        
        for (int i = 0; i < HealthService.transform.childCount; i++)
        {
            Component childBtn = HealthService.transform.GetChild(i);
            childBtn.gameObject.SetActive(false);
            int index = i;
            childBtn.GetComponentInChildren<Button>().onClick.AddListener(delegate { OnHealthServiceChildClick(index);});
        }
        
        
        for (int i = 0; i < HealthDiscover.transform.childCount; i++)
        {
            Component childBtn = HealthDiscover.transform.GetChild(i);
            childBtn.gameObject.SetActive(false);
            int index = i;
            childBtn.GetComponentInChildren<Button>().onClick.AddListener(delegate { OnHealthDiscoverChildClick(index);});
        }
    }


    private void OnHealthDataChildClick(int index)
    {
        MyLog.log.Debug("OnHealthDataChildClick :  "+index);
        // Closes the open menu first, then navigates with the child's position as a string; the
        // third child sends "2".
        if (CurVisibleBtn != null)
        {
            CurVisibleBtn.onClick.Invoke();
        }
        ToPrimaryAPI.ToHealthData(index.ToString());
    }

    private void OnExitSelectBtnClick()
    {
        MyLog.log.Debug("OnExitSelectBtnClick");
        // Slides the exit button back to local x 317 over half a second and swaps its Image for
        // the Text.
        ExitConfirmBtn.GetComponent<RectTransform>().DOLocalMoveX(317, 0.5f);
        
        ExitConfirmBtn.transform.Find("Text").gameObject.SetActive(true);
        ExitConfirmBtn.transform.Find("Image").gameObject.SetActive(false);
    }

    private void OnExitBtnClick()
    {
        MyLog.log.Debug("OnExitBtnClick");
        // Slides to local x 390 and shows the Image holding ExitSelectBtn. The exit call is made
        // at once, not after the tween ends.
        ExitConfirmBtn.GetComponent<RectTransform>().DOLocalMoveX(390, 0.5f);
        
        ExitConfirmBtn.transform.Find("Text").gameObject.SetActive(false);
        ExitConfirmBtn.transform.Find("Image").gameObject.SetActive(true);
        
        ToPrimaryAPI.ToExitLSD();
    }

    private void OnHealthDiscoverClick()
    {
        MyLog.log.Debug("OnHealthDiscoverClick");
        CurVisibleBtn = HealthDiscover;
        // Because the flag is shared, if another category left it true, this click hides these
        // children instead of showing them.
        ChildBtnShow = !ChildBtnShow;
        for (int i = 0; i < HealthDiscover.transform.childCount; i++)
        {
            Component childBtn = HealthDiscover.transform.GetChild(i);
            childBtn.gameObject.SetActive(ChildBtnShow); 
        }
        // The overlay moves to the end of the siblings and then the category after it, so the
        // category and its children draw above the overlay.
        BlackGround.transform.SetAsLastSibling();
        BlackGround.gameObject.SetActive(ChildBtnShow);
        HealthDiscover.transform.SetAsLastSibling();
    }

    private void OnHealthServiceClick()
    {
        MyLog.log.Debug("OnHealthServiceClick");
        CurVisibleBtn = HealthService;
        ChildBtnShow = !ChildBtnShow;
        for (int i = 0; i < HealthService.transform.childCount; i++)
        {
            Component childBtn = HealthService.transform.GetChild(i);
            childBtn.gameObject.SetActive(ChildBtnShow); 
        }
        BlackGround.transform.SetAsLastSibling();
        HealthService.transform.SetAsLastSibling();
        BlackGround.gameObject.SetActive(ChildBtnShow);
    }

    private void OnHealthEstimateClick()
    {
        MyLog.log.Debug("OnHealthEstimateClick");
        CurVisibleBtn = HealthEstimate;
        ChildBtnShow = !ChildBtnShow;
        for (int i = 0; i < HealthEstimate.transform.childCount; i++)
        {
            Component childBtn = HealthEstimate.transform.GetChild(i);
            childBtn.gameObject.SetActive(ChildBtnShow); 
        }

        BlackGround.transform.SetAsLastSibling();
        HealthEstimate.transform.SetAsLastSibling();
        BlackGround.gameObject.SetActive(ChildBtnShow);
    }
    
    private void OnHealthServiceChildClick(int index)
    {
        MyLog.log.Debug("OnHealthServiceChildClick :  "+index);
        if (CurVisibleBtn != null)
        {
            CurVisibleBtn.onClick.Invoke();
        }
        ToPrimaryAPI.ToHealthService(index.ToString());
    }
    
    private void OnHealthEstimateChildClick(int index)
    {
        MyLog.log.Debug("OnHealthEstimateChildClick :  "+index);
        if (CurVisibleBtn != null)
        {
            CurVisibleBtn.onClick.Invoke();
        }
        ToPrimaryAPI.ToHealthEstimate(index.ToString());
    }
    
    private void OnHealthDiscoverChildClick(int index)
    {
        MyLog.log.Debug("OnHealthDiscoverChildClick :  "+index);
        if (CurVisibleBtn != null)
        {
            CurVisibleBtn.onClick.Invoke();
        }
        ToPrimaryAPI.ToHealthDiscover(index.ToString());
    }

    private void OnHealthDataClick()
    {
        MyLog.log.Debug("OnHealthDataClick");
        CurVisibleBtn = HealthData;
        ChildBtnShow = !ChildBtnShow;
        for (int i = 0; i < HealthData.transform.childCount; i++)
        {
            Component childBtn = HealthData.transform.GetChild(i);
            childBtn.gameObject.SetActive(ChildBtnShow); 
        }
        BlackGround.transform.SetAsLastSibling();
        HealthData.transform.SetAsLastSibling();
        BlackGround.gameObject.SetActive(ChildBtnShow);
    }

    private void OnHealthAnalysisClick()
    {
        MyLog.log.Debug("OnHealthAnalysisClick");
        ToPrimaryAPI.ToHealthAnalysis();
    }

    public void updatePoint()
    {
        MyLog.log.Debug("开始刷新分析按钮的显示分数！");
        // Each call creates and shows a new icon controller, then moves this panel's root to the
        // end of its siblings so it draws after them.
        LSDUserIconController userIconController = new LSDUserIconController();
        userIconController.show();
        rootNode.transform.SetAsLastSibling();
        
        Sprite sprite;
        
        SurveyPoints surveyPoints =  ContextToolsMain.getModule<ISurveyResultDataManager>().getSurveyPoints();

        Text TextNum = SearchObject.FindChild(HealthAnalysis.transform,"TextNum").GetComponent<Text>();

        Image Image = HealthAnalysis.GetComponent<Image>();

        // A total of zero shows "0" on the blue ring and skips the thresholds below.
        if (surveyPoints.total == 0)
        {
            TextNum.text = 0.ToString();
            sprite = Resources.Load<Sprite>("Sprite/MainUI/LSD/blueRing_lsd");
            Image.sprite = sprite;
            return ;
        }

        // Below 70 is red, 70 to 83 yellow, and 84 and up blue; for example 83 is yellow and 84
        // blue. The cast drops any fraction before comparing.
        int score = (int)surveyPoints.total;
        if (score<70)
        {
            sprite = Resources.Load<Sprite>("Sprite/MainUI/LSD/redRing_lsd");
        }else if (score<84)
        {
            sprite = Resources.Load<Sprite>("Sprite/MainUI/LSD/yellowRing_lsd");
        }else
        {
            sprite = Resources.Load<Sprite>("Sprite/MainUI/LSD/blueRing_lsd");
        }
        // If the sprite resource is not found, the image keeps its previous sprite, but the number
        // still updates.
        if (sprite!=null)
        {
            Image.sprite = sprite;
        }
        
        TextNum.text = score.ToString();

    }
    
}
