/*
 * Drives one icon on the helix of body-system icons. Each frame, Update sizes and fades the icon
 * by how far its socket's T is from the focus value in ModelRenderEffect, and sets canClick when
 * it is close enough. Press enlarges the icon, and exit or release shrinks it. A release while
 * clickable moves the camera, opens a panel for some systems, hides the helix and Main_UILayer_0,
 * and shows, highlights and marks the system's models. init must run before the first Update,
 * because Setting and the sprite objects are assigned only there.
 */
#define DEBUG
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SystemIconEffectController : MonoBehaviour
{
    /// <summary>
    /// This must match a child name under EmptyMarkRoot, and an AnatomySystemType name for the
    /// models to be shown. showButtonImg instead parses its own argument against UI3DSystemType.
    /// </summary>
    public string systemName;
    private GameObject markTextImg;
    private GameObject markText;
    private GameObject helix;
    private GameObject btnMainImg;
    private GameObject btnShowText;
    private GameObject EmptyMarkRoot;
    private GameObject modelroot_real;
    /// <summary>
    /// Update overwrites this every frame from the icon's distance to the focus, so a value set
    /// from outside lasts at most one frame.
    /// </summary>
    public bool canClick = false;
    private GameObject normalTip = null;
    //螺旋线参数设置脚本
    private ModelRenderEffect Setting;
    private float range = 0.5f;
    // Use this for initialization
    void Start()
    {

    }


    //初始化脚本内组件对象
    public void init()
    {
        btnMainImg = SearchObject.FindChild(transform, "BtnMainImg").gameObject;
        btnShowText= SearchObject.FindChild(transform, "BtnShowText").gameObject;
        Setting = GameObject.Find("ModelRenderEffectSetting").GetComponent<ModelRenderEffect>();
        markTextImg = SearchObject.FindChild(transform, "MarkRedImg").gameObject;
        markText = SearchObject.FindChild(transform, "MarkNumText").gameObject;
        helix = GameObject.Find("HelixLine");
        markTextImg.SetActive(false);

        //在子对象不是系统角度上添加点击和点击抬起的EventTrigger事件
        transform.gameObject.AddComponent<EventTrigger>();
        // Three entries are added: PointerDown enlarges the icon, PointerUp acts on the click, and
        // PointerExit undoes the enlargement, so dragging off the icon cancels the growth from the
        // press.
        EventTrigger trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener(OnPointerDownDelegate);
        trigger.triggers.Add(entry);

        EventTrigger.Entry entryUp = new EventTrigger.Entry();
        entryUp.eventID = EventTriggerType.PointerUp;
        entryUp.callback.AddListener(OnPointerUpDelegate);
        trigger.triggers.Add(entryUp);

        EventTrigger.Entry entrySlide = new EventTrigger.Entry();
        entrySlide.eventID = EventTriggerType.PointerExit;
        entrySlide.callback.AddListener(OnPointSlide);
        trigger.triggers.Add(entrySlide);

    }

  

    //默认1.5倍放大滑动后缩小至原尺寸
    private void OnPointSlide(BaseEventData arg0)
    {
        // expand pairs each 1.5x enlargement with exactly one division, so an exit followed by a
        // release cannot shrink the first child twice. For example, 0.1 grows to 0.15 and returns
        // to 0.1.
        if (!expand)
        {
            return;
        }
        transform.GetChild(0).localScale = transform.GetChild(0).localScale / 1.5f;
        expand = false;
    }
    //点击抬起不触发
    public void OnPointerUpDelegate(BaseEventData arg0)
    {

        // An out-of-range release from the event system only undoes the growth from the press. A
        // null argument skips this check, so a direct call with null acts even when canClick is
        // false.
        if (!canClick&&arg0!=null)
        {
            MyLog.log.DebugFormat("在可点击范围外，不可点击！");
            // The press may have enlarged the icon while it was in range.
            OnPointSlide(arg0);
            return;
        }
        if (expand)
        {
            transform.GetChild(0).localScale = transform.GetChild(0).localScale / 1.5f;
            expand = false;
        }

        MyLog.log.DebugFormat("点击螺旋线UI抬起，系统为：{0}", systemName);
        //使用系统角度的父元素即空子系统
        if (EmptyMarkRoot == null)
        {
            EmptyMarkRoot = GameObject.Find("EmptyMarkRoot");
        }
        //找到系统角度对应的父元素
        GameObject SystemEmptyMarkRoot = SearchObject.FindChild(EmptyMarkRoot.transform, systemName)?.gameObject;
        if (SystemEmptyMarkRoot != null)
        {
            //系统差异化距离
            float Distance = Setting.GetComponent<SystemCameraDistance>().GetSystemDistance(systemName);
            Vector3 focusOffset = Vector3.zero;
            // This is a substring test on one comma-joined string, so any systemName found inside
            // it, such as wholeBody or other, skips the offset. stomach gets the offset, and its
            // target becomes the mark position plus focusOffset.
            if (!"generalStatus,wholeBody,healthHistory,other".Contains(systemName))
            {
                focusOffset = Setting.GetComponent<SystemCameraDistance>().focusOffset;
            }

            Vector3 target = SystemEmptyMarkRoot.transform.position+ focusOffset;

            //中一般状况行测的时候，方位不变，旋转角度值=当前旋转值
            MessageManager.getInstance().Publish(new MoveCameraMessage(this, target, Distance, SystemEmptyMarkRoot.transform.rotation));
        }


        if (systemName == "healthHistory")
        {
            OnHistoryTargetClick();
        }
        else if (systemName == "generalStatus")
        {
            OnStausTargetClick();
        }
        else if (systemName.Contains("other"))
        {
            OnOtherTargetClick();
        }

        helix.SetActive(false);

        // Every direct child of MainCanvas named Main_UILayer_0 is deactivated, not just the
        // first; this is the layer UI2DBase_M panels use.
        GameObject MainCanvas = GameObject.Find("MainCanvas");
        for (int i = 0; i < MainCanvas.transform.childCount; i++)
        {
            if (MainCanvas.transform.GetChild(i).name == "Main_UILayer_0")
            {
                MainCanvas.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        AnatomySystemType Sys;

        // Names that are not AnatomySystemType values stop here, after the camera move, panel and
        // layer hiding above have already run. Missing user data also stops before any model
        // change.
        if (!Enum.TryParse(systemName, out Sys))
        {
            return;
        }
        IUserInfoDataManager userData = ContextToolsGlobal.getModule<IUserInfoDataManager>();
        if (userData == null)
        {
            return;
        }
        if (userData.getUserInfoData() == null)
        {
            return;
        }
        Gender gender = userData.getUserInfoData().Gender;
        string[] ModelList = StaticDataFileManager.GetSysModelList(gender, Sys);
        // The system's models for the user's gender are made transparent, shown and reset to
        // default materials in that order, and highlighting comes after.
        Setting.TranspanretModel(ModelList, true);
        Setting.tmpShowModels(ModelList);
        Setting.restoreDefaultMtrs(ModelList);

        //显示选中模型颜色
        IssuePointDataStructure dataStructure = ContextToolsMain.getModule<IIssuePointDataManager>().getIssuePointDataStructure();
        // Disease entries carry colon-separated model names for each gender. For a male user, an
        // entry a:b adds two names, and any non-male gender uses the female list.
        if (dataStructure.GetSpecificDiseaseInfoDic.ContainsKey(systemName))
        {
            List<IssuePointDataStructure.DiseaseList> diseaseList = dataStructure.GetSpecificDiseaseInfoDic[systemName];
            List<string> highlightModelNames = new List<string>();
            for (int i = 0; i < diseaseList.Count; i++)
            {
                if (gender == Gender.Male)
                {
                    highlightModelNames.AddRange(diseaseList[i].maleModelNameArr.Split(':'));
                }
                else
                {
                    highlightModelNames.AddRange(diseaseList[i].femaleModelNameArr.Split(':'));
                }
            }
            Setting.highlightModels(highlightModelNames.ToArray());
        }
        //展示当前系统标记按钮和螺旋线
      
        new TopStatusButtonController()
        {  
            System=systemName,
            IssueCount=issuePointCount,
            HelixRoot=helix,
        }.show();

        //显示对应问题点
        NullObjectController.toggleIssueMarkShow(systemName, true);

        if (modelroot_real == null)
        {
            modelroot_real = GameObject.Find("modelroot_real");
        }
        if (modelroot_real.transform.childCount>0)
        {
            modelroot_real.transform.GetChild(0).gameObject.SetActive(false);
        }
        FindObjectOfType<StencilMaskBallController>().scaleToLarge();
    }

    private bool expand;
    //判断是否是点击事件,原本想监听位置变换，但是十分不方便
    public void OnPointerDownDelegate(BaseEventData arg0)
    {

        //拖拽或者不在点击范围内
        if (!canClick)
        {
            return;
        }
        expand = true;
        transform.GetChild(0).localScale =transform.GetChild(0).localScale*1.5f;



    }

    //初始化图标的大小等
    int issuePointCount;
    /// <summary>
    /// size = clamp((scaleY2 * (span*scaleX)^n + deltaY) * scaleY, 0.005, 0.1), where span is the
    /// distance in T from the focus. With scaleY2 1, span*scaleX 0.2, n 2, deltaY 0.01 and scaleY
    /// 1, size is 0.04 + 0.01 = 0.05.
    /// </summary>
    void Update()
    {
        int Power =Setting.n;
        float scaleX =Setting.scaleX;
        float scaleY = Setting.scaleY;
        float deltaY = Setting.deltaY;
        float focusT = Setting.focusT;

        float span = Mathf.Abs(transform.parent.GetComponent<HelixSocketData>().T- focusT);
       

        float size = Mathf.Clamp((Setting.scaleY2 * Mathf.Pow(span * scaleX, Power) + deltaY) * scaleY, 0.005f, 0.1f);
        transform.localScale = new Vector3(size, size, size);

        //根据缩放比设置Alpha值，设置阈值
        Color C = Color.white;
        // Lerp(0,1,t) with t already clamped to 0..1 equals t, so alpha is size times alphascale,
        // capped at 1. A size of 0.05 with alphascale 10 gives 0.5.
        C.a = Mathf.Lerp(0, 1, Mathf.Clamp01(size * Setting.alphascale));
        btnMainImg.GetComponent<SpriteRenderer>().color = C;
        btnShowText.GetComponent<SpriteRenderer>().color = C;
        //写入点击判断算法,判断位置与上方的区域大小

        if (Mathf.Abs(span) < Setting.clickRange)
        {
            // The badge shows only while in range and only if issues were counted, so this
            // replaces the visibility set by showMarkText every frame.
            canClick = true;
            if (issuePointCount > 0)
            {
                markTextImg.SetActive(true);
            }
        }
        else
        {
            canClick = false;
            markTextImg.SetActive(false);
        }

    }
    //切换贴图的方法
    public void showButtonImg(bool isNormal, string systemname)
    {
        // Enum.Parse throws for a name that is not a UI3DSystemType member. The icon sprite is the
        // mapped name plus B when normal or R otherwise, and the text sprite uses the T suffix.
        UI3DSystemType type = (UI3DSystemType)Enum.Parse(typeof(UI3DSystemType), systemname);
        string imgname = getImgName(type);
        Sprite mainImg ;
        if (isNormal)
        {
             mainImg = SpriteAtlasTools.getSystemIcon(imgname + "B");
        }
        else
        {
            mainImg = SpriteAtlasTools.getSystemIcon(imgname + "R");
        }
        transform.Find("BtnMainImg").GetComponent<SpriteRenderer>().sprite = mainImg;
        showText(imgname);

    }
    /// <summary>
    /// 使用异步加载或者SpriteAtlas的话这个方法用不了了
    /// </summary>
    /// <param name="isNormal"></param>
    /// <param name="filename"></param>
    /// <returns></returns>
    public string getImgResPath(bool isNormal, string filename)
    {
        if (isNormal)
        {
            return "Sprite/MainUI/Normal/" + filename;
        }
        else
        {
            return "Sprite/MainUI/Abnormal/" + filename;
        }
    }

    //切换文字贴图的方法
    public void showText(string imgname )
    {
       var textImg = SpriteAtlasTools.getSystemIcon(imgname + "T");
      
       
        SearchObject.FindChild(transform, "BtnShowText").GetComponent<SpriteRenderer>().sprite = textImg;
    }
    /// <summary>
    /// Stores the count for Update and for the top status button shown on release. Zero or negative
    /// counts show 0 and hide the badge.
    /// </summary>
    public void showMarkText(int count)
    {
        issuePointCount = count;
        if (count > 0)
        {
            markTextImg.SetActive(true);
            markText.GetComponent<Text>().text = count.ToString();
        }
        else
        {
            markText.GetComponent<Text>().text = "0";
            markTextImg.SetActive(false);
        }

    }

    public string getImgName(UI3DSystemType type)
    {
        string imgname = "";
        switch (type)
        {
            case UI3DSystemType.stomach:
                imgname = "消化系统";
                break;
            case UI3DSystemType.incretion:
                imgname = "内分泌及代谢";
                break;
            case UI3DSystemType.heart:
                imgname = "循环系统";
                break;
            case UI3DSystemType.wholeBody:
                imgname = "运动系统";
                break;
            case UI3DSystemType.lung:
                imgname = "呼吸系统";
                break;
            case UI3DSystemType.healthHistory:
                imgname = "健康史";
                break;
            case UI3DSystemType.generalStatus:
                imgname = "一般状况";
                break;
            case UI3DSystemType.nerve:
                imgname = "神经系统";
                break;
            case UI3DSystemType.oral:
                imgname = "口腔";
                break;
            case UI3DSystemType.Reproduction_:
                imgname = "生殖系统";
                break;
            case UI3DSystemType.kidney_:
                imgname = "泌尿系统";
                break;
            case UI3DSystemType.eye:
                imgname = "视觉系统";
                break;
            case UI3DSystemType.other:
                imgname = "其他";
                break;
            case UI3DSystemType.earv:
                imgname = "耳鼻喉";
                break;
        }
        return imgname;
    }
    /// <summary>
    /// Opens the panel, hides the stencil ball and publishes a camera message built with five false
    /// flags. The status and history handlers below follow the same three steps with their own
    /// panels.
    /// </summary>
    public void OnOtherTargetClick()
    {
  

        new OtherSystemPanelController()
        {
            HelixRoot = helix

        }.show();
      
        FindObjectOfType<StencilMaskBallController>().hide();
        MessageManager.getInstance().Publish(new MoveCameraMessage(this, false, false, false, false, false));
    }

    public void OnStausTargetClick()
    {

        new StatusPanelController()
        {
            HelixRoot = helix

        }.show();
        FindObjectOfType<StencilMaskBallController>().hide();
        MessageManager.getInstance().Publish(new MoveCameraMessage(this, false, false, false, false, false));
    }
    public void OnHistoryTargetClick()
    {
    
        new HealthHistoryPanelController()
        {
            HelixRoot = helix
        }.show();
        FindObjectOfType<StencilMaskBallController>().hide();
        MessageManager.getInstance().Publish(new MoveCameraMessage(this, false, false, false, false, false));
    }
   





}
