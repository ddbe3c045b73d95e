/*
 * Each frame, once canCheck is set, this finds the Helix-layer collider nearest this object and,
 * when a new system name turns up, switches the model display to that system. doEffectChange
 * either clears the effects for the general entries, or shows the models of the parsed
 * AnatomySystemType for the user's gender and moves the stencil frame to it. The sphere collider
 * is disabled at Start and only supplies the query's center and radius.
 */
using System;
using UnityEngine;

public class CheckCurrentSystemCollider : MonoBehaviour
{
	public string currEnableSys = "";
	private SphereCollider mycollider;
	private SystemIconEffectController prevController = null;
	private ModelRenderEffect spcecialEffect;
	public bool canCheck;

    private StencilMaskBallController stencilController;
	// Use this for initialization
	private void Start()
	{
        canCheck = false;
		mycollider = this.GetComponent<SphereCollider>();
		mycollider.enabled = false;
        spcecialEffect = GameObject.Find("ModelRenderEffectSetting").GetComponent<ModelRenderEffect>();
        stencilController = FindObjectOfType<StencilMaskBallController>();
    }

	// Update is called once per frame
	private void Update()
	{
        if (!canCheck)
        {
            return;
        }


		Vector3 center = mycollider.transform.position;
		float mindist = Single.MaxValue;
		// The query radius is the collider radius times the x scale, so radius 0.5 at scale 2
		// gives 1; the collider being disabled does not affect the query.
		Collider[] cs = Physics.OverlapSphere(center, mycollider.radius * transform.localScale.x, LayerMask.GetMask("Helix"));

		SystemIconEffectController currController = null;
		if (cs.Length != 0)
		{
			// 寻找最近的图标
			for (int i = 0; i < cs.Length; i++)
			{
				float dist = Vector3.Distance(center, cs[i].transform.position);

				if (dist < mindist)
				{
					mindist = dist;
					currController = cs[i].gameObject.GetComponent<SystemIconEffectController>();
				}
			}

			// A system is handled once: the same name on later frames does nothing, and frames
			// with no hits keep the previous selection.
			if (prevController == null || ((currController != null) && (prevController.systemName != currController.systemName)))
			{
				prevController = currController;
				doEffectChange(currController);
			}
		}
	}

	private void doEffectChange(SystemIconEffectController nearestController)
	{
		currEnableSys = nearestController.systemName;
        // Contains is a substring test on the joined text, so any name that occurs inside it also
        // takes this branch.
        if ("generalStatus,healthHistory,other".Contains(nearestController.systemName))
        {
            spcecialEffect.restoreHiddenstat();
            spcecialEffect.restoreDefaultMtrs(null);
            stencilController.fadeout();

             return;
        }


		//所有方法的实现均在此
		AnatomySystemType stype;
		// currEnableSys is already set above, so an unparsable name or missing user data still
		// records the selection but leaves the display unchanged.
		if(!Enum.TryParse(nearestController.systemName, out stype))
		{
			return;
		}
		IUserInfoDataManager userInfoDataMgr = ContextToolsGlobal.getModule<IUserInfoDataManager>();
		if(userInfoDataMgr==null)
		{
			return;
		}
		
		UserInfoData userdata = userInfoDataMgr.getUserInfoData();
		if(userdata==null)
		{
			return;
		}

		String[] modelnames = StaticDataFileManager.GetSysModelList(userdata.Gender, stype);

        //还原所有模型
        spcecialEffect.restoreHiddenstat();

        //隐藏所有模型
        spcecialEffect.tmpShowModels(modelnames);
        //这个必须加，否则当之前选择是隐藏模型时，会把高亮的隐藏掉
        spcecialEffect.restoreDefaultMtrs(modelnames);

        //模型框的切换
        stencilController.moveTo(nearestController.systemName);

	}


}
