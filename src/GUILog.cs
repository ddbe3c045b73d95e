/*
 * Shows the latest string passed to SyvotixLog as large red text near the top-left, redrawn on
 * every GUI event until it is replaced; an empty string shows nothing.
 */
using UnityEngine;
using System.Net.Sockets;

public class GUILog : MonoBehaviour
{
    string Message;
    // Use this for initialization
    void Start()
    {
        Message = "";
    }


    public void SyvotixLog(string msg)
    {
        Message = msg;
    }

    void OnGUI()
    {
        if (Message != "")
        {
            GUIStyle buttonStyle = new GUIStyle();
            buttonStyle.alignment = TextAnchor.UpperLeft;
            buttonStyle.fontSize = 50;
            buttonStyle.normal.textColor = Color.red;
            GUI.Button(new Rect(120, 10, 200, 200), Message, buttonStyle);
        }

    }

}
