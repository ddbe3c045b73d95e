/*
 * Main screen of the guide. When shown, it adds the user avatar panel. When its events are
 * registered, it finds the model root, wires the whole-body, front, back and side buttons, and
 * starts on the front view. Each view button looks up a named marker under the model root and
 * publishes a MoveCameraMessage carrying that marker's position and rotation, so the camera move
 * is done by whatever subscribes. The whole-body button also publishes a ModelHitSuccessMessage
 * for a whole-body object, as if that part of the model had been tapped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.Events;

public class DGuideMainUI : UI2DBase_DGuid
{
    private Transform modelroot;        //模型父节点的Transform

    private Button WholeBodyBtn;        //全身按钮
    private Button FrontBtn;            //前面按钮
    private Button BackBtn;             //背面按钮
    private Button ProfileBtn;          //侧面按钮

    protected override string getName()
    {
        // PainIconController returns this same string from getUIParent, so renaming one means
        // renaming the other.
        return "mainUI";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/PainUI/PainBasicUI";
    }

    protected override void OnClose(GameObject root)
    {
    }

    protected override void OnShow(GameObject root)
    {
        PainIconController uiHead = new PainIconController();
        uiHead.show();
    }

    protected override void registEvent(GameObject root)
    {
        // Expects a scene object named modelroot_dguide, and every button handler searches for its
        // marker beneath it, so this lookup has to happen before any click is handled.
        modelroot = GameObject.Find("modelroot_dguide").transform;

        WholeBodyBtn = root.transform.Find("WholeBtn").GetComponent<Button>();
        FrontBtn = root.transform.Find("PosBtn1").GetComponent<Button>();
        BackBtn = root.transform.Find("PosBtn2").GetComponent<Button>();
        ProfileBtn = root.transform.Find("PosBtn3").GetComponent<Button>();

        // Clearing first keeps a repeated registEvent from stacking duplicate handlers on the same
        // button; the other three buttons follow the same pattern.
        WholeBodyBtn.onClick.RemoveAllListeners();
        WholeBodyBtn.onClick.AddListener(() => {
            OnWholeBtnClick();
        });

        FrontBtn.onClick.RemoveAllListeners();
        FrontBtn.onClick.AddListener(() => {
            OnFrontBtnClick();
        });

        BackBtn.onClick.RemoveAllListeners();
        BackBtn.onClick.AddListener(() => {
            OnBackBtnClick();
        });

        ProfileBtn.onClick.RemoveAllListeners();
        ProfileBtn.onClick.AddListener(() => {
            OnProfileBtnClick();
        });

        // Moves the camera to the front marker as soon as the buttons are wired, giving the
        // default view.
        OnFrontBtnClick();
    }

    //点击侧面按钮
    private void OnProfileBtnClick()
    {
        MyLog.log.Debug("OnProfileBtnClick");
        // If the marker is not found, the click only logs and publishes nothing.
        Transform target = SearchObject.FindChild(modelroot, "centre_R");      //目标相机位置（默认的相机摆放位置）
        if(target != null)
        {
            MyLog.log.Debug("点击了侧面按钮：" + target);
            MessageManager.getInstance().Publish(new MoveCameraMessage(this, target.transform.position, 2f, target.transform.rotation, false, 0));
        }
    }

    //点击背面按钮
    private void OnBackBtnClick()
    {
        MyLog.log.Debug("OnBackBtnClick");
        Transform target = SearchObject.FindChild(modelroot, "centre_B");      //目标相机位置（默认的相机摆放位置）
        if (target != null)
        {
            MyLog.log.Debug("点击了后面按钮：" + target);
            MessageManager.getInstance().Publish(new MoveCameraMessage(this, target.transform.position, 2f, target.transform.rotation, false, 0));
        }
    }

    //点击前面按钮
    private void OnFrontBtnClick()
    {
        MyLog.log.Debug("OnFrontBtnClick");
        Transform target = SearchObject.FindChild(modelroot, "centre_F");      //目标相机位置（默认的相机摆放位置）
        // Only the front view also hands the marker to the camera's CameraManager, and it does so
        // before the null check, so a missing marker passes null.
        Camera.main.GetComponent<CameraManager>().SetTarget(target);
        if (target != null)
        {
            MyLog.log.Debug("点击了前面按钮：" + target);
            MessageManager.getInstance().Publish(new MoveCameraMessage(this, target.transform.position, 2f, target.transform.rotation, false, 0));
        }
    }

    //点击全身按钮
    private void OnWholeBtnClick()
    {
        MyLog.log.Debug("OnWholeBtnClick");
        Transform marktran = SearchObject.FindChild(modelroot, "mark");
        // The whole-body view reuses the front marker for its camera position.
        Transform target = SearchObject.FindChild(modelroot, "centre_F");      //目标相机位置（默认的相机摆放位置）
        if (target != null)
        {
            MyLog.log.Debug("点击了全身按钮：" + target);
            MessageManager.getInstance().Publish(new MoveCameraMessage(this, target.transform.position, 2f, target.transform.rotation, false, 0));
        }
        // Needs an object with exactly this name in the scene; otherwise Find returns null and the
        // next line throws.
        GameObject wholeTarget = GameObject.Find("全身部位");
        MessageManager.getInstance().Publish(new ModelHitSuccessMessage(this, wholeTarget.transform));
    }
}
