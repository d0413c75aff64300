/*
 * Fills one list entry for a point from the _POINTDATA_ table and forwards clicks with that
 * point's ID. SetData shows the name, AP, number of rounds and the group's map sprite, then a tip
 * badge. The badge reads "CLEAR" when the player has a record with a positive count, is hidden
 * when the record's count is zero, and reads "NEW" when no record exists.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class PointSet : MonoBehaviour
{
    public delegate void Click(uint PointID);
    public UILabel m_PointName;
    public UILabel m_PointAP;
    public UILabel m_PointRound;
    public UISprite m_World;
    public GameObject m_Tip;
    public UISprite m_TipIcon;
    public UISprite m_TipColor;
    public UILabel m_TipLabel;
    public PointSet.Click m_ClickFunc;
    private uint m_PointID;

    public void SetData(uint pointID)
    {
        _POINTDATA_ point = _GAMEDATA_<uint, _POINTDATA_>.GetData(pointID);
        // An unknown or invalid ID returns before anything is written, so the labels and m_PointID
        // keep their previous values and a click reports the earlier ID.
        if (point == null || !point.Valid)
        {
            return;
        }
        m_PointID = pointID;
        m_PointName.text = point.PointName;
        m_PointAP.text = point.Ap.ToString();
        m_PointRound.text = point.Round.Length.ToString();

        _POINTDATA_ group = _GAMEDATA_<uint, _POINTDATA_>.GetData(point.Group);
        if (group != null)
        {
            m_World.spriteName = group.MapSprite;
            m_World.MakePixelPerfect();
            m_World.gameObject.SetActive(true);
        }
        else
        {
            // A missing group hides the world sprite rather than leaving a stale one visible.
            m_World.gameObject.SetActive(false);
        }

        DB_POINT_RECORD record = null;
        if (GData.PlayerParams.m_PointRecords.TryGetValue(pointID, out record))
        {
            if (record.count > 0)
            {
                m_Tip.SetActive(true);
                m_TipIcon.spriteName = "1147";
                m_TipIcon.MakePixelPerfect();
                m_TipColor.color = Color.green;
                m_TipLabel.text = "CLEAR";
            }
            else
            {
                m_Tip.SetActive(false);
            }
        }
        else
        {
            m_Tip.SetActive(true);
            m_TipIcon.spriteName = "1148";
            m_TipIcon.MakePixelPerfect();
            m_TipColor.color = Color.red;
            m_TipLabel.text = "NEW";
        }
    }

    private void OnClick()
    {
        if (m_ClickFunc != null)
        {
            // Clicks are ignored while no handler is assigned.
            m_ClickFunc(m_PointID);
        }
    }
}
