// Stands in for the NGUI UI library: widget types (UIWidget, UILabel, UISprite, UITexture, UIAtlas,
// UIFont, UIScreen, UISpriteAnimation). Nothing is drawn; widgets hold what the game sets on them.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mDepth;
    protected Material mMat;

    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Transform cachedTransform { get { return transform; } }

    /// <summary>Shown as the screen print sees it: active, enabled and not fully transparent.</summary>
    public bool visible { get { return gameObject.activeInHierarchy && enabled && alpha > 0f; } }

    /// <summary>Changing the pivot moves the transform so the widget's content stays where it was.</summary>
    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot == value) return;
            Vector2 size = relativeSize;
            Vector3 before = cachedTransform.TransformPoint(Vector2.Scale(pivotOffset, size));
            mPivot = value;
            Vector3 after = cachedTransform.TransformPoint(Vector2.Scale(pivotOffset, size));
            cachedTransform.position += before - after;
        }
    }

    /// <summary>Top-left corner relative to the pivot, in units of relativeSize (x grows right, y grows up).</summary>
    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)mPivot;
            return new Vector2(-(p % 3) * 0.5f, (p / 3) * 0.5f);
        }
    }

    /// <summary>Size in local units; the transform's scale turns it into pixels.</summary>
    public virtual Vector2 relativeSize { get { return Vector2.one; } }
    public virtual Material material { get { return mMat; } set { mMat = value; } }
    public virtual Texture mainTexture { get { Material m = material; return m != null ? m.mainTexture : null; } set { } }
    public virtual void MakePixelPerfect() { }
}

/// <summary>Background widget referenced by name only.</summary>
public class UIScreen : UIWidget { }

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    public int m_nStringID;
    public Vector2 m_Gap;

    public string text { get { return mText; } set { mText = value ?? ""; } }

    /// <summary>x = widest line (a wide character counts 1, a narrow one 0.5), y = line count.</summary>
    public override Vector2 relativeSize
    {
        get
        {
            if (string.IsNullOrEmpty(mText)) return Vector2.one;
            string[] lines = mText.Split('\n');
            float width = 0f;
            foreach (string line in lines)
            {
                float w = 0f;
                foreach (char c in line) w += c < 0x100 ? 0.5f : 1f;
                width = Mathf.Max(width, w);
            }
            return new Vector2(Mathf.Max(width, 1f), lines.Length);
        }
    }
}

public class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Inner, Book }

    public UIAtlas atlas = UIAtlas.Blank;   // as in a prefab, a sprite has an atlas (a blank one: art is not shipped)
    [SerializeField] string mSpriteName = "";
    public Type type;
    public bool invert;
    public Rect outerUV = new Rect(0f, 0f, 1f, 1f);
    public Rect innerUV = new Rect(0f, 0f, 1f, 1f);
    public float Radius;
    public Vector3 Bend;
    float mFillAmount = 1f;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
    public override Material material { get { return mMat != null ? mMat : (atlas != null ? atlas.spriteMaterial : null); } set { mMat = value; } }

    /// <summary>Recomputes the UV rects from the atlas sprite and texture size.</summary>
    public void UpdateUVs(bool force)
    {
        UIAtlas.Sprite sp = atlas != null ? atlas.GetSprite(mSpriteName) : null;
        Texture tex = atlas != null ? atlas.texture : null;
        if (sp == null || tex == null || tex.width == 0 || tex.height == 0) return;
        outerUV = ToUV(sp.outer, tex);
        innerUV = ToUV(sp.inner, tex);
    }

    static Rect ToUV(Rect r, Texture tex)
    {
        return new Rect(r.xMin / tex.width, 1f - r.yMax / tex.height, r.width / tex.width, r.height / tex.height);
    }

    /// <summary>Scales the sprite to its pixel size in the atlas (kept as is when the atlas lacks it).</summary>
    public override void MakePixelPerfect()
    {
        UIAtlas.Sprite sp = atlas != null ? atlas.GetSprite(mSpriteName) : null;
        if (sp == null || type == Type.Sliced || type == Type.Tiled) return;
        Rect r = type == Type.Inner ? sp.inner : sp.outer;
        cachedTransform.localScale = new Vector3(Mathf.RoundToInt(r.width), Mathf.RoundToInt(r.height), 1f);
    }
}

