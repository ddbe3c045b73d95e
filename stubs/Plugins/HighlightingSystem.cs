// Stand-in for HighlightingSystem: the Highlighter and HighlightingRenderer members src calls. Nothing draws, so they
// keep their state: a Highlighter fades its constant highlight in and out over frames and, while its tween runs,
// cycles its colour through tweenGradient; color is the colour an outline would be drawn in this frame.
using UnityEngine;

namespace HighlightingSystem
{
    /// <summary>Put on an object to outline it.</summary>
    public class Highlighter : MonoBehaviour
    {
        public Color constantColor = Color.yellow;
        /// <summary>The flashing colours: a UnityEngine.Gradient (held as object until the engine stand-in has Gradient).</summary>
        public Gradient tweenGradient;
        public float tweenDuration = 1f;

        float m_Constant, m_ConstantTarget, m_ConstantSpeed, m_TweenTime;

        /// <summary>Whether the constant highlight is on (or fading in).</summary>
        public bool constant => m_ConstantTarget > 0f;
        /// <summary>The constant highlight's strength, 0 (off) to 1 (fully on).</summary>
        public float constantIntensity => m_Constant;
        public bool tween { get; private set; }
        /// <summary>The outline colour this frame; alpha 0 when nothing is on.</summary>
        public Color color
        {
            get
            {
                if (tween) return Evaluate(tweenDuration > 0 ? Mathf.Repeat(m_TweenTime, tweenDuration) / tweenDuration : 0f);
                var c = constantColor; c.a *= m_Constant; return c;
            }
        }

        public void ConstantOn(float time = 0.25f) => Fade(1f, time);
        public void ConstantOn(Color color, float time = 0.25f) { constantColor = color; Fade(1f, time); }
        public void ConstantOff(float time = 0.25f) => Fade(0f, time);
        public void TweenStart() { tween = true; m_TweenTime = 0f; }
        public void TweenStop() => tween = false;

        void Fade(float target, float time)
        {
            m_ConstantTarget = target;
            if (time <= 0f) m_Constant = target; else m_ConstantSpeed = 1f / time;
        }
        void Update()
        {
            m_Constant = Mathf.MoveTowards(m_Constant, m_ConstantTarget, m_ConstantSpeed * Time.deltaTime);
            if (tween) m_TweenTime += Time.deltaTime;
        }
        Color Evaluate(float t) => tweenGradient != null ? tweenGradient.Evaluate(t) : constantColor;
    }

    /// <summary>Put on a camera to draw the highlighters' outlines; keeps its settings.</summary>
    public class HighlightingRenderer : MonoBehaviour
    {
        public float fillAlpha = 0f;
    }
}
