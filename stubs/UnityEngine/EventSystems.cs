// Stand-in for UnityEngine.EventSystems: EventSystem, input modules, event data, the pointer and
// drag handler interfaces, ExecuteEvents and EventTrigger. There is no screen raycast: the host
// names what lies under the pointer (a full-screen Graphic drawn above it takes its place), and the
// module sends the handlers what Unity's mouse module would (enter/exit along the hierarchy, down,
// up, click, begin-drag, drag, drop, end-drag).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class BaseEventData
    {
        public EventSystem eventSystem;
        public bool used;
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
        public void Use() { used = true; }
        public BaseInputModule currentInputModule { get { return eventSystem == null ? null : eventSystem.currentInputModule; } }
        public GameObject selectedObject
        {
            get { return eventSystem == null ? null : eventSystem.currentSelectedGameObject; }
            set { if (eventSystem != null) eventSystem.SetSelectedGameObject(value); }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public InputButton button;
        public int pointerId = -1, clickCount;
        public float clickTime;
        public Vector2 position, delta, pressPosition;
        public GameObject pointerEnter, pointerPress, rawPointerPress, lastPress, pointerDrag;
        public bool dragging, eligibleForClick;
        public Camera enterEventCamera, pressEventCamera;
        public List<GameObject> hovered = new List<GameObject>();
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);
        public static readonly EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, e) => h.OnPointerEnter((PointerEventData)e);
        public static readonly EventFunction<IPointerExitHandler> pointerExitHandler = (h, e) => h.OnPointerExit((PointerEventData)e);
        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown((PointerEventData)e);
        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, e) => h.OnPointerUp((PointerEventData)e);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, e) => h.OnBeginDrag((PointerEventData)e);
        public static readonly EventFunction<IDragHandler> dragHandler = (h, e) => h.OnDrag((PointerEventData)e);
        public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, e) => h.OnEndDrag((PointerEventData)e);
        public static readonly EventFunction<IDropHandler> dropHandler = (h, e) => h.OnDrop((PointerEventData)e);

        // Handlers are the object's components of that interface; a Behaviour must be active and enabled.
        static T[] Handlers<T>(GameObject go)
        {
            if (go == null) return new T[0];
            return go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
        }
        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler { return Handlers<T>(go).Length > 0; }
        // Calls every handler on target; an exception is logged and the others still run.
        public static bool Execute<T>(GameObject target, BaseEventData data, EventFunction<T> f) where T : IEventSystemHandler
        {
            var hs = Handlers<T>(target);
            foreach (var h in hs) Engine.Guard(() => f(h, data));
            return hs.Length > 0;
        }
        // Sends to the first object from root upwards that handles T; returns it.
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData data, EventFunction<T> f) where T : IEventSystemHandler
        {
            var go = GetEventHandler<T>(root);
            if (go != null) Execute(go, data, f);
            return go;
        }
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root == null ? null : root.transform; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }
    }

    public class EventSystem : UIBehaviour
    {
        public bool sendNavigationEvents = true;
        public GameObject firstSelectedGameObject;
        GameObject selected;

        // The first enabled EventSystem (no static state to reset between boots).
        public static EventSystem current
        {
            get { return Engine.behaviours.OfType<EventSystem>().FirstOrDefault(e => !e.destroyed && e.awoken && e.isActiveAndEnabled); }
        }
        public GameObject currentSelectedGameObject { get { return selected == null ? null : selected; } }
        public void SetSelectedGameObject(GameObject go) { selected = go; }
        public void SetSelectedGameObject(GameObject go, BaseEventData data) { selected = go; }
        public BaseInputModule currentInputModule
        {
            get { return isActiveAndEnabled ? GetComponents<BaseInputModule>().FirstOrDefault(m => m.isActiveAndEnabled) : null; }
        }
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
        public bool IsPointerOverGameObject(int pointerId)
        {
            var m = currentInputModule;
            return m != null && m.IsPointerOverGameObject(pointerId);
        }
        protected virtual void OnEnable() { if (selected == null && firstSelectedGameObject != null) selected = firstSelectedGameObject; }
        protected virtual void OnDisable()
        {
            foreach (var m in GetComponents<BaseInputModule>()) m.DeactivateModule();
            selected = null;
        }

        // Whether a UI raycast can hit go: it is active, and it or a child holds a Graphic that a
        // raycast hits (Hittable).
        public static bool IsRaycastTarget(GameObject go)
        {
            return go != null && go.activeInHierarchy && go.GetComponentsInChildren<UI.Graphic>().Any(Hittable);
        }
        // An enabled Graphic with raycastTarget under an enabled Canvas, with no CanvasGroup above
        // that blocks raycasts.
        static bool Hittable(UI.Graphic g)
        {
            if (!g.enabled || !g.raycastTarget) return false;
            var canvas = g.GetComponentInParent<Canvas>();
            if (canvas == null || !canvas.enabled) return false;
            for (var t = g.transform; t != null; t = t.parent)
                if (t.GetComponents<CanvasGroup>().Any(cg => !cg.blocksRaycasts)) return false;
            return true;
        }
        // The topmost active Graphic that a raycast hits, stretched over the whole screen (anchors
        // 0,0 to 1,1, not scaled to nothing), that draws above go: the raycast stops there, so go
        // gets no pointer event. Null when nothing covers go.
        public static GameObject Cover(GameObject go)
        {
            GameObject top = null;
            foreach (var g in Engine.behaviours.OfType<UI.Graphic>())
            {
                var rt = g.rectTransform;
                if (g.destroyed || rt == null || !g.gameObject.activeInHierarchy) continue;
                if (rt.anchorMin != new Vector2(0, 0) || rt.anchorMax != new Vector2(1, 1)) continue;
                if (rt.lossyScale.x == 0 || rt.lossyScale.y == 0 || !Hittable(g)) continue;
                if (Above(rt, go.transform) && (top == null || Above(rt, top.transform))) top = g.gameObject;
            }
            return top;
        }
        // Whether a draws above b: its root canvas has a higher sorting order, or it comes later in
        // the same canvas's hierarchy (a child after its parent, a sibling after the ones before it).
        static bool Above(Transform a, Transform b)
        {
            Canvas ca = RootCanvas(a), cb = RootCanvas(b);
            if (ca == null || cb == null) return false;
            if (ca != cb) return ca.sortingOrder > cb.sortingOrder;
            List<int> pa = Path(a), pb = Path(b);
            for (int i = 0; i < Math.Min(pa.Count, pb.Count); i++)
                if (pa[i] != pb[i]) return pa[i] > pb[i];
            return pa.Count > pb.Count;
        }
        static Canvas RootCanvas(Transform t)
        {
            Canvas c = null;
            for (; t != null; t = t.parent) c = t.GetComponent<Canvas>() ?? c;
            return c;
        }
        static List<int> Path(Transform t)
        {
            var p = new List<int>();
            for (; t != null; t = t.parent) p.Insert(0, t.GetSiblingIndex());
            return p;
        }

        // Host: one mouse step. over = the object under the pointer (anything that is not a UI
        // raycast target counts as no UI; a full-screen Graphic that covers it takes its place),
        // pressed = left button state. Sets Input's mouse position and button 0 too, then lets the
        // current input module process it. False when no EventSystem or no enabled pointer module
        // is there to take UI input (input blocked).
        public static bool Pointer(GameObject over, Vector2 position, bool pressed)
        {
            Input.mousePosition = position;
            Input.SetMouseButton(0, pressed);
            var es = current;
            var m = es == null ? null : es.currentInputModule as PointerInputModule;
            if (m == null) return false;
            m.Process(over, position, pressed);
            return true;
        }
        // Host: press and release on go at its position; true when the UI took it and go was hit
        // (a raycast target that nothing covers).
        public static bool Click(GameObject go)
        {
            Vector2 p = go.transform.position;
            bool hit = IsRaycastTarget(go) && Cover(go) == null;
            return Pointer(go, p, true) && Pointer(go, p, false) && hit;
        }
    }

    public class BaseInputModule : UIBehaviour
    {
        public EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }
        public virtual bool IsPointerOverGameObject(int pointerId) { return false; }
        public virtual void DeactivateModule() { }
        protected virtual void OnDisable() { DeactivateModule(); }
    }

    public class PointerInputModule : BaseInputModule
    {
        PointerEventData data;
        bool held;

        public PointerEventData pointerData { get { return data ?? (data = new PointerEventData(eventSystem)); } }
        public override bool IsPointerOverGameObject(int pointerId) { return data != null && data.pointerEnter != null; }
        // Forgets the pointer: exit to what it hovered, press and drag dropped.
        public override void DeactivateModule()
        {
            if (data == null) return;
            Hover(data, null);
            data.pointerPress = data.rawPointerPress = data.pointerDrag = null;
            data.dragging = data.eligibleForClick = held = false;
        }

        // One pointer step with the left button (see EventSystem.Pointer).
        public void Process(GameObject over, Vector2 position, bool pressed)
        {
            if (!EventSystem.IsRaycastTarget(over)) over = null;
            else over = EventSystem.Cover(over) ?? over;
            var d = pointerData;
            d.button = PointerEventData.InputButton.Left;
            d.delta = position - d.position;
            d.position = position;
            if (pressed && !held) { held = true; Hover(d, over); Press(d, over); }
            else if (!pressed && held) { held = false; Release(d, over); }
            else { Hover(d, over); if (held) Drag(d, over); }
        }

        static Camera CameraOf(GameObject go)
        {
            var c = go == null ? null : go.GetComponentInParent<Canvas>();
            return c == null ? null : c.worldCamera;
        }
        void Press(PointerEventData d, GameObject over)
        {
            d.eligibleForClick = true;
            d.delta = default(Vector2);
            d.dragging = false;
            d.pressPosition = d.position;
            d.pressEventCamera = CameraOf(over);
            var es = eventSystem;
            var sel = over == null ? null : over.GetComponentInParent<UI.Selectable>();
            if (es != null && (sel == null ? null : sel.gameObject) != es.currentSelectedGameObject) es.SetSelectedGameObject(null);
            var press = ExecuteEvents.ExecuteHierarchy(over, d, ExecuteEvents.pointerDownHandler)
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            float now = Time.unscaledTime;
            d.clickCount = press != null && press == d.lastPress && now - d.clickTime < 0.3f ? d.clickCount + 1 : 1;
            d.clickTime = now;
            d.pointerPress = press;
            d.rawPointerPress = over;
            d.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
        }
        void Drag(PointerEventData d, GameObject over)
        {
            if (d.pointerDrag == null) return;
            if (!d.dragging)
            {
                if (d.position == d.pressPosition && over == d.rawPointerPress) return;
                ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.beginDragHandler);
                d.dragging = true;
                d.eligibleForClick = false;
                if (d.pointerPress != null && d.pointerPress != d.pointerDrag)
                {
                    ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
                    d.pointerPress = d.rawPointerPress = null;
                }
            }
            ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.dragHandler);
        }
        void Release(PointerEventData d, GameObject over)
        {
            if (d.dragging && d.delta != default(Vector2)) ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.dragHandler);
            ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
            var click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (d.pointerPress != null && d.pointerPress == click && d.eligibleForClick)
                ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerClickHandler);
            else if (d.pointerDrag != null && d.dragging)
                ExecuteEvents.ExecuteHierarchy(over, d, ExecuteEvents.dropHandler);
            if (d.pointerPress != null) d.lastPress = d.pointerPress;
            d.eligibleForClick = false;
            d.pointerPress = d.rawPointerPress = null;
            if (d.pointerDrag != null && d.dragging) ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.endDragHandler);
            d.dragging = false;
            d.pointerDrag = null;
            Hover(d, over);
        }
        // Exit to the hovered objects that are not over or its parents, then enter to the new ones
        // (leaf first), as the pointer moves from one object to another.
        static void Hover(PointerEventData d, GameObject over)
        {
            if (over == d.pointerEnter && over != null) return;
            var chain = new List<GameObject>();
            for (var t = over == null ? null : over.transform; t != null; t = t.parent) chain.Add(t.gameObject);
            foreach (var g in d.hovered.ToArray())
                if (!chain.Contains(g)) { d.hovered.Remove(g); ExecuteEvents.Execute(g, d, ExecuteEvents.pointerExitHandler); }
            d.hovered.RemoveAll(g => g == null);
            d.pointerEnter = over;
            d.enterEventCamera = CameraOf(over);
            foreach (var g in chain)
                if (!d.hovered.Contains(g)) { d.hovered.Add(g); ExecuteEvents.Execute(g, d, ExecuteEvents.pointerEnterHandler); }
        }
    }

    public class StandaloneInputModule : PointerInputModule { }

    public class BaseRaycaster : UIBehaviour { }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, BeginDrag, EndDrag }

    // Calls its entries' events (persistent listeners get the PointerEventData as their argument).
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable] public class Entry { public EventTriggerType eventID; public TriggerEvent callback = new TriggerEvent(); }
        public List<Entry> triggers = new List<Entry>();

        // Host: wires target.method to the event of that type.
        public void AddPersistentListener(EventTriggerType id, Object target, string method)
        {
            var e = new Entry { eventID = id };
            triggers.Add(e);
            e.callback.AddPersistentListener(target, method);
        }
        void Run(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in triggers.ToArray()) if (e.eventID == id && e.callback != null) e.callback.Invoke(data);
        }
        public void OnPointerEnter(PointerEventData d) { Run(EventTriggerType.PointerEnter, d); }
        public void OnPointerExit(PointerEventData d) { Run(EventTriggerType.PointerExit, d); }
        public void OnPointerDown(PointerEventData d) { Run(EventTriggerType.PointerDown, d); }
        public void OnPointerUp(PointerEventData d) { Run(EventTriggerType.PointerUp, d); }
        public void OnPointerClick(PointerEventData d) { Run(EventTriggerType.PointerClick, d); }
        public void OnBeginDrag(PointerEventData d) { Run(EventTriggerType.BeginDrag, d); }
        public void OnDrag(PointerEventData d) { Run(EventTriggerType.Drag, d); }
        public void OnEndDrag(PointerEventData d) { Run(EventTriggerType.EndDrag, d); }
        public void OnDrop(PointerEventData d) { Run(EventTriggerType.Drop, d); }
    }
}
