/*
 * 3D whole-body button. OnCreate instantiates the button prefab and finds its main image; setData
 * names the instance after the data and sets its icon; Dispose destroys the instance. OnCreate has
 * to run before setData, which uses the instance without a null check.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class WholeBody3DUIController : UI3Dbase
{
    private GameObject prefab;

    private GameObject RootObject;       //Button物体
    private Transform mainImage;      //主图物体

    /// <summary>
    /// 释放
    /// </summary>
    public override void Dispose()
    {
        prefab = null;
        // After this, getRoot returns null and setParent does nothing.
        UnityEngine.Object.Destroy(RootObject);
        RootObject = null;

    }

    /// <summary>
    /// 获得自己的根节点
    /// </summary>
    /// <returns></returns>
    public override Transform getRoot()
    {
        if (RootObject != null)
        {
            return RootObject.transform;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 创建
    /// </summary>
    public override void OnCreate()
    {
        prefab = Resources.Load<GameObject>("Prefeb/UI/3D/WholeBody3DBtn");
        RootObject = Object.Instantiate(prefab);

        mainImage = SearchObject.FindChild(RootObject.transform, "BtnMainImg");
    }

    public override void setData(object data)
    {
        // The data's string form becomes the object name, so null data throws here.
        string type = data.ToString();
        RootObject.name = type;
        showImage();
    }

    public override void setParent(Transform parent)
    {
        if (RootObject != null)
        {
            RootObject.transform.SetParent(parent);
        }
    }

    private void showImage()
    {
        // The icon is fixed and does not depend on the data passed to setData.
        Sprite iconSprite = SpriteAtlasTools.getSystemIcon("健康史B");

        mainImage.GetComponent<SpriteRenderer>().sprite = iconSprite;
    }
}
