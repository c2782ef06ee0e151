// Stand-in for Unity's UI (UnityEngine.UI): only what src/ uses. Nothing is drawn; values and events are kept.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public Graphic targetGraphic;
        public Image image { get { return targetGraphic as Image; } }

        // As Unity: with no target graphic set, the Graphic on the same object is the target.
        void Awake() { if (targetGraphic == null) targetGraphic = GetComponent<Graphic>(); }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        /// <summary>Setting a new value raises onValueChanged, active or not, as Unity does.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0, maxValue = 1;
        [SerializeField] float m_Value;

        /// <summary>Clamped to minValue..maxValue; a new value raises onValueChanged.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class OptionData { public string text; }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        [SerializeField] int m_Value;

        /// <summary>Clamped to the options; a new value raises onValueChanged (none while there are no options).</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || options.Count == 0) return;
                m_Value = Math.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(m_Value);
            }
        }
    }
}
