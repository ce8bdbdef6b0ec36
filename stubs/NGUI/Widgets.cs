// Replacement for the NGUI members the scripts call: widgets, labels, sprites, root, panel,
// scroll view, grid, inputs, camera and the drag-and-drop flags the game added to NGUI.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public virtual float alpha { get; set; } = 1f;
    public int width { get; set; } = 100;
    public int height { get; set; } = 100;

    /// <summary>Stretches the widget over the target (a widget, or a root's whole screen), offset by the four edges.</summary>
    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        UIWidget widget = go.GetComponent<UIWidget>();
        UIRoot root = go.GetComponent<UIRoot>();
        if (widget != null)
        {
            width = widget.width - left + right;
            height = widget.height - bottom + top;
        }
        else if (root != null)
        {
            width = root.activeHeight * Screen.width / Screen.height - left + right;
            height = root.activeHeight - bottom + top;
        }
    }
}

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    public string text { get; set; } = "";
    public Overflow overflowMethod { get; set; }
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; }
}

/// <summary>Flexible roots take the screen height within their limits; fixed roots keep manualHeight.</summary>
public class UIRoot : MonoBehaviour
{
    public enum Scaling { Flexible, FixedSize }

    public Scaling scalingStyle;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    public int activeHeight
    {
        get
        {
            if (scalingStyle == Scaling.FixedSize)
                return manualHeight;
            return Math.Max(minimumHeight, Math.Min(maximumHeight, Screen.height));
        }
    }
}

public class UIPanel : MonoBehaviour
{
    public float height { get; private set; }
}

/// <summary>
/// Scrolls its content vertically by moving itself from the place it woke at; its bounds enclose
/// the widgets under it.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    public static bool scrollActive;

    private Vector3 startPosition;

    void Awake()
    {
        startPosition = transform.localPosition;
    }

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    public virtual Bounds bounds
    {
        get
        {
            float top = float.MinValue, bottom = float.MaxValue, left = float.MaxValue, right = float.MinValue;
            var widgets = new System.Collections.Generic.List<UIWidget>();
            CollectWidgets(transform, widgets);
            foreach (UIWidget widget in widgets)
            {
                Vector3 p = widget.transform.position - transform.position;
                top = Math.Max(top, p.y + widget.height / 2f);
                bottom = Math.Min(bottom, p.y - widget.height / 2f);
                left = Math.Min(left, p.x - widget.width / 2f);
                right = Math.Max(right, p.x + widget.width / 2f);
            }
            if (top < bottom)
                return new Bounds();
            return new Bounds(new Vector3((left + right) / 2f, (top + bottom) / 2f, 0), new Vector3(right - left, top - bottom, 0));
        }
    }

    private static void CollectWidgets(Transform parent, System.Collections.Generic.List<UIWidget> widgets)
    {
        foreach (Transform child in parent)
        {
            UIWidget widget = child.GetComponent<UIWidget>();
            if (widget != null)
                widgets.Add(widget);
            CollectWidgets(child, widgets);
        }
    }

    public void ResetPosition()
    {
        SetDragAmount(0f, 0f, false);
    }

    /// <summary>0 shows the top of the content, 1 its bottom.</summary>
    public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        float overflow = Math.Max(0f, bounds.size.y - (panel != null ? panel.height : 0f));
        transform.localPosition = new Vector3(startPosition.x, startPosition.y + y * overflow, startPosition.z);
    }
}

/// <summary>Lays its active children out in cells, in child order.</summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;

    public virtual void Reposition()
    {
        int index = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf)
                continue;
            int line = maxPerLine > 0 ? index / maxPerLine : 0;
            int place = maxPerLine > 0 ? index % maxPerLine : index;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * place, -cellHeight * line, child.localPosition.z)
                : new Vector3(cellWidth * line, -cellHeight * place, child.localPosition.z);
            index++;
        }
    }
}

public class UIInput : MonoBehaviour
{
    public string value { get; set; } = "";
    public bool isSelected { get; set; }
}

/// <summary>A choice of values; choosing another one runs onChange.</summary>
public class UIPopupList : MonoBehaviour
{
    public System.Collections.Generic.List<EventDelegate> onChange = new System.Collections.Generic.List<EventDelegate>();
    private string selected;

    public string value
    {
        get { return selected; }
        set
        {
            if (selected != value)
            {
                selected = value;
                EventDelegate.Execute(onChange);
            }
        }
    }
}

public class UICamera : MonoBehaviour
{
    /// <summary>The object under the pointer; the host sets it on a click.</summary>
    public static GameObject hoveredObject { get; set; }
}

public class UIDragDropItem : MonoBehaviour
{
    public static bool disabled;
    public static bool itemActive;
    public static bool stillReturn;
}
