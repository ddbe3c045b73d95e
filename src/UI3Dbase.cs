using UnityEngine;

/// <summary>
/// Base of the 3D buttons built in code: Create() makes the object through OnCreate, then setData names it.
/// </summary>
public abstract class UI3Dbase
{
    public void Create()
    {
        OnCreate();
    }

    public abstract void OnCreate();
    public abstract void setData(object data);
    public abstract void setParent(Transform parent);
    public abstract Transform getRoot();
    public abstract void Dispose();
}
