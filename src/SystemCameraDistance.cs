/*
 * Per-system camera distances set in the Inspector, looked up by system name.
 */
using UnityEngine;

public class SystemCameraDistance : MonoBehaviour
{
    public float earv;
    public float lung;
    public float oral;
    public float kidney_;
    public float incretion;
    public float nerve;
    public float Reproduction_;
    public float stomach;
    public float heart;
    public float eye;
    public float wholeBody;
    public float other;
    public float healthHistory;
    public float generalStatus;
    public float scale=1;
    public Vector3 focusOffset=new Vector3(0,-0.2f,0);

    public float GetSystemDistance( string system)
    {
        // The name must match a public field exactly. For example, "heart" returns heart * scale,
        // and a name with no matching field throws.
        return ValueParser.parseFloat(this.GetType().GetField(system).GetValue(this).ToString()) * scale;
    }

}
