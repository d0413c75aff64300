/*
 * Shows the PVP ranking as a long scrolling list while keeping the number of row objects small.
 * Open requests the ranking from the server. Init receives entries and leader heroes paired by
 * index, and Load builds rows whose PVPSet components are enabled only near the visible area.
 * LateUpdate repeats that check each frame while the panel checks visibility, so rows fill in as
 * they scroll into view.
 */
using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PVPRankControl : BaseWnd
{
    private static string m_Path = "THSGUIEx/PVPWnd/PVPRank";

    /// <summary>
    /// Makes the next visibility pass refresh every enabled row, not only the newly enabled ones.
    /// It is set after Load so that the first pass fills every visible row.
    /// </summary>
    private bool m_ForceRefresh = false;

    public UIPanel m_Panel;

    public Transform m_Grid;

    private List<PVPSet> m_AllBlocks = new List<PVPSet>();

    private List<DB_PVP_DATA> m_PVPData = new List<DB_PVP_DATA>();

    private List<DB_HERO_DATA> m_PVPLeader = new List<DB_HERO_DATA>();

    public static PVPRankControl Create()
    {
        PVPRankControl PVPRankControl = (UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<PVPRankControl>();

        PVPRankControl.m_Instance = PVPRankControl.gameObject;

        return PVPRankControl;
    }

    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = (UnityEngine.Object.Instantiate(Resources.Load(m_Path)) as GameObject);
        }

        BaseWnd component = m_Instance.GetComponent<PVPRankControl>();
        component.m_Instance = m_Instance;

        return component;
    }

    private void LateUpdate()
    {
        if (m_Panel.CheckVisibility)
        {
            RefreshRankList();
        }
    }

    private void RefreshRankList()
    {
        // The clip rectangle is moved into grid-local space and widened by 330 units horizontally
        // and 80 units vertically. This prepares rows just outside the view before they appear.
        float clipX = m_Panel.clipRange.x - m_Panel.clipRange.z / 2f - m_Grid.transform.localPosition.x - 330f;
        float clipXX = m_Panel.clipRange.x + m_Panel.clipRange.z / 2f - m_Grid.transform.localPosition.x + 330f;
        float clipY = m_Panel.clipRange.y - m_Panel.clipRange.w / 2f - m_Grid.transform.localPosition.y - 80f;
        float clipYY = m_Panel.clipRange.y + m_Panel.clipRange.w / 2f - m_Grid.transform.localPosition.y + 80f;

        foreach (PVPSet allBlock in m_AllBlocks)
        {
            bool enabled = allBlock.enabled;
            allBlock.enabled = (allBlock.Center.x >= clipX && allBlock.Center.x <= clipXX && allBlock.Center.y >= clipY && allBlock.Center.y <= clipYY);

            // A row's data is re-applied, and its object moved to its Center, only when it turns
            // enabled or on a forced pass.
            if (!enabled || m_ForceRefresh)
            {
                if (allBlock.enabled)
                {
                    allBlock.Refresh();
                    allBlock.transform.localPosition = allBlock.Center;
                }
            }
        }

        m_ForceRefresh = false;
        m_Panel.Refresh();
    }

    public override void Open()
    {
        C2M_GetPVPRank c2M_GetPVPRank = new C2M_GetPVPRank();
        NetworkTask.PostPacket(c2M_GetPVPRank, this);
    }

    public void Init(DB_PVP_DATA[] pvpList, DB_HERO_DATA[] heroList)
    {
        // Entries and leaders are paired by index, so heroList must be at least as long as
        // pvpList.
        m_PVPData = pvpList.ToList();
        m_PVPLeader = heroList.ToList();
        Load();
        MainScreenControll.g_Lock = false;
    }

    private void Load()
    {
        for (int i = 0; i < m_Grid.childCount; i++)
        {
            UnityEngine.Object.Destroy(m_Grid.GetChild(i).gameObject);
        }

        m_Grid.DetachChildren();
        m_AllBlocks.Clear();
        UnityEngine.Object original = Resources.Load("THSGUIEx/PVPWnd/PlayerData");

        // Entries are split into ten chains, where chain i holds entries i, i+10, i+20 and so on.
        // The first entry of a chain gets its own object, and later entries are Clone components
        // on that object sharing its labels. For example, with 25 entries, chain 3 uses one object
        // for 3, 13 and 23. Entry 0 and the last entry always get separate objects. Chain members
        // sit 1600 units apart, and the shared labels show the right entry only while one member
        // of a chain is enabled.
        for (int i = 0; i < 10; i++)
        {
            int j = 0;
            PVPSet pVPSet = null;

            while (true)
            {
                int num = j * 10 + i;
                if (num >= m_PVPData.Count)
                {
                    break;
                }

                Vector3 vector = new Vector3(0f, -160f * num, 0f);
                if (num == 0 || num == m_PVPData.Count - 1)
                {
                    PVPSet component = (UnityEngine.Object.Instantiate(original) as GameObject).GetComponent<PVPSet>();

                    component.transform.parent = m_Grid;
                    component.transform.localPosition = vector;
                    component.Center = vector;
                    component.SetData(m_PVPData[num], m_PVPLeader[num], 2);
                    m_AllBlocks.Add(component);
                }
                else if (pVPSet == null)
                {
                    pVPSet = (UnityEngine.Object.Instantiate(original) as GameObject).GetComponent<PVPSet>();
                    pVPSet.transform.parent = m_Grid;
                    pVPSet.transform.localPosition = vector;
                    pVPSet.Center = vector;
                    pVPSet.SetData(m_PVPData[num], m_PVPLeader[num], 2);
                    m_AllBlocks.Add(pVPSet);
                }
                else
                {
                    pVPSet = pVPSet.Clone();
                    pVPSet.Center = vector;
                    pVPSet.SetData(m_PVPData[num], m_PVPLeader[num], 2);
                    m_AllBlocks.Add(pVPSet);
                }

                j++;
            }
        }

        m_ForceRefresh = true;
        RefreshRankList();
    }

    private void AwardClick()
    {
        if (MainScreenControll.g_Lock)
        {
            return;
        }

        MainScreenControll.g_Lock = true;
        AwardDetailControll awardDetailControll = AwardDetailControll.Create();
        awardDetailControll.SetData(27u);
        awardDetailControll.gameObject.SetActive(value: false);
        // This window is only hidden, not left, before the award window loads.
        gameObject.SetActive(value: false);
        m_MainScreenControll.LoadNextWnd(awardDetailControll);
    }
}
