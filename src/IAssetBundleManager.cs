/*
 * Contract with init and setInitModelStatAction, which takes a callback on a GameObject and an
 * AtlasModelInfo.
 */
using System;
using UnityEngine;

public interface IAssetBundleManager
{
    void init();
    void setInitModelStatAction(Action<GameObject,AtlasModelInfo> action);
}
