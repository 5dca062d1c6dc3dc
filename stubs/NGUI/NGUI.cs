// Stand-in for NGUI, the UI library the game is written with: sprites, labels, toggles and the event
// listener, with only the members that are called. Events arrive as messages (OnClick, OnPress, ...).
using System.Collections.Generic;
using UnityEngine;

public class UISprite : MonoBehaviour {
    public string spriteName;
    public float alpha = 1;
    public int width, height;
}

public class UILabel : MonoBehaviour {
    public string text;
}

/// <summary>Only the point of the last touch, in screen pixels.</summary>
public class UICamera : MonoBehaviour {
    public static Vector2 lastEventPosition;
}

public class EventDelegate {
    public delegate void Callback();
    Callback callback;
    public EventDelegate(Callback call) { callback = call; }
    public void Execute() { callback(); }
}

/// <summary>A change of value runs onChange with current set to this toggle; a click flips it.</summary>
public class UIToggle : MonoBehaviour {
    public static UIToggle current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool on;
    public bool value {
        get { return on; }
        set {
            if (on == value) return;
            on = value;
            UIToggle last = current;
            current = this;
            foreach (EventDelegate d in onChange) d.Execute();
            current = last;
        }
    }
    void OnClick() { value = !value; }
}

public class UIEventListener : MonoBehaviour {
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public VoidDelegate onClick, onDoubleClick, onDragStart;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;

    public static UIEventListener Get(GameObject go) {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : go.AddComponent<UIEventListener>();
    }
    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
}
