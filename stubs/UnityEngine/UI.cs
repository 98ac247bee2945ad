// Stand-in for UnityEngine.UI (Graphic, Image, Selectable, Button, Toggle, ToggleGroup, Slider,
// InputField, GraphicRaycaster) and UnityEngine.RectTransformUtility. No drawing: the components
// hold their state and fire their events as Unity's do.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    // Cameras convert points plainly, so a screen point is a world point on the rectangle's plane.
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            if (rect == null) return false;
            Vector3 w = cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint;
            worldPoint = new Vector3(w.x, w.y, rect.position.z);
            return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 w;
            localPoint = default(Vector2);
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out w)) return false;
            localPoint = rect.InverseTransformPoint(w);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public bool raycastTarget = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
    }

    public class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public bool preserveAspect;
        float m_FillAmount = 1;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp(value, 0, 1); } }
    }

    public class GraphicRaycaster : BaseRaycaster { }

    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        bool m_Interactable = true;
        public Graphic targetGraphic;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        // Interactable, and no CanvasGroup above it turns interaction off.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponents<CanvasGroup>().Any(g => !g.interactable)) return false;
            return true;
        }
        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es != null) es.SetSelectedGameObject(gameObject);
        }
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) Select();
        }
        // Host: the user's click on this control, direct (no pointer events). False when it is
        // inactive, disabled or not interactable.
        public virtual bool Press() { return IsActive() && IsInteractable(); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public override bool Press()
        {
            if (!base.Press()) return false;
            onClick.Invoke();
            return true;
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) Press();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;
        bool m_IsOn;
        ToggleGroup m_Group;

        // Joining a group while on turns the group's other toggles off.
        public ToggleGroup group
        {
            get { return m_Group; }
            set { m_Group = value; if (m_IsOn && ActiveGroup != null) ActiveGroup.TurnOthersOff(this); }
        }
        ToggleGroup ActiveGroup { get { return m_Group != null && IsActive() ? m_Group : null; } }

        // A change fires onValueChanged. Turning on turns the group's others off first (each fires
        // its own event); the last one on stays on when the group does not allow switch-off.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                var g = ActiveGroup;
                if (!value && g != null && !g.allowSwitchOff && !g.Members().Any(t => t != this && t.m_IsOn)) return;
                m_IsOn = value;
                if (value && g != null) g.TurnOthersOff(this);
                onValueChanged.Invoke(m_IsOn);
            }
        }
        // Host (scene building): the value as loaded, no event, no group rule.
        public void SetIsOnWithoutNotify(bool value) { m_IsOn = value; }
        public override bool Press()
        {
            if (!base.Press()) return false;
            isOn = !isOn;
            return true;
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) Press();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        // The active, enabled toggles whose group is this one.
        internal IEnumerable<Toggle> Members()
        {
            return Engine.behaviours.OfType<Toggle>().Where(t => !t.destroyed && t.group == this && t.isActiveAndEnabled).ToArray();
        }
        internal void TurnOthersOff(Toggle on)
        {
            foreach (var t in Members()) if (t != on) t.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float m_Min, m_Max = 1, m_Value;
        public float minValue { get { return m_Min; } set { m_Min = value; Set(m_Value); } }
        public float maxValue { get { return m_Max; } set { m_Max = value; Set(m_Value); } }
        // Clamped to [minValue, maxValue]; a change fires onValueChanged.
        public float value { get { return m_Value; } set { Set(value); } }
        public void SetValueWithoutNotify(float v) { m_Value = Mathf.Clamp(v, m_Min, m_Max); }
        void Set(float v)
        {
            v = Mathf.Clamp(v, m_Min, m_Max);
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        string m_Text = "";

        // A change fires onValueChanged.
        public string text
        {
            get { return m_Text; }
            set
            {
                var v = value ?? "";
                if (v == m_Text) return;
                m_Text = v;
                onValueChanged.Invoke(m_Text);
            }
        }
        public void SetTextWithoutNotify(string value) { m_Text = value ?? ""; }
        // No on-screen keyboard or caret here.
        public void ActivateInputField() { }
        public override bool Press()
        {
            if (!base.Press()) return false;
            Select();
            ActivateInputField();
            return true;
        }
        // Host: the user types value into the field and ends the edit (onValueChanged, onEndEdit).
        public bool Type(string value)
        {
            if (!Press()) return false;
            text = value;
            onEndEdit.Invoke(m_Text);
            return true;
        }
    }
}
