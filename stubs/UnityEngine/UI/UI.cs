// Stand-in for the Unity engine: uGUI controls. They keep their values and fire their events; nothing draws.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
        /// <summary>
        /// Does nothing in this stub. Unity's ForceUpdateCanvases runs the pending layout and
        /// geometry updates of all canvases.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public RectTransform rectTransform => transform as RectTransform;
        public void SetAllDirty() { }
        public virtual void SetNativeSize() { }
        /// <summary>
        /// Sets the alpha at once, ignoring duration and ignoreTimeScale, and writes it into color.
        /// Unity instead tweens the CanvasRenderer's alpha over the duration and leaves color
        /// unchanged.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
    }
    public abstract class MaskableGraphic : Graphic { public bool maskable { get; set; } = true; }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public Font font { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        public float lineSpacing { get; set; } = 1f;
        /// <summary>
        /// A length-based estimate here, for example 10 characters at size 14 give 84. Unity
        /// measures the laid-out glyphs of the font.
        /// </summary>
        public float preferredWidth => text.Length * fontSize * 0.6f;
        public float preferredHeight => fontSize * 1.2f;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite { get; set; }
        /// <summary>
        /// This stub makes overrideSprite an alias of sprite. In Unity, setting overrideSprite
        /// leaves sprite unchanged, and the getter returns sprite only while no override is set.
        /// </summary>
        public Sprite overrideSprite { get => sprite; set => sprite = value; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        public float fillAmount { get => m_Fill; set => m_Fill = Mathf.Clamp01(value); }
        float m_Fill = 1f;
        public bool fillClockwise { get; set; } = true;
        public int fillOrigin { get; set; }
        public bool preserveAspect { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public bool IsInteractable() => interactable && isActiveAndEnabled;
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void Select() { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public ToggleGroup group { get; set; }
        public Graphic graphic { get; set; }
        bool m_IsOn;
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; if (value && group != null) group.NotifyToggleOn(this); onValueChanged.Invoke(value); }
        }
        public void SetIsOnWithoutNotify(bool value) => m_IsOn = value;
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) isOn = !isOn; }
    }
    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff { get; set; }
        internal void NotifyToggleOn(Toggle t) { foreach (var o in FindObjectsOfType<Toggle>()) if (o != t && o.group == this) o.isOn = false; }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public ContentType contentType { get; set; }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public int characterLimit { get; set; }
        string m_Text = "";
        public string text
        {
            get => m_Text;
            // Neither characterLimit nor contentType is applied here. Unity's InputField truncates
            // the text to the limit and validates it by content type.
            set { value ??= ""; if (m_Text == value) return; m_Text = value; if (textComponent != null) textComponent.text = value; onValueChanged.Invoke(value); }
        }
        public void SetTextWithoutNotify(string value) => m_Text = value ?? "";
        /// <summary>The user finishes typing: text set, then onEndEdit.</summary>
        public void Type(string value) { text = value; onEndEdit.Invoke(m_Text); }
    }

    public class Slider : Selectable, IDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }
        public Direction direction { get; set; }
        public RectTransform handleRect { get; set; }
        public RectTransform fillRect { get; set; }
        float m_Value;
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue); if (wholeNumbers) v = Mathf.Round(v);
                if (m_Value == v) return; m_Value = v; onValueChanged.Invoke(v);
            }
        }
        public float normalizedValue { get => Mathf.Approximately(minValue, maxValue) ? 0 : Mathf.InverseLerp(minValue, maxValue, value); set => this.value = Mathf.Lerp(minValue, maxValue, value); }
        public void SetValueWithoutNotify(float v) => m_Value = Mathf.Clamp(v, minValue, maxValue);
        public virtual void OnDrag(PointerEventData eventData) { }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        float m_Value;
        /// <summary>
        /// numberOfSteps is never read here. Unity snaps the value to the step positions.
        /// </summary>
        public float value { get => m_Value; set { float v = Mathf.Clamp01(value); if (m_Value == v) return; m_Value = v; onValueChanged.Invoke(v); } }
        public float size { get; set; } = 0.2f;
        public int numberOfSteps { get; set; }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public float verticalNormalizedPosition { get; set; } = 1f;
        public float horizontalNormalizedPosition { get; set; }
        /// <summary>
        /// Here this is not linked to the two axis positions and moves no content. In Unity,
        /// normalizedPosition is the pair of the horizontal and vertical normalized positions.
        /// </summary>
        public Vector2 normalizedPosition { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
    }
}
