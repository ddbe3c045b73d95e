/*
 * A 2D detail panel that is loaded from the "Prefeb/UI/2D/BloodInfoPanel" prefab under
 * "DPlayer_UILayer2" and plays its animation each time it opens. setShowType copies one of the
 * three fixed texts (xueya, xueguan or xueye) into the panel's "Detail_Content" Text, chosen by a
 * BloodInfoUIType value. BloodUI2DManager calls show before setShowType, so the panel's root
 * exists when the text child is looked up.
 */
using UnityEngine;
using UnityEngine.UI;

public class BloodInfoPanelController : UI2DBase
{
    private string xueya = "血压：\n血压是指血液在血管内流动时作用于单位面积血管壁的侧压力。心脏收缩的中期，动脉内压力最高，此时血液对血管内壁的压力称为收缩压；心脏舒张末期，已流入动脉的血液靠血管壁的弹力和张力作用继续流动，对血管壁仍有压力，这时的血压称作舒张压。成人收缩压≥140mmHg或（和）舒张压≥90mmHg时即可确诊为高血压。";
    private string xueguan = "血管：\n高血压时各级动脉血管的结构和功能均发生改变。长期高血压及伴随的危险因素可促使动脉粥样硬化的形成及发展，病变主要累及体循环，大中动脉。大动脉表现为管壁肥厚，管径增加，管壁硬度增加，小动脉主要表现是壁腔比值增加和管腔内径缩小，导致重要靶器官（如心，脑、肾）组织缺血。";
    private string xueye = "血液：\n高血压时高压力、高流量的血流动力学改变是高血压靶器官损伤的直接原因。高血压病患者可因血浆中胆固醇、甘油三脂、纤维蛋白原等生物大分子含量增加、红细胞及血小板聚集性增高，红细胞变形能力的下降和血球压积升高等因素使血液粘度升高，引起小动脉粥样硬化。";

    protected override string getName()
    {
        return "BloodInfoPanel";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D/BloodInfoPanel";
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
        // The speed is set to 1 before Play, so the "BloodInfoAnim" clip runs forward at its
        // authored rate on every open.
        rootNode.GetComponent<Animation>()["BloodInfoAnim"].speed = 1.0f;
        rootNode.GetComponent<Animation>().Play();
    }

    protected override void registEvent(GameObject root)
    {
    }

    public void setShowType(BloodInfoUIType type)
    {
        // Any enum value outside these three cases leaves the current text unchanged.
        switch (type)
        {
            case BloodInfoUIType.XUEGUAN:
                SearchObject.FindChild(rootNode.transform, "Detail_Content").GetComponent<Text>().text = xueguan;
                break;

            case BloodInfoUIType.XUEYA:
                SearchObject.FindChild(rootNode.transform, "Detail_Content").GetComponent<Text>().text = xueya;
                break;

            case BloodInfoUIType.XUEYE:
                SearchObject.FindChild(rootNode.transform, "Detail_Content").GetComponent<Text>().text = xueye;
                break;
        }
    }
}
