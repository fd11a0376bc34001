// Stand-in for the NGUI user-interface library (not the library): the widgets keep their state
// (texts, sprite names, values, handlers) and nothing is drawn; UIHost reads and drives them.
using System.Collections.Generic;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;
}

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
}

public class UIPanel : MonoBehaviour { }

public class UIProgressBar : MonoBehaviour
{
    public float value;
}

public class UIScrollView : MonoBehaviour
{
    public UIProgressBar verticalScrollBar;
}

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }
}

/// <summary>
/// A check box; toggles that share a group number other than 0 are exclusive, as radio buttons.
/// </summary>
public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> _all = new List<UIToggle>();

    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] bool _value;

    public bool value
    {
        get { return _value; }
        set
        {
            if (_value == value)
                return;
            if (value && group != 0)
            {
                foreach (var other in _all.ToArray())
                {
                    if (other != this && other.group == group)
                        other.value = false;
                }
            }
            _value = value;
            EventDelegate.Execute(onChange);
        }
    }

    void Awake() { _all.Add(this); }
    void OnDestroy() { _all.Remove(this); }
}

/// <summary>A text field; the typed value shows in its label.</summary>
public class UIInput : MonoBehaviour
{
    public UILabel label;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    public string value
    {
        get { return label.text; }
        set
        {
            label.text = value;
            EventDelegate.Execute(onChange);
        }
    }
}

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback _callback;

    EventDelegate(Callback callback) { _callback = callback; }

    public static void Add(List<EventDelegate> list, Callback callback)
    {
        if (!list.Exists(d => d._callback == callback))
            list.Add(new EventDelegate(callback));
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        return list.RemoveAll(d => d._callback == callback) > 0;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var d in list.ToArray())
            d._callback();
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        return Engine.Instantiate(prefab, parent);
    }
}

/// <summary>
/// The host's hands and eyes on the interface: a click, typing, and what the screen shows.
/// </summary>
public static class UIHost
{
    public static GameObject Find(string path)
    {
        var go = Engine.Find(path);
        if (go == null)
            throw new KeyNotFoundException("No object at " + path);
        return go;
    }

    /// <summary>A click on the button or toggle at the path; an inactive one takes no click.</summary>
    public static void Click(string path)
    {
        var go = Find(path);
        if (!go.activeInHierarchy)
            throw new System.InvalidOperationException(path + " is not shown");
        var toggle = go.GetComponent<UIToggle>();
        var listener = go.GetComponent<UIEventListener>();
        if (toggle != null)
            toggle.value = toggle.group != 0 || !toggle.value;
        else if (listener != null && listener.onClick != null)
            listener.onClick(go);
        else
            throw new System.InvalidOperationException(path + " has no click handler");
    }

    public static void Type(string path, string text)
    {
        var go = Find(path);
        var input = go.GetComponent<UIInput>();
        if (input != null)
            input.value = text;
        else
            go.GetComponent<UILabel>().text = text;
    }

    /// <summary>Every shown label as "path: text" and sprite as "path: [name]", under the path.</summary>
    public static List<string> Show(string path = null)
    {
        var lines = new List<string>();
        var tops = path == null ? Engine.Roots : new List<GameObject> { Find(path) };
        foreach (var top in tops)
        {
            foreach (var widget in top.GetComponentsInChildren<UIWidget>())
            {
                if (widget is UILabel label)
                    lines.Add(Engine.PathOf(label.gameObject) + ": " + label.text);
                else if (widget is UISprite sprite)
                    lines.Add(Engine.PathOf(sprite.gameObject) + ": [" + sprite.spriteName + "]");
            }
        }
        return lines;
    }
}
