// Stands in for the NGUI UI library: input delivery (UICamera, UIEventListener, UIButtonMessage,
// UIButtonScale, UIButtonOffset, UIButtonSound, UIInput). No device is read; a host drives input
// through UICamera.Touch, UICamera.Drag and UICamera.Type.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 lastPos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public float clickTime;
    }

    /// <summary>Layers whose objects receive this camera's events.</summary>
    public LayerMask eventReceiverMask = -1;

    static readonly List<UICamera> mList = new List<UICamera>();

    /// <summary>The touch being handled, set only while an event is delivered.</summary>
    public static MouseOrTouch currentTouch;
    public static int currentTouchID = -1;
    public static Camera currentCamera;
    public static RaycastHit lastHit;
    public static GameObject hoveredObject;
    public static GameObject selectedObject;

    void OnEnable() { if (!mList.Contains(this)) mList.Add(this); }
    void OnDisable() { mList.Remove(this); }

    /// <summary>The enabled UICamera whose receiver mask holds the layer, else the first enabled one.</summary>
    public static UICamera FindCameraForLayer(int layer)
    {
        foreach (UICamera c in mList)
            if (c != null && (c.eventReceiverMask.value & (1 << layer)) != 0) return c;
        foreach (UICamera c in mList) if (c != null) return c;
        return null;
    }

    /// <summary>Sends an NGUI event to every script on the object (no error when none handles it).</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Whether a touch reaches the object: NGUI's raycast skips an object whose collider is disabled,
    /// and gives the touch to the topmost collider. Without geometry, a window (an object on the outermost panel,
    /// or a screen, BaseWnd, such a window shows) whose root, or whose m_BlackMark, holds an enabled collider, or a
    /// screen over another screen, lies over the whole screen: it takes the touches of every window under it (those before it in the panel's order).</summary>
    public static bool Reaches(GameObject go) { return Hit(go) && !Covered(go); }

    static bool Hit(GameObject go) { return go != null && (go.collider == null || go.collider.enabled); }

    // Whether a covering window comes after the object (or after a window holding it) in its panel's order.
    static bool Covered(GameObject go)
    {
        Transform panel = null;
        for (Transform t = go.transform; t != null; t = t.parent) if (t.GetComponent<UIPanel>() != null) panel = t;
        for (Transform a = go.transform; panel != null && a != panel; a = a.parent)
            for (int i = a.GetSiblingIndex() + 1; i < a.parent.childCount; i++)
            {
                Transform s = a.parent.GetChild(i);
                if (!s.gameObject.activeSelf) continue;
                if ((s.parent == panel || s.GetComponent<BaseWnd>() != null) && Covers(s)) return true;
                if (s.parent == panel)   // the screens that window shows
                    foreach (Transform c in s) if (c.gameObject.activeSelf && c.GetComponent<BaseWnd>() != null && Covers(c)) return true;
            }
        return false;
    }

    static bool Covers(Transform window)
    {
        Transform mark = window.Find("m_BlackMark");
        return Solid(window) || mark != null && mark.gameObject.activeSelf && Solid(mark) || Stacked(window);
    }

    // A screen that MainScreenControll.LoadNextWnd opened over another screen, which it leaves active under it.
    static bool Stacked(Transform w) { return w.GetComponent<BaseWnd>() != null && w.parent.Cast<Transform>().Take(w.GetSiblingIndex()).Any(s => s.gameObject.activeSelf && s.GetComponent<BaseWnd>() != null); }

    static bool Solid(Transform t) { return t.collider != null && t.collider.enabled; }

    /// <summary>A tap on the object: OnPress(true), OnPress(false), OnRelease, then OnClick, as a touch would deliver them.</summary>
    public static void Touch(GameObject target)
    {
        if (!Reaches(target)) return;
        UICamera cam = FindCameraForLayer(target.layer);
        currentCamera = cam != null ? cam.GetComponent<Camera>() : Camera.main;
        Vector2 pos = ScreenPos(target);
        currentTouch = new MouseOrTouch { pos = pos, lastPos = pos, current = target, pressed = target, clickTime = Time.realtimeSinceStartup };
        currentTouchID = -1;
        Over(target);
        Notify(target, "OnPress", true);
        selectedObject = target;
        Notify(target, "OnPress", false);
        Notify(target, "OnRelease", null);   // the game's widgets end a long press on it (HeroSet, ItemSet, PhotoSet)
        Notify(target, "OnClick", null);
        currentTouch = null;
    }

    /// <summary>A drag from source onto target: OnPress(true) on the source, OnDrag(delta) as the touch
    /// reaches the target, OnDrop(source) on the target, then OnPress(false) on the source. The touch starts
    /// on what lies on top; it ends on the target named, under a cover or not.</summary>
    public static void Drag(GameObject source, GameObject target)
    {
        if (!Reaches(source) || !Hit(target)) return;
        UICamera cam = FindCameraForLayer(source.layer);
        currentCamera = cam != null ? cam.GetComponent<Camera>() : Camera.main;
        Vector2 from = ScreenPos(source), to = ScreenPos(target);
        currentTouch = new MouseOrTouch { pos = from, lastPos = from, current = source, pressed = source, clickTime = Time.realtimeSinceStartup };
        currentTouchID = -1;
        Over(source);
        Notify(source, "OnPress", true);
        selectedObject = source;
        currentTouch.pos = to;
        currentTouch.delta = currentTouch.totalDelta = to - from;
        currentTouch.current = target;
        currentTouch.dragged = source;
        Over(target);
        Notify(source, "OnDrag", currentTouch.delta);
        Notify(target, "OnDrop", source);
        Notify(source, "OnPress", false);
        currentTouch = null;
    }

    static Vector2 ScreenPos(GameObject go)
    {
        return currentCamera != null ? (Vector2)currentCamera.WorldToScreenPoint(go.transform.position) : Vector2.zero;
    }

    // The touch is over the object: the hit-tests (lastHit, a collider's Raycast) find it.
    static void Over(GameObject go)
    {
        hoveredObject = go;
        lastHit = new RaycastHit { collider = go.collider, point = go.transform.position };
        Physics.pointed = go;
    }

    /// <summary>Selects the object's UIInput, types the text into it and submits it.</summary>
    public static void Type(GameObject target, string text)
    {
        if (target == null) return;
        UIInput input = target.GetComponent<UIInput>();
        if (input == null) input = target.GetComponentInChildren<UIInput>();
        if (input == null) return;
        selectedObject = input.gameObject;
        input.text = text;
        input.Submit();
    }
}

