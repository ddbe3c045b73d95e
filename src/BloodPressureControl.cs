/*
 * Drives the blood pressure model and its slider panel from the user's readings. init instantiates
 * the panel, shows the icon and subscribes to messages; the panel must exist first because the
 * message handlers read its sliders and texts. The readings message maps current and goal pressure
 * to slider positions through calculatePercent. The model-load message fetches the model's
 * animator and two shared materials, and each slider change sets the animation speed and recolours
 * both materials. Releasing the control slider handle makes Update glide it back to the current
 * value.
 */
using Loxodon.Framework.Messaging;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 血压模型控制
/// </summary>
public class BloodPressureControl : MonoBehaviour, IBloodPressureControl
{
    //测试用的铺垫数据
    Vector2 default_cur_val = new Vector2(145, 93);
    /// <summary>
    /// These values are used instead of the message values when hasValue is false or the mode is
    /// FakeData.
    /// </summary>
    Vector2 default_goal_val = new Vector2(130, 80);

    List<IDisposable> messageHandlers = new List<IDisposable>();

    Slider controlSlider;
    Slider curvalSlider;
    Slider goalvalSlider;
    Text curPressTxt;
    Text goalPressTxt;

    //血压计方盒子
    Animator animator;

    GameObject ModelRoot;

    //箭头材质球
    Material arrowMaterial;

    //血管材质球
    Material pipeMaterial;

    //滑动点动画
    bool needAnimateSliderHandle;

    /// <summary>
    /// x is systolic and y is diastolic; both bounds are inclusive in calculatePercent.
    /// </summary>
    Vector2 normalRange_min = new Vector2(90, 60);
    Vector2 normalRange_max = new Vector2(139, 89);

    /// <summary>
    /// HSV triples in degrees and percent; they are divided by 360 and by 100 before
    /// Color.HSVToRGB.
    /// </summary>
    Vector3 hsv_min = new Vector3(100, 100, 100);
    Vector3 hsv_max = new Vector3(10, 100, 100);

    Vector3 hsv_model_min = new Vector3(0, 0, 100);
    Vector3 hsv_model_max = new Vector3(0, 50, 100);

    float sliderLerpSpeed = 3.5f;

    /// <summary>
    /// Counts down once per model-load message and once per readings message; see
    /// updateModelAnimState.
    /// </summary>
    int updateAnimConditionCnt = 2;

    public void Dispose()
    {
        foreach (var token in messageHandlers)
        {
            token.Dispose();
        }
        messageHandlers.Clear();
    }

    public void init()
    {
        initSliderUI();
        BloodUI2DManager.ShowIcon();
        registMessages();

        needAnimateSliderHandle = false;
    }

    private void initSliderUI()
    {
        GameObject prefab = Resources.Load<GameObject>("Prefeb/UI/2D/BloodPressPanel");
        GameObject BloodSliderGo = GameObject.Instantiate<GameObject>(prefab);
        BloodSliderGo.transform.SetParent(GameObject.Find("DPlayer_UILayer2").transform, false);
        BloodSliderGo.name = prefab.name;
        this.controlSlider = SearchObject.FindChild(BloodSliderGo.transform, "MovePressSlider").GetComponent<Slider>();
        this.curvalSlider = SearchObject.FindChild(BloodSliderGo.transform, "CurPressSlider").GetComponent<Slider>();
        this.goalvalSlider = SearchObject.FindChild(BloodSliderGo.transform, "GoalPressSlider").GetComponent<Slider>();
        this.controlSlider.onValueChanged.AddListener(OnSliderChange);

        this.curPressTxt = SearchObject.FindChild(BloodSliderGo.transform, "curpress_txt").GetComponent<Text>();
        this.goalPressTxt = SearchObject.FindChild(BloodSliderGo.transform, "goalpress_txt").GetComponent<Text>();
    }


    private void OnDeselect(PointerEventData data)
    {
        MyLog.log.DebugFormat("测试事件{0}", data.position);
    }

