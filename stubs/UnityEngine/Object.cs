// Stand-in for the Unity engine's object model: Object (fake-null, Destroy, Instantiate),
// GameObject, Component, Behaviour, MonoBehaviour, Transform and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string _name;
        public virtual string name { get { return _name; } set { _name = value; } }
        public int GetInstanceID() { return id; }
        public override string ToString() { return name; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a)) return IsNull(b);
            return !IsNull(b) && ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && destroyed); }
        public override int GetHashCode() { return id; }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t <= 0) Engine.pendingDestroy.Add(obj);
            else Engine.Schedule(t, () => Destroy(obj));
        }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj is Component c ? c.gameObject : obj as GameObject;
            // Unity only keeps a root GameObject and, for a child, warns and keeps nothing; this
            // stub instead marks the root of the object's hierarchy, so the whole tree survives a
            // scene load.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, null, null); }
        /// <summary>
        /// The worldStays argument is ignored here, unlike Unity, where it chooses whether the copy
        /// keeps its world or its local placement under the parent.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldStays) where T : Object { return (T)Engine.Clone(original, parent, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, null, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, position, rotation); }
        public static Object Instantiate(Object original) { return Engine.Clone(original, null, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, null, position, rotation); }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelfValue = true, keep, asset;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            asset = Engine.buildingAsset;
            bool rect = types.Contains(typeof(RectTransform));
            transform = rect ? new RectTransform() : new Transform();
            Attach(transform);
            if (!asset) Engine.objects.Add(this);
            foreach (var t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && !asset && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }

        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t);
            Attach(c);
            Engine.Added(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public T GetComponent<T>() { return transform.GetComponent<T>(); }
        public Component GetComponent(Type t) { return transform.GetComponent(t); }
        public Component GetComponent(string t) { return components.FirstOrDefault(c => c.GetType().Name == t); }
        public T[] GetComponents<T>() { return transform.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return transform.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }
        public void SendMessage(string method, object value = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) { transform.SendMessage(method, value, o); }
        public void SendMessage(string method, SendMessageOptions o) { transform.SendMessage(method, null, o); }
        public void BroadcastMessage(string method, object value = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) { transform.BroadcastMessage(method, value, o); }
        public bool CompareTag(string t) { return tag == t; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string t) { return gameObject.tag == t; }

        public T GetComponent<T>() { foreach (var c in gameObject.components) if (c is T t && !c.destroyed) return t; return default(T); }
        public Component GetComponent(Type type) { return gameObject.components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T[] GetComponents<T>() { return gameObject.components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, bool inactive, List<T> list)
        {
            if (!inactive && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.GetComponents<T>());
            foreach (var ch in t.children.ToArray()) Collect(ch, inactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent) { var c = t.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }
        /// <summary>
        /// The options argument is ignored in this stub: a missing receiver never logs an error,
        /// unlike Unity, where RequireReceiver does.
        /// </summary>
        public void SendMessage(string method, object value = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
        {
            foreach (var c in gameObject.components.ToArray())
                if (c is MonoBehaviour mb) Engine.Call(mb, method, value);
        }
        public void BroadcastMessage(string method, object value = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
        {
            if (!gameObject.activeInHierarchy) return;
            SendMessage(method, value, o);
            foreach (var ch in transform.children.ToArray()) ch.BroadcastMessage(method, value, o);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.awoken)
                    Engine.Call(mb, value ? "OnEnable" : "OnDisable", null);
            }
        }
        public bool isActiveAndEnabled { get { return enabledValue && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string method, object value = null)
        {
            var r = Engine.Call(this, method, value) as IEnumerator;
            return r == null ? null : Engine.StartCoroutine(this, r, method);
        }
        public void StopCoroutine(Coroutine c) { if (c != null) c.stopped = true; }
        public void StopCoroutine(IEnumerator r) { foreach (var c in coroutines) if (c.stack.Count > 0 && c.stack.First() == r) c.stopped = true; }
        public void StopCoroutine(string method) { foreach (var c in coroutines) if (c.method == method) c.stopped = true; }
        public void StopAllCoroutines() { foreach (var c in coroutines) c.stopped = true; }
        public void Invoke(string method, float time) { Engine.Schedule(time, () => { if (this) Engine.Call(this, method, null); }, this, method); }
        public void InvokeRepeating(string method, float time, float rate)
        {
            Engine.Schedule(time, () => { if (this) { Engine.Call(this, method, null); InvokeRepeating(method, rate, rate); } }, this, method);
        }
        public void CancelInvoke() { Engine.timers.RemoveAll(t => t.owner == this); }
        public void CancelInvoke(string method) { Engine.timers.RemoveAll(t => t.owner == this && t.method == method); }
        public bool IsInvoking(string method) { return Engine.timers.Any(t => t.owner == this && t.method == method); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition, localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return parentValue; } set { SetParent(value); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        /// <summary>
        /// Only the world position is kept here when worldPositionStays is true; Unity also keeps
        /// world rotation and scale.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            bool was = gameObject.activeInHierarchy;
            if (parentValue != null) parentValue.children.Remove(this);
            parentValue = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) position = world;
            if (was != gameObject.activeInHierarchy) Engine.ActivationChanged(gameObject, !was);
        }
        public Transform root { get { var t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
        public Transform FindChild(string n) { return children.FirstOrDefault(c => c.name == n); }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/')) { t = t.FindChild(part); if (t == null) return null; }
            return t;
        }
        public int GetSiblingIndex() { return parentValue == null ? 0 : parentValue.children.IndexOf(this); }
        public void SetSiblingIndex(int i)
        {
            if (parentValue == null) return;
            parentValue.children.Remove(this);
            parentValue.children.Insert(Math.Max(0, Math.Min(i, parentValue.children.Count)), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 lossyScale
        {
            get { var s = parentValue == null ? Vector3.one : parentValue.lossyScale; return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z); }
        }
        /// <summary>
        /// Only the parent chain's scale and position apply here, and rotation is left out; Unity's
        /// TransformPoint also rotates the point, so the results differ for any rotated ancestor.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            var s = lossyScale;
            return position + new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale; var d = p - position;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }
        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
            set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }
        public Quaternion rotation
        {
            // World rotation here is the sum of the Euler angles along the chain, not Unity's
            // quaternion product, so the two agree only for rotations about a single axis.
            get { return parentValue == null ? localRotation : Quaternion.Euler(parentValue.rotation.eulerAngles + localRotation.eulerAngles); }
            set { localRotation = parentValue == null ? value : Quaternion.Euler(value.eulerAngles - parentValue.rotation.eulerAngles); }
        }
        public void Translate(Vector3 d) { position += d; }
        public void Translate(float x, float y, float z) { position += new Vector3(x, y, z); }
        public void Rotate(Vector3 e) { localEulerAngles += e; }
        public void Rotate(float x, float y, float z) { localEulerAngles += new Vector3(x, y, z); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100), anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// This equals localPosition, unlike Unity, where anchoredPosition is measured from the
        /// anchor reference point and depends on the anchors and the pivot.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        /// <summary>
        /// Only sizeDelta and pivot are used; Unity's rect also depends on the parent size whenever
        /// anchorMin and anchorMax differ.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
