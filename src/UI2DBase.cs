using UnityEngine;

/// <summary>
/// Base of every 2D panel: show() puts the prefab getRootResPath() under the object getUIParent(),
/// named getName(), reusing a child that already has that name; close() removes it.
/// </summary>
public abstract class UI2DBase
{
    /// <summary>
    /// Shortest time between two clicks that canClick lets through, shared by all panels.
    /// </summary>
    const float clickInterval = 0.5f;
    static float lastClickTime = float.NegativeInfinity;

    public GameObject rootNode;
    public bool isShowing;

    protected abstract string getName();
    protected abstract string getRootResPath();
    protected abstract string getUIParent();
    protected abstract void registEvent(GameObject root);
    protected abstract void OnShow(GameObject root);
    protected abstract void OnClose(GameObject root);

    public void show()
    {
        Transform parent = GameObject.Find(getUIParent()).transform;
        Transform existing = parent.Find(getName());
        if (existing != null)
        {
            rootNode = existing.gameObject;
        }
        else
        {
            rootNode = Object.Instantiate(Resources.Load<GameObject>(getRootResPath()), parent);
            rootNode.name = getName();
        }
        rootNode.SetActive(true);
        isShowing = true;
        OnShow(rootNode);
        registEvent(rootNode);
    }

    public void close()
    {
        if (!isShowing)
        {
            return;
        }
        isShowing = false;
        OnClose(rootNode);
        Object.Destroy(rootNode);
    }

    /// <summary>
    /// Guards the panels' jumps against a second tap that comes right after the first.
    /// </summary>
    protected bool canClick()
    {
        if (Time.time - lastClickTime < clickInterval)
        {
            return false;
        }
        lastClickTime = Time.time;
        return true;
    }

    protected static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        return Object.Instantiate(original, parent);
    }
}