/// <summary>Forwards a touch on its object to delegates.</summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : go.AddComponent<UIEventListener>();
    }
}

/// <summary>On a touch, calls functionName on target (its own object when none), passing the button's object.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

    public GameObject target;   // a serialized field, so a prefab's target survives Instantiate
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren;

    void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
    void OnDoubleClick() { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }
    void OnHover(bool isOver) { if (enabled && trigger == (isOver ? Trigger.OnMouseOver : Trigger.OnMouseOut)) Send(); }
    void OnPress(bool isPressed) { if (enabled && trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send(); }

    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        GameObject go = target != null ? target : gameObject;
        if (includeChildren)
            foreach (Transform t in go.GetComponentsInChildren<Transform>()) t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        else
            go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>Scales the button while it is pressed.</summary>
public class UIButtonScale : MonoBehaviour
{
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
    Vector3 mScale;
    bool mStarted;

    void OnPress(bool isPressed)
    {
        if (!enabled) return;
        if (!mStarted) { mStarted = true; mScale = transform.localScale; }
        transform.localScale = isPressed ? Vector3.Scale(mScale, pressed) : mScale;
    }
}

/// <summary>Shifts the button while it is pressed.</summary>
public class UIButtonOffset : MonoBehaviour
{
    public Vector3 pressed = new Vector3(2f, -2f, 0f);
    Vector3 mPos;
    bool mStarted;

    void OnPress(bool isPressed)
    {
        if (!enabled) return;
        if (!mStarted) { mStarted = true; mPos = transform.localPosition; }
        transform.localPosition = isPressed ? mPos + pressed : mPos;
    }
}

/// <summary>Plays its clip on a touch event.</summary>
public class UIButtonSound : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease }

    public AudioClip audioClip;
    public Trigger trigger = Trigger.OnClick;
    public float volume = 1f;

    void OnClick() { if (enabled && trigger == Trigger.OnClick) NGUITools.PlaySound(audioClip, volume); }
    void OnPress(bool isPressed) { if (enabled && trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) NGUITools.PlaySound(audioClip, volume); }
}

/// <summary>A text field: holds the typed text, shows it (or defaultText when empty) on its label, and submits it.</summary>
public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public UILabel label;
    public int maxChars;
    [SerializeField] string mDefaultText = "";
    public string defaultText { get { return mDefaultText; } set { mDefaultText = value; if (mText.Length == 0) text = mText; } }
    public string functionName = "OnSubmit";
    public GameObject eventReceiver { get; set; }
    public System.Action<string> onSubmit;

    string mText = "";

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
            if (label != null) label.text = mText.Length > 0 ? mText : defaultText;
        }
    }

    public bool selected
    {
        get { return UICamera.selectedObject == gameObject; }
        set { if (value) UICamera.selectedObject = gameObject; else if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null; }
    }

    /// <summary>Hands the text to onSubmit and to functionName on eventReceiver (this object when none).</summary>
    public void Submit()
    {
        current = this;
        if (onSubmit != null) onSubmit(mText);
        GameObject go = eventReceiver != null ? eventReceiver : gameObject;
        if (!string.IsNullOrEmpty(functionName)) go.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
        current = null;
    }
}