    private void OnSliderChange(float val)
    {
        if (animator != null)
        {
            // Animation speed runs from 0.7 at slider 0 to 2.5 at slider 1; at 0.415 it is about
            // 1.45.
            animator.SetFloat("speed", Mathf.Lerp(0.7f, 2.5f, val));
        }
        if (arrowMaterial != null)//箭头变颜色
        {
            // Hue moves from 100 down to 10 degrees as the slider rises, with full saturation and
            // value; at 0.415 the hue is about 62.7.
            Vector3 tmp = Vector3.Lerp(hsv_min, hsv_max, val);

            arrowMaterial.SetColor("_Color", Color.HSVToRGB(tmp.x/360,tmp.y/100,tmp.z/100));
        }
        if (pipeMaterial != null)//血管边线变色
        {

            // Values up to 0.4 give the minimum; from there the colour reaches the maximum at 1.0.
            Vector3 tmp = Vector3.Lerp(hsv_model_min, hsv_model_max, Mathf.InverseLerp(0.4f, 1f, val));
            // At slider 0.415, InverseLerp gives 0.025, so saturation is 1.25 out of 100 and the
            // colour is nearly white.
            pipeMaterial.SetColor("_Color", Color.HSVToRGB(tmp.x / 360, tmp.y / 100, tmp.z / 100));
        }
    }

    private void registMessages()
    {
        // Disposing first keeps a repeated init from subscribing twice.
        Dispose();
        messageHandlers.Clear();
        Messenger messenger = MessageManager.getInstance();

        IDisposable token = messenger.Subscribe<HighBloodModelLoadCompleteMessage>(OnModelLoadComplete);
        messageHandlers.Add(token);
        //获取用户血压信息成功的消息
        token = messenger.Subscribe<BloodPressureGetEndMessage>(OnBloodPressureGetEnd);
        messageHandlers.Add(token);
        //监听滑动条事件
        token = messenger.Subscribe<SliderHandlePointerEventMessage>(OnBloodPressSliderEventCome);
        messageHandlers.Add(token);
    }


    /// <summary>
    /// 血压信息
    /// </summary>
    /// <param name="message"></param>
    private void OnBloodPressureGetEnd(BloodPressureGetEndMessage message)
    {
        WorkMode_Blood workmod = GameObject.FindObjectOfType<SceneLoader_DiseasePlayer>().workmode;
        float cur_val;
        float goal_val;
        if(!message.hasValue || workmod == WorkMode_Blood.FakeData)//需要显示假数据的情况
        {
            MyLog.log.DebugFormat("网络获取不到用户的血压值或者假数据模式，采用默认值：cur={0} goal={1}", default_cur_val, default_goal_val);
            cur_val = calculatePercent(default_cur_val);
            goal_val = calculatePercent(default_goal_val);
            curPressTxt.text = "当前"+default_cur_val.x+"/"+default_cur_val.y;
            goalPressTxt.text = "目标"+default_goal_val.x+"/"+default_goal_val.y;
        }
        else
        {
            MyLog.log.DebugFormat("更新进度条的值：cur={0} goal={1}", message.currValue, message.goalValue);
            cur_val = calculatePercent(message.currValue);
            goal_val = calculatePercent(message.goalValue);
            curPressTxt.text = "当前"+message.currValue.x + "/" + message.currValue.y;
            goalPressTxt.text = "目标"+message.goalValue.x+"/"+message.goalValue.y;
        }
        // Both display sliders and the control slider start at the current value's position.
        curvalSlider.value = cur_val;
        goalvalSlider.value = goal_val;

        controlSlider.value = cur_val;

        updateModelAnimState();
    }

