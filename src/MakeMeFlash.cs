/*
 * Exposes four inspector fields: a multiplier, a property name, a flag and a color. Start does
 * nothing.
 */
using UnityEngine;
using DG.Tweening;

public class MakeMeFlash : MonoBehaviour
{

    private void Start() {

    }

    public float multiply = 1.0f;
    public string paramName = "_Color";
    public bool isUseSelfColor = true;
    public Color customizeColor = new Color(1,1,1,1);
}
