/*
 * Shows one hero card with a background, portrait, element icon, rank stars and a "NO." index, and
 * passes clicks on to m_ClickFunc. All cards share one static atlas that is loaded on first use.
 * SetData stores the hero and the index so Refresh can redraw from them. Clone adds a disabled
 * second component on the same object that points to the same widgets.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

public class BookDataSet : MonoBehaviour 
{
    public delegate void Click(BookDataSet NowHero);

    public UISprite m_Background;

    public UISprite m_Photo;

    public UISprite[] m_Stars = new UISprite[6];

    public UISprite m_Element;

    public UILabel m_Value;

    public UIDragPanelContents m_DragContent;

    public Vector3 m_LocalCenter;

    public DB_HERO_DATA m_HeroData = null;

    public BookDataSet.Click m_ClickFunc;

    private int m_Count;

    /// <summary>
    /// Static, so it is loaded once and shared by every card.
    /// </summary>
    private static UIAtlas m_HeroAtlas = null;

    public Vector3 Center
    {
        set
        {
            m_LocalCenter = value;
        }
        get
        {
            return m_LocalCenter;
        }
    }

    public BookDataSet Clone()
    {
        // The copy shares the widget references, including the same m_Stars array object, so
        // changes made through either component show on the same widgets.
        BookDataSet Hero = gameObject.AddComponent<BookDataSet>();

        Hero.m_Background = m_Background;
        Hero.m_Photo = m_Photo;
        Hero.m_Stars = m_Stars;
        Hero.m_Element = m_Element;
        Hero.m_Value = m_Value;
        Hero.m_DragContent = m_DragContent;

        // Left disabled, so the enabled check in OnClick keeps the copy from firing callbacks.
        Hero.enabled = false;

        return Hero;
    }

    public void Refresh()
    {
        SetData(m_HeroData, m_Count);
    }

    public void SetData(DB_HERO_DATA heroData, int Count)
    {
        // A null hero leaves the card showing whatever it showed before.
        if (heroData == null)
        {
            return;
        }

        m_HeroData = heroData;

        if (m_HeroAtlas == null)
        {
            m_HeroAtlas = GData.dataLoadManager.LoadObject("Data/icon1/icon1").GetComponent<UIAtlas>();
        }

        if (m_Background)
        {
            m_Background.atlas = m_HeroAtlas;
            m_Background.spriteName = "1092";
            m_Background.MakePixelPerfect();
        }

        if (m_Photo)
        {
            m_Photo.atlas = m_HeroAtlas;

            // 截图裁剪吃掉了sprite的一侧边缘,为了对齐英雄名,增加修正
            UIAtlas.Sprite sp = m_HeroAtlas.GetSprite(m_HeroData.HeroData.pSprite);
            if (sp != null)
            {
                // This edits the atlas's own sprite, so every widget using that sprite sees the
                // change; because it is recomputed from outer, each call gives the same result.
                // Example: outer.xMin 200, width 150, paddingLeft 0.1 gives 200 - 15 + 30 = 215
                // for xMin and 315 for xMax.
                sp.inner.xMin = Mathf.Max(sp.outer.xMin, sp.outer.xMin - Mathf.RoundToInt(sp.paddingLeft * sp.outer.width) + 30f);
                sp.inner.xMax = sp.inner.xMin + 100f;
            }

            m_Photo.spriteName = m_HeroData.HeroData.pSprite;
            m_Photo.MakePixelPerfect();
        }

        if (m_Element)
        {
            m_Element.atlas = m_HeroAtlas;
            m_Element.spriteName = _HERODATA_.GetElement(m_HeroData.HeroData.Element);
            m_Element.MakePixelPerfect();
        }

        SetStar(m_HeroData.HeroData.Rank);

        if (m_Value)
        {
            // m_Count only changes when the label exists, and Refresh reuses the stored value.
            m_Count = Count;
            // The parentheses make the addition numeric: Count 0 shows "NO.1" rather than "NO.01".
            m_Value.text = "NO." + ( m_Count + 1);
        }
    }

    private void SetStar(byte Rank)
    {
        for (byte starIndex = 0; starIndex < m_Stars.Length; starIndex++)
        {
            if (m_Stars[starIndex] != null)
            {
                if (m_HeroAtlas == null)
                {
                    m_HeroAtlas = GData.dataLoadManager.LoadObject("Data/icon1/icon1").GetComponent<UIAtlas>();
                }

                m_Stars[starIndex].atlas = m_HeroAtlas;

                m_Stars[starIndex].spriteName = "0078";

                // Stars below Rank are shown: Rank 3 shows stars 0 to 2 and hides 3 to 5, and any
                // Rank of 6 or more shows all six.
                m_Stars[starIndex].gameObject.SetActive(starIndex < Rank);
            }
        }
    }

    private void OnClick()
    {
        if (m_ClickFunc != null && m_HeroData != null && enabled)
        {
            m_ClickFunc(this);
        }
    }
}
