/*
 * Relays Unity UI pointer-down and pointer-up events on its GameObject to two assignable
 * delegates, so plain C# objects can react to a press and a release without being components
 * themselves.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonEventHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Either event is ignored while its delegate is null; assigning with = replaces any earlier
    /// handler.
    /// </summary>
    public Action<PointerEventData> ButtonUp;
    public Action<PointerEventData> ButtonDown;

    public void OnPointerDown(PointerEventData eventData)
    {
       if (ButtonDown != null)
           ButtonDown(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (ButtonUp != null)
            ButtonUp(eventData);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

}