public class UITexture : UIWidget
{
    Shader mShader;
    Texture mTexture;
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

    public Shader shader
    {
        get { return mShader != null ? mShader : (mMat != null ? mMat.shader : null); }
        set { mShader = value; if (mMat != null) mMat.shader = value; }
    }
    public override Texture mainTexture { get { return mTexture != null ? mTexture : base.mainTexture; } set { mTexture = value; } }
    // With no art, the texture draws with a blank material of its shader.
    public override Material material { get { return mMat ?? (mMat = new Material(mShader)); } set { mMat = value; } }
}

public class UIAtlas : MonoBehaviour
{
    [System.Serializable]
    public class Sprite
    {
        public string name = "";
        public Rect outer = new Rect(0f, 0f, 1f, 1f);
        public Rect inner = new Rect(0f, 0f, 1f, 1f);
        public float paddingLeft, paddingRight, paddingTop, paddingBottom;
    }

    public Material spriteMaterial;
    public List<Sprite> spriteList = new List<Sprite>();

    static UIAtlas mBlank;
    /// <summary>An atlas with no sprites, on a hidden object of its own.</summary>
    public static UIAtlas Blank
    {
        get
        {
            if (mBlank == null) { var go = new GameObject("Blank atlas"); go.SetActive(false); mBlank = go.AddComponent<UIAtlas>(); }
            return mBlank;
        }
    }

    public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }

    /// <summary>The named sprite, or null when the atlas has none by that name.</summary>
    public Sprite GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (Sprite s in spriteList) if (s.name == name) return s;
        return null;
    }
}

public class UIFont : MonoBehaviour
{
    public UIFont replacement { get; set; }
}

/// <summary>Steps the sibling UISprite through the atlas sprites named namePrefix*, in name order.</summary>
[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour
{
    public string namePrefix = "";
    public int framesPerSecond = 30;
    public bool loop = true;

    UISprite mSprite;
    readonly List<string> mNames = new List<string>();
    string mListedPrefix;
    float mDelta;
    int mIndex;
    int mLast = -1;

    public int frames { get { Rebuild(); return mNames.Count; } }

    /// <summary>Shows frame 'frame' (1-based) and lets play run no further than frame 'last'.</summary>
    public void Cut(int frame, int last)
    {
        Rebuild();
        if (mNames.Count == 0) return;
        mIndex = Mathf.Clamp(frame - 1, 0, mNames.Count - 1);
        mLast = Mathf.Clamp(last - 1, 0, mNames.Count - 1);
        Show();
    }

    void OnEnable()
    {
        // A stopped non-looping animation starts over when it is enabled again.
        if (mLast >= 0 && mIndex >= mLast) { mIndex = 0; Show(); }
        mLast = -1;
        mDelta = 0f;
    }

    void Rebuild()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        if (mListedPrefix == namePrefix) return;
        mListedPrefix = namePrefix;
        mNames.Clear();
        mIndex = 0;
        if (mSprite == null || mSprite.atlas == null) return;
        foreach (UIAtlas.Sprite s in mSprite.atlas.spriteList)
            if (string.IsNullOrEmpty(namePrefix) || s.name.StartsWith(namePrefix)) mNames.Add(s.name);
        mNames.Sort(System.StringComparer.Ordinal);
    }

    void Show() { if (mSprite != null && mIndex < mNames.Count) mSprite.spriteName = mNames[mIndex]; }

    void Update()
    {
        Rebuild();
        if (mNames.Count < 2 || framesPerSecond <= 0) return;
        mDelta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        while (mDelta >= rate)
        {
            mDelta -= rate;
            int end = mLast >= 0 ? mLast : mNames.Count - 1;
            if (mIndex >= end)
            {
                if (!loop) { enabled = false; return; }
                mIndex = 0;
            }
            else mIndex++;
            Show();
        }
    }
}
