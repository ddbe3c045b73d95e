using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Helpers for the 2D UI.
/// </summary>
public static class UI2DTools
{
    /// <summary>
    /// True when the mouse or the first touch is over a UI object, so the 3D view should ignore it.
    /// </summary>
    public static bool IsPointerOverGameObject()
    {
        if (EventSystem.current == null)
        {
            return false;
        }
        if (Input.touchCount > 0)
        {
            return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
        }
        return EventSystem.current.IsPointerOverGameObject();
    }

    /// <summary>
    /// Sets the text and its colour, given as hex without '#', e.g. "333333".
    /// </summary>
    public static void setTextWithColor(Text text, string hex, string content)
    {
        Color color;
        if (ColorUtility.TryParseHtmlString("#" + hex, out color))
        {
            text.color = color;
        }
        text.text = content;
    }
}
