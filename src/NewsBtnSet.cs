/*
 * Displays one government entry as a news button and forwards its input events to delegates set by
 * the owner. SetData fills whichever of the optional picture, date, content and new-marker widgets
 * are assigned. It also keeps the entry so Link can pass it back.
 */
using UnityEngine;
using System;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
public class NewsBtnSet : MonoBehaviour
{

    public UISprite m_Picture;
    public UILabel m_Date;
    public UILabel m_Content;
    public GameObject m_NewIcon;
    public LinkClick m_LinkClickFunc;
    public Drag m_DragFunc;
    public Release m_ReleaseFunc;
    
    
    private M2C_DB_GOVERNMENT_DATA m_Government;
    public bool m_IsMakePixelPerfect = true;

    public void SetData(M2C_DB_GOVERNMENT_DATA data)
    {
        m_Government = data;
        if (m_Content != null)
        {
            m_Content.text = data.content;
        }
        if(m_Date!=null)
        {
            DateTime s_DateTime = new DateTime(data.lStartTime);
            DateTime e_DateTime = new DateTime(data.lEndTime);
            // Entry 501 receives start month, start day, end month and end day as two-digit
            // strings; a start on March 5 gives "03" and "05".
            m_Date.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(501).pString,
                s_DateTime.Month.ToString("00"),
                s_DateTime.Day.ToString("00"),
                e_DateTime.Month.ToString("00"),
                e_DateTime.Day.ToString("00"));
        }
        if (m_Picture != null)
        {
            m_Picture.atlas = GData.dataLoadManager.LoadObject("Data/government/government").GetComponent<UIAtlas>();
            // Falls back to sprite "1" when the atlas has no sprite named after uPic.
            if(m_Picture.atlas.GetSprite(data.uPic.ToString())!=null)
            {
                m_Picture.spriteName = data.uPic.ToString();
            }
            else
            {
                m_Picture.spriteName = "1";
            }
            
            if (m_IsMakePixelPerfect)
            {
                m_Picture.MakePixelPerfect();
            }
        }
        if (m_NewIcon!=null)
        {
            // Entries with an id above the player's stored m_lgovernment show the new marker;
            // equal or lower ids hide it.
            if (data.id > GData.PlayerParams.m_lgovernment)
            {
                m_NewIcon.SetActive(true);
            }
            else
            {
                m_NewIcon.SetActive(false);
            }
        }
    }

    void Link()
    {
        // Does nothing until SetData has run and a handler is assigned.
        if (m_LinkClickFunc != null && m_Government!=null)
        {
            m_LinkClickFunc(m_Government);
        }
    }

    void OnDrag(Vector2 Delta)
    {
        if (m_DragFunc != null)
        {
            m_DragFunc(Delta);
        }
    }

    void OnRelease()
    {
        if (m_ReleaseFunc != null)
        {
            m_ReleaseFunc();
        }
    }

    public delegate void LinkClick(M2C_DB_GOVERNMENT_DATA Government);
    public delegate void Drag(Vector2 Delta);
    public delegate void Release();
}
