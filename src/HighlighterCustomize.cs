/*
 * Pulses a HighlightingRenderer's fill alpha between minAlpha and maxAlpha while isEnable is true,
 * with one full cycle every ZhouQi seconds.
 */
using UnityEngine;

public class HighlighterCustomize : MonoBehaviour {

    public bool isEnable = false;
    public float minAlpha = 0.0f;
    public float maxAlpha = 0.5f;
    public float ZhouQi = 0.5f;

    HighlightingSystem.HighlightingRenderer hrender;

    public float t = 0;
    // Use this for initialization
    void Start () {
        hrender = GetComponent<HighlightingSystem.HighlightingRenderer>();
	}
	
	// Update is called once per frame
	void Update () {

        if(isEnable)
        {
            //2πf
            float w = 2 * Mathf.PI / ZhouQi;
            t += Time.deltaTime * w;
            // Sin is mapped to 0..1, so alpha starts halfway between the bounds when t is 0.
            float f = Mathf.Lerp(minAlpha, maxAlpha, Mathf.Sin(t) / 2 + 0.5f);
            hrender.fillAlpha = f;
        }
    }
}