    private void OnModelLoadComplete(HighBloodModelLoadCompleteMessage msg)
    {
        ModelRoot = GameObject.Find("modelroot_DPlayer");
        if(ModelRoot != null)
        {
            // The Animator is expected on the root's first child.
            animator = ModelRoot.transform.GetChild(0).GetComponent<Animator>();

            // sharedMaterial is changed in place, so every renderer using these materials shows
            // the new colour.
            arrowMaterial = SearchObject.FindChild(ModelRoot.transform, "pCube1").GetComponent<MeshRenderer>().sharedMaterial;
            pipeMaterial = SearchObject.FindChild(ModelRoot.transform, "xueGuan").GetComponent<SkinnedMeshRenderer>().sharedMaterial;

            // The arrow colour is set from the current-value slider at once, so it uses whatever
            // value that slider holds if the readings have not arrived yet.
            Vector3 tmp = Vector3.Lerp(hsv_min, hsv_max, curvalSlider.value);
            arrowMaterial.SetColor("_Color", Color.HSVToRGB(tmp.x / 360, tmp.y / 100, tmp.z / 100));
        }
        updateModelAnimState();

        MyLog.log.DebugFormat("高血压模型加载完毕");
    }

    /// <summary>
    /// 降压时可能模型速度和颜色会错误，比较吃巧，弄了控制条件变量，原理是当两个事件都触发eg（modelload && webget）顶一个，就会调用一次
    /// </summary>
    private void updateModelAnimState()
    {
        // The count reaches zero on the second call, in either order, after both the model and the
        // readings have arrived; it then resets to 2 and applies the current value to the model.
        this.updateAnimConditionCnt -= 1;
        if (this.updateAnimConditionCnt == 0)
        {
            this.updateAnimConditionCnt = 2;
            MyLog.log.Debug("初始化后更新动画状态完毕！");
            this.OnSliderChange(curvalSlider.value);
        }
    }

    /// <summary>
    /// 血压百分比计算
    /// </summary>
    /// <param name="curPress"></param>
    /// <returns></returns>
    private float calculatePercent(Vector2 curPress)
    {
        float result = 0;
        // A reading is normal when both of its values lie in the inclusive range, and only the
        // diastolic position inside the range counts. For example, 130/80 gives
        // (80-60)/(89-60)*0.257+0.127 ≈ 0.304.
        if(curPress.x >= normalRange_min.x && curPress.x <= normalRange_max.x && curPress.y >= normalRange_min.y && curPress.y <= normalRange_max.y)
        {
            //落在安全区间
            result = (curPress.y - normalRange_min.y) / (normalRange_max.y - normalRange_min.y) * 0.257f + 0.127f;
        }
        else if(curPress.x < normalRange_min.x && curPress.y < normalRange_min.y)
        {
            //最左边区间,超低区
            result = 0.07f;
        }
        else
        {
            // Every other reading is scored by the larger absolute distance from the range
            // maximum, including a reading that is below range on a single axis. For example,
            // 145/93 gives distances 6 and 4, so the score is 6/117.25681*0.615+0.384 ≈ 0.415.
            float delta_x = Mathf.Abs(curPress.x - normalRange_max.x);
            float delta_y = Mathf.Abs(curPress.y - normalRange_max.y);
            if (delta_x > delta_y)
            {
                result = delta_x / 117.25681f * 0.615f + 0.384f;
            }
            else
            {
                result = delta_y / 69.39689f * 0.615f + 0.384f;
            }
        }
        return result;
    }

    private void OnBloodPressSliderEventCome(SliderHandlePointerEventMessage message)
    {
        //是滑动条才响应
        if (message.target == this.controlSlider.gameObject)
        {
            // A press stops the glide; a release starts it, pulling the control handle back to the
            // current value.
            if (message.isRelease)
            {
                this.needAnimateSliderHandle = true;
            }
            else
            {
                this.needAnimateSliderHandle = false;
            }
        }
    }

    private void Update()
    {
        if (needAnimateSliderHandle)
        {
            // Moves a fixed share of the remaining gap each frame, so the approach slows as it
            // nears the target; each change also fires the slider's onValueChanged and so calls
            // OnSliderChange.
            controlSlider.value += (curvalSlider.value - controlSlider.value) * sliderLerpSpeed * Time.deltaTime;
            // Stops within 0.001 and applies the exact current value once more.
            if (Math.Abs(curvalSlider.value - controlSlider.value) < 0.001f)
            {
                needAnimateSliderHandle = false;
                OnSliderChange(curvalSlider.value);//滑动结束
            }
        }
    }
}
