/*
 * Shows one chapter entry of a map group and marks it with a tip badge. SetData stores the point
 * and fills the chapter name. It then gathers the group's open points that share this chapter name
 * and sets the badge from the player's point records. OnClick later reports the stored group and
 * chapter name to m_ClickFunc.
 */
using UnityEngine;
using System.Collections.Generic;
public class ChapterSet : MonoBehaviour
{
    public GameObject m_Tip;
    public UILabel m_ChapterName;
    public UILabel m_TipLabel;
    public UISprite m_TipBG;
    public UISprite m_TipIcon;

    TELRELIN.GameData._POINTDATA_ m_PointData = null;

    public delegate void Click(uint Group, string ChapterName);
    public Click m_ClickFunc;

    public void SetData(TELRELIN.GameData._POINTDATA_ PointData)
    {
        // Null or invalid input leaves the entry showing what it had before, and m_PointData stays
        // unchanged.
        if(PointData == null || !PointData.Valid)
        {
            return;
        }

        m_PointData = PointData;
        m_ChapterName.text = PointData.ChapterName;
        List<TELRELIN.GameData._POINTDATA_> tmp = TELRELIN.GameData._POINTDATA_.GetMapData(PointData.Group);
        if (tmp.Count > 0)
        {
            List<TELRELIN.GameData._POINTDATA_> list = tmp.FindAll(x => x.ChapterName == PointData.ChapterName && GData.PlayerParams.PointIsOpen(x));

            if (list.Count > 0)
            {
                m_Tip.SetActive(true);
                // NowPass counts the open points that have any record. Count counts those whose
                // record count is above zero.
                int NowPass = 0;
                int Count = 0;
                foreach (TELRELIN.GameData._POINTDATA_ data in list)
                {
                    if (GData.PlayerParams.m_PointRecords.ContainsKey(data.id))
                    {
                        NowPass++;

                        if (GData.PlayerParams.m_PointRecords[data.id].count > 0)
                        {
                            Count++;
                        }
                    }
                }
                // If every point is recorded but some have a zero count, the badge is hidden. For
                // example, three points with counts 2, 0 and 1 give NowPass 3 and Count 2.
                if (NowPass >= list.Count && Count < NowPass)
                {
                    m_Tip.SetActive(false);
                    return;
                }
                // Otherwise, if every point is recorded the badge shows CLEAR on green. If any
                // point has no record, it shows NEW on red.
                m_TipIcon.spriteName = NowPass >= list.Count ? "1147" : "1148";
                m_TipIcon.MakePixelPerfect();
                m_TipLabel.text = NowPass >= list.Count ? "CLEAR" : "NEW";
                m_TipBG.color = NowPass >= list.Count ? new Color(0, 1, 0) : new Color(1, 0, 0);
            }
            else
                m_Tip.SetActive(false);
        }
        else
            m_Tip.SetActive(false);
    }

    protected void OnClick()
    {
        if (m_ClickFunc != null && m_PointData != null)
        {
            m_ClickFunc(m_PointData.Group, m_PointData.ChapterName);
        }
    }
}
