using UnityEngine;

public class ScaleFromCameraDistance : MonoBehaviour
{
    public float scaleSetting = 1.0f; // 缩放比例

    private Vector3 initScale = Vector3.one;
    // Start is called before the first frame update
    void Start()
    {
        initScale = this.transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        // The scale factor grows linearly from 1 to 2 as camera distance goes from 1 to 3 and is
        // clamped outside that range. For example, a distance of 2 gives 1.5.
        float newScale = Mathf.Clamp01((Vector3.Distance(Camera.main.transform.position, transform.position) - 1) / 2) + 1;
        // Scaling is always from the scale captured in Start, so the factor does not build up
        // across frames.
        transform.localScale = initScale * newScale * scaleSetting;
    }
}
