using UnityEngine;

/// <summary>
/// Makes a tappable body region blink: its material's alpha pulses while the object is active.
/// </summary>
public class BodyColliderBlink : MonoBehaviour
{
    public float period = 1.5f;
    public float maxAlpha = 0.5f;
    Renderer meshRenderer;

    void Start()
    {
        meshRenderer = GetComponent<Renderer>();
    }

    void Update()
    {
        if (meshRenderer == null)
        {
            return;
        }
        Color color = meshRenderer.material.color;
        color.a = Mathf.PingPong(Time.time * 2 * maxAlpha / period, maxAlpha);
        meshRenderer.material.color = color;
    }
}
