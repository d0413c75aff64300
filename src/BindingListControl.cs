/*
 * Builds a list of binding entries, one row per _BINDINGDATA_ record, and marks each row whose
 * heroes are not all in a chosen team. SetData fills m_Heros from a team's four slots. Open then
 * calls LoadBinding, which rebuilds the rows and has each BindingSet compare its heroes with
 * m_Heros, so SetData has to run before Open for the marks to reflect that team. Create
 * instantiates the prefab at m_Path, and Resume reuses the instance in m_Instance or makes a new
 * one.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

public class BindingListControl : BaseWnd 
{
    private static string m_Path = "THSGUIEx/HeroWnd/BindingList";

    public Transform m_Grid;
    public UIPanel m_Panel;

    List<DB_HERO_DATA> m_Heros = new List<DB_HERO_DATA>();
    List<BindingSet> m_AllBlocks = new List<BindingSet>();

    public static BindingListControl Create()
    {
        BindingListControl Wnd = (Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<BindingListControl>();
        Wnd.m_Instance = Wnd.gameObject;
        return Wnd;
    }

    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        }

        BindingListControl Wnd = m_Instance.GetComponent<BindingListControl>();
        Wnd.m_Instance = m_Instance;
        return Wnd;
    }

    public override void Open()
    {
        Init();

        LoadBinding();

        // Clears the shared lock once the list has been built.
        MainScreenControll.g_Lock = false;
        base.Open();
    }

    protected override void Init()
    {
    }

    private void LoadBinding()
    {
        m_AllBlocks.Clear();
        m_Objs.Clear();

        // 减少UIAnchor逻辑运算
        for (int index = 0; index < m_Grid.childCount; index++)
        {
            // Destroy only takes effect at the end of the frame, so childCount stays steady during
            // this loop; DetachChildren then empties the grid at once, so new rows do not mix with
            // dying ones.
            Destroy(m_Grid.GetChild(index).gameObject);
        }
        m_Grid.DetachChildren();

        Object DP = Resources.Load("THSGUIex/HeroWnd/Binding");
        int MaxCount = _GAMEDATA_<uint, _BINDINGDATA_>.GetMaxCount();
        // Rows stop at the first index for which GetByIndex returns null.
        for (int index = 0; ; index++)
        {
            _BINDINGDATA_ BindingData = _GAMEDATA_<uint, _BINDINGDATA_>.GetByIndex(index);
            if (BindingData == null)
            {
                break;
            }

            BindingSet temp = (Instantiate(DP) as GameObject).GetComponent<BindingSet>();
            // Rows are placed 320 units apart starting at y = 210: index 0 at 210, index 1 at
            // -110, index 2 at -430.
            temp.transform.parent = m_Grid;

            // 初始化显示到布局预留位置
            temp.transform.localPosition = new Vector3(0, -320 * index + 210, 0);

            temp.SetData(BindingData);

            // The row mark is shown when CheckData finds some hero of the binding missing from
            // m_Heros.
            temp.m_Mark.gameObject.SetActive(!temp.CheckData(m_Heros.ToArray()));

            m_AllBlocks.Add(temp);
            m_Objs.Add(temp.transform);
        }
    }

    public void SetData(int team)
    {
        for (int index = 0; index < 4; index++)
        {
            // Team slots are asked for by number, 1 to 4. An id with no entry in the player's
            // heroes is skipped, so m_Heros may get fewer than four heroes.
            long id = GData.PlayerParams.m_Team[M2C_Team.IndexOf(team, index + 1)];

            DB_HERO_DATA hero;
            if (GData.PlayerParams.m_Heros.TryGetValue(id, out hero))
            {
                m_Heros.Add(hero);
            }
        }
    }
}
