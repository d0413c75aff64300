// Stands in for the NGUI UI library: panels and scrolling containers (UIPanel, UIDraggablePanel,
// UIDragPanelContents, UIScrollBar, UITable).
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public enum Clipping { None, HardClip, AlphaClip, SoftClip }

    public Clipping clipping = Clipping.None;
    /// <summary>Clip area in the panel's local space: x, y = centre, z, w = width, height.</summary>
    public Vector4 clipRange;
    public Vector2 clipSoftness;

    /// <summary>True while the panel clips, so its contents can fall outside the view.</summary>
    public bool CheckVisibility { get { return clipping != Clipping.None; } }

    /// <summary>Whether a world position lies inside the clip area (always true without clipping).</summary>
    public bool IsVisible(Vector3 worldPos)
    {
        if (!CheckVisibility || clipRange.z <= 0f || clipRange.w <= 0f) return true;
        Vector3 p = transform.InverseTransformPoint(worldPos);
        return Mathf.Abs(p.x - clipRange.x) <= clipRange.z * 0.5f && Mathf.Abs(p.y - clipRange.y) <= clipRange.w * 0.5f;
    }

    /// <summary>Whether any corner of the widget lies inside the clip area.</summary>
    public bool IsVisible(UIWidget w)
    {
        if (!CheckVisibility) return true;
        Vector2 size = w.relativeSize;
        Vector2 tl = Vector2.Scale(w.pivotOffset, size);
        Transform t = w.cachedTransform;
        return IsVisible(t.TransformPoint(tl)) || IsVisible(t.TransformPoint(new Vector3(tl.x + size.x, tl.y, 0f)))
            || IsVisible(t.TransformPoint(new Vector3(tl.x, tl.y - size.y, 0f))) || IsVisible(t.TransformPoint(new Vector3(tl.x + size.x, tl.y - size.y, 0f)));
    }

    /// <summary>Rebuilds the draw data; nothing is drawn here.</summary>
    public void Refresh() { }

    /// <summary>The panel that holds this transform, added to the top object when there is none.</summary>
    public static UIPanel Find(Transform trans)
    {
        Transform top = trans;
        for (Transform t = trans; t != null; t = t.parent)
        {
            UIPanel p = t.GetComponent<UIPanel>();
            if (p != null) return p;
            top = t;
        }
        return top != null ? top.gameObject.AddComponent<UIPanel>() : null;
    }
}

/// <summary>A clipped panel scrolled by dragging; ResetPosition scrolls back to where it started.</summary>
[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
    UIPanel mPanel;
    Vector3 mStartPos;
    Vector2 mStartClip;
    bool mRecorded;

    void Awake() { Record(); }

    void Record()
    {
        if (mRecorded) return;
        mRecorded = true;
        mPanel = GetComponent<UIPanel>();
        mStartPos = transform.localPosition;
        if (mPanel != null) mStartClip = new Vector2(mPanel.clipRange.x, mPanel.clipRange.y);
    }

    public void ResetPosition()
    {
        Record();
        transform.localPosition = mStartPos;
        if (mPanel != null) mPanel.clipRange = new Vector4(mStartClip.x, mStartClip.y, mPanel.clipRange.z, mPanel.clipRange.w);
    }
}

public class UIDragPanelContents : MonoBehaviour { }

public class UIScrollBar : MonoBehaviour { }

/// <summary>Lays its active children out in rows of 'columns' (one column when 0), each cell sized by its widgets.</summary>
public class UITable : MonoBehaviour
{
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool sorted;
    public bool hideInactive = true;
    public bool repositionNow;

    void Start() { Reposition(); }

    void LateUpdate()
    {
        if (repositionNow) { repositionNow = false; Reposition(); }
    }

    public void Reposition()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform c = transform.GetChild(i);
            if (!hideInactive || c.gameObject.activeSelf) children.Add(c);
        }
        if (sorted) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

        int perRow = columns > 0 ? columns : 1;
        float y = 0f;
        for (int row = 0; row * perRow < children.Count; row++)
        {
            float x = 0f, rowHeight = 0f;
            for (int col = 0; col < perRow && row * perRow + col < children.Count; col++)
            {
                Transform c = children[row * perRow + col];
                Vector2 size = CellSize(c);
                c.localPosition = new Vector3(x + padding.x, -y - padding.y, c.localPosition.z);
                x += size.x + padding.x * 2f;
                rowHeight = Mathf.Max(rowHeight, size.y);
            }
            y += rowHeight + padding.y * 2f;
        }
    }

    static Vector2 CellSize(Transform t)
    {
        Vector2 size = Vector2.zero;
        foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>())
        {
            Vector3 s = w.cachedTransform.localScale;
            Vector2 r = w.relativeSize;
            size = Vector2.Max(size, new Vector2(r.x * s.x, r.y * s.y));
        }
        return size;
    }
}
