/*
 * Draws one map tile, either from the point table through SetData or from an activity record
 * through SetActiveData. It counts unvisited points and, for activities, shows the time left.
 * Refresh replays whichever setter applies; once an activity has been given, m_Activty stays
 * non-null. Drags go to m_DragFunc and set IsDrag, which stops the next OnClick from reporting
 * m_MapID to m_ClickFunc.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapSet : MonoBehaviour 
{
    public UISprite m_MapIcon;
    public UILabel m_MapName;
    public UILabel m_NewPoint;
    public UISprite m_New;
    public UILabel m_Limit;
    public TweenPosition m_NowPoint = null;

    public delegate void Click(uint MapID);
    public Click m_ClickFunc = null;
    public delegate void Drag(Vector2 Detal);
    public Drag m_DragFunc = null;

    uint m_MapID = 0;
    /// <summary>
    /// Set by SetActiveData so that Refresh redraws the tile as an event map.
    /// </summary>
    TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITY_DATA m_Activty = null;

    bool IsDrag = false;
	public void SetData (uint MapID) 
    {
        TELRELIN.GameData._POINTDATA_ Data = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._POINTDATA_>.GetData(MapID);
        // Null or invalid data returns before m_MapID changes, so a later Refresh redraws the
        // previous map.
        if (Data == null || !Data.Valid)
        {
            return;
        }

        m_MapID = MapID;
        this.name = Data.MapName;
        m_MapName.text = Data.MapName;
        this.transform.localPosition = new Vector3(Data.MapX, Data.MapY, 0);
        m_MapIcon.spriteName = Data.MapSprite;
        m_MapIcon.UpdateUVs(true);
        m_MapIcon.MakePixelPerfect();
        int NewPointNum = 0;
        List<TELRELIN.GameData._POINTDATA_> list = TELRELIN.GameData._POINTDATA_.GetMapData(MapID);
        foreach (TELRELIN.GameData._POINTDATA_ point in list)
        {
            // A point counts as new when the player can open it but has no record for it yet.
            if (GData.PlayerParams.PointIsOpen(point) && !GData.PlayerParams.m_PointRecords.ContainsKey(point.id))
            {
                NewPointNum++;
            }
        }
        // The count text is rewritten only when the count is above zero. At zero the old text
        // stays, but its parent is hidden at the end of the method.
        if (NewPointNum > 0)
        {
            m_NewPoint.text = NewPointNum.ToString();
        }
        if (m_New != null)
        {
            m_New.gameObject.SetActive(NewPointNum > 0);
        }
        if (m_NowPoint != null)
        {
            // The marker tween runs only on the tile whose group equals the static
            // VestigesMapControll.m_NowPoint.
            m_NowPoint.enabled = (Data.Group == VestigesMapControll.m_NowPoint);
            m_NowPoint.gameObject.SetActive(Data.Group == VestigesMapControll.m_NowPoint);
        }
        m_NewPoint.transform.parent.gameObject.SetActive(NewPointNum > 0);
    }
    public void SetActiveData(TELRELIN.Network.Protocols.GameClient.GameServer.DB_ACTIVITY_DATA Activity)
    {
        TELRELIN.GameData._POINTDATA_ Data = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._POINTDATA_>.GetData(Activity.target);
        if (Data == null || !Data.Valid)
        {
            return;
        }

        m_MapID = Activity.target;
        m_Activty = Activity;
        m_MapName.text = Data.MapName;

        bool IsNewPoint = false;
        List<TELRELIN.GameData._POINTDATA_> list = TELRELIN.GameData._POINTDATA_.GetMapData(Activity.target);
        foreach (TELRELIN.GameData._POINTDATA_ point in list)
        {
            // Unlike SetData, this ignores PointIsOpen. Any point without a record makes the tile
            // New.
            if (!GData.PlayerParams.m_PointRecords.ContainsKey(point.id))
            {
                IsNewPoint = true;
                break;
            }
        }
        m_NewPoint.text = IsNewPoint ? "New" : "Clear";
        m_New.spriteName = IsNewPoint ? "1148" : "1147";
        m_New.MakePixelPerfect();
        // The largest nonzero unit is shown. One day and 5 hours shows entry 218 with 1, and 3
        // hours 40 minutes shows entry 219 with 3. A zero or negative span shows entry 222.
        System.TimeSpan offset = Activity.Remains(GData.ServerTime);
        if (offset.Days > 0)
        {
            m_Limit.text = string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(218).pString, offset.Days);
        }
        else if (offset.Hours > 0)
        {
            m_Limit.text = string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(219).pString, offset.Hours);
        }
        else if (offset.Minutes > 0)
        {
            m_Limit.text = string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(220).pString, offset.Minutes);
        }
        else if (offset.Seconds > 0)
        {
            m_Limit.text = string.Format(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(221).pString, offset.Seconds);
        }
        else
        {
            m_Limit.text = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(222).pString;
        }
    }

    public void Refresh()
    {
        if (m_Activty != null)
        {
            SetActiveData(m_Activty);
        }
        else
        {
            SetData(m_MapID);
        }
    }

    protected void OnDrag(Vector2 Delta)
    {
        if (m_DragFunc != null)
        {
            m_DragFunc(Delta);
        }
        // IsDrag is set after the drag handler runs, so the click that ends this drag is
        // swallowed.
        IsDrag = true;
    }

    protected void OnClick()
    {
        if(m_ClickFunc != null && !IsDrag)
        {
            m_ClickFunc(m_MapID);
        }
        // IsDrag is reset on every click, so only the one click right after a drag is ignored.
        IsDrag = false;
    }
}
