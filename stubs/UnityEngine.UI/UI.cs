// Stand-in for Unity's uGUI, without drawing: Graphic, Text, Image, Selectable, Button, Toggle
// with ToggleGroup, Slider, InputField and Canvas keep their data and raise their events as Unity
// does (setting Toggle.isOn or Slider.value raises onValueChanged).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode;
        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        [SerializeField] bool m_BestFit;
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        internal bool IsInteractable() { return m_Interactable && isActiveAndEnabled; }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
        /// <summary>
        /// Unity clicks a Button through the EventSystem's pointer click or submit; in this stub
        /// only Press does, and only when the button is interactable and active.
        /// </summary>
        internal void Press() { if (IsInteractable()) m_OnClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;

        public ToggleGroup group
        {
            get { return m_Group; }
            set { if (m_Group != null) m_Group.toggles.Remove(this); m_Group = value; if (value != null && isActiveAndEnabled) Register(); }
        }
        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        void Register() { if (m_Group != null && !m_Group.toggles.Contains(this)) m_Group.toggles.Add(this); }
        void OnEnable() { Register(); }
        void OnDisable() { if (m_Group != null) m_Group.toggles.Remove(this); }

        void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            if (!value && m_Group != null && m_Group.isActiveAndEnabled && !m_Group.allowSwitchOff && m_Group.toggles.Contains(this) && !m_Group.toggles.Any(t => t != this && t.m_IsOn)) return;
            m_IsOn = value;
            if (value && m_Group != null && m_Group.isActiveAndEnabled)
                foreach (Toggle t in m_Group.toggles.ToList()) if (t != this) t.Set(false, true);
            if (notify) onValueChanged.Invoke(m_IsOn);
        }
        internal void Press() { if (IsInteractable()) isOn = !isOn; }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }
        public bool AnyTogglesOn() { return toggles.Any(t => t.isOn); }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; } }
        public float value
        {
            get { return m_Value; }
            set
            {
                // Unity also rounds the value when wholeNumbers is set; this stub has no
                // wholeNumbers option.
                float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (v == m_Value) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] string m_Text = "";
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public string text
        {
            get { return m_Text; }
            // Unity's setter also cuts the text to characterLimit and applies content validation;
            // this stub stores any text as given, with null as empty.
            set { string v = value ?? ""; if (v == m_Text) return; m_Text = v; m_OnValueChanged.Invoke(v); }
        }
        internal void Edit(string value)
        {
            // Unity raises onEndEdit when editing ends on deselect or submit; here only Edit
            // raises it, right after setting the text.
            if (!IsInteractable()) return;
            text = value;
            m_OnEndEdit.Invoke(m_Text);
        }
    }
}
