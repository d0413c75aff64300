/*
 * Fills one announcement entry's widgets from a government data record. SetType must be called
 * before SetData, because SetData switches on the stored type: 0 (Title) fills only the date
 * label, and 1 (Info) fills the banner, title and body. The banner atlas is held in a static
 * field, so it is loaded on the first SetData of any instance and shared by every later one.
 * Clicks reach the callback only when the entry is enabled and its collider is active.
 */
using System;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class AnnSet : MonoBehaviour
{
    private enum AnnType
    {
        Title,
        Info,
    }

    public M2C_DB_GOVERNMENT_DATA m_Data;
    public UILabel m_Date;
    public UISprite m_Banner;
    public UILabel m_Title;
    public UILabel m_Info;
    private int m_Type;
    public BoxCollider m_BoxCollider;
    public UIDragPanelContents m_DragContent;
    public Vector3 m_LocalCenter;
    private UIPanel m_Panel;
    /// <summary>
    /// Shared by every AnnSet instance; it stays null until the first SetData call loads it.
    /// </summary>
    private static UIAtlas m_Atlas = null;
    public TweenScale m_TS;
    public delegate void Click(AnnSet nowAnn);
    public Click m_ClickFunc;
    public UIDraggablePanel m_MainDragPanel;
    public UIScrollBar m_ScrollBar;

    public Vector3 Center
    {
        get { return m_LocalCenter; }
        set { m_LocalCenter = value; }
    }

    /// <summary>
    /// Adds a second AnnSet to the same GameObject, so both components drive the same widgets. Only
    /// the collider and drag-content references are copied, and the copy starts disabled.
    /// </summary>
    public AnnSet Clone()
    {
        AnnSet newBlock = gameObject.AddComponent<AnnSet>();
        newBlock.m_BoxCollider = m_BoxCollider;
        newBlock.m_DragContent = m_DragContent;
        newBlock.enabled = false;
        return newBlock;
    }

    public void SetType(int type)
    {
        m_Type = type;
    }

    public void SetData(M2C_DB_GOVERNMENT_DATA data)
    {
        if (m_Atlas == null)
            m_Atlas = GData.dataLoadManager.LoadObject("Data/government/government").GetComponent<UIAtlas>();

        m_Data = data;
        switch (m_Type)
        {
            case (int)AnnType.Title:
                // The DateTime(long) constructor reads lStartTime as 100-nanosecond ticks, and the
                // format prints eight digits: year, month and day with no separators.
                DateTime time = new DateTime(data.lStartTime);
                if (m_Date)
                    m_Date.text = time.ToString("yyyyMMdd");
                break;
            case (int)AnnType.Info:
                if (m_Banner)
                {
                    m_Banner.atlas = m_Atlas;
                    m_Banner.spriteName = data.uPic.ToString();
                    m_Banner.MakePixelPerfect();
                }
                if (m_Title)
                    m_Title.text = data.title;
                if (m_Info)
                {
                    m_Info.text = data.content;
                    // The body text is assigned but kept hidden, so the entry starts collapsed.
                    m_Info.gameObject.SetActive(false);
                }
                break;
            default: break;
        }
    }

    private void OnClick()
    {
        // Every reference must be set, this component must be enabled and the collider must be
        // active. Otherwise the click is dropped silently.
        if (m_ClickFunc != null && m_Info != null && m_TS != null && enabled && m_BoxCollider != null && m_BoxCollider.enabled)
            m_ClickFunc(this);
    }

    private void SetStatus()
    {
        if (m_TS.transform.localScale.y < 1)
            m_Info.gameObject.SetActive(false);
    }
}
