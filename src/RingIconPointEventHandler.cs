/*
 * Gives each ring icon press feedback and opens its symptom detail. Pressing scales the icon to
 * 1.3. Releasing restores scale 1 and maps the object's name to a Chinese title, which the UI
 * manager shows in its detail panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RingIconPointEventHandler : MonoBehaviour, IPointerDownHandler,IPointerUpHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        transform.localScale = Vector3.one * 1.3f;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        MyLog.log.DebugFormat("高血糖症状图标被点中抬起了！{0}", this.gameObject.name);
        transform.localScale = Vector3.one;
        string sendername = this.gameObject.name;
        string title="";
        // These names match the icon objects DangerIconStatUpdater drives, and an unmatched name
        // passes an empty title.
        switch (sendername)
        {
            case "dongMaiYingHua":
                title = "动脉硬化";
                break;
            case "touYun":
                title = "头晕";
                break;
            case "xinJi":
                title = "心悸";
                break;
            case "shenJingBingBian":
                title = "神经病变";
                break;
            case "tangNiaoBingShenBing":
                title = "糖尿病肾病";
                break;
            case "tangNiaoBingZu":
                title = "糖尿病足";
                break;
            case "shiWangMoBingBian":
                title = "视网膜病变";
                break;
        }
        ContextToolsForHighSuger.getModule<IHighSugerUI2DManager>().showIconDetail(title);
    }
}
