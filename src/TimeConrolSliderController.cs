/*
 * Supplies the base 2D UI class with this panel's name, the prefab path it loads from, and its
 * parent layer TMPlayer_UILayer2. Its show, close and event hooks are empty.
 */
using UnityEngine;
using UnityEngine.UI;

using Loxodon.Framework.Contexts;

using Loxodon.Log;

 
using Loxodon.Framework.Messaging;
using DG.Tweening;
 


public class TimeConrolSliderController : UI2DBase
{
    protected override string getName()
    {
        return "TimeControlSlider";
    }

    protected override string getRootResPath()
    {
        return "Prefeb/UI/2D/TimeControlSlider";
    }

    protected override string getUIParent()
    {
        return "TMPlayer_UILayer2";
    }

    protected override void OnClose(GameObject root)
    {
    }

    protected override void OnShow(GameObject root)
    {
        
    }

    protected override void registEvent(GameObject root)
    {
    }
}
