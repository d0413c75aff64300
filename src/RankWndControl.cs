/*
 * Shows the list of ranking categories as buttons. Load builds a button whose id is STRING_START +
 * i, and Click subtracts STRING_START to get the rank type. For example, i = 1 gives 1401 and then
 * rank type 1, which is passed to a hidden RankListControl before Leave. The loop covers only i =
 * 1, so one button is placed at y = -135 + 350 = 215. Open releases the lock after the build.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankWndControl : BaseWnd
{
    #region Open
    private static string m_Path = "THSGUIEx/PVPWnd/RankWnd";

    public static RankWndControl Create()
    {
        RankWndControl control = (Instantiate(Resources.Load(m_Path)) as GameObject).GetComponent<RankWndControl>();
        control.m_Instance = control.gameObject;
        return control;
    }

    public override BaseWnd Resume()
    {
        if (m_Instance == null)
            m_Instance = Instantiate(Resources.Load(m_Path)) as GameObject;
        BaseWnd Parent = m_Instance.GetComponent<RankWndControl>();
        Parent.m_Instance = m_Instance;
        return Parent;
    }
    #endregion
    private const uint STRING_START = 1400;
    public Transform m_Grid;
    public UIPanel m_Panel;
    public UIDraggablePanel m_DragPanel;
    private SortedList<uint, SystemHelpButtonSet> m_Ranks = new SortedList<uint, SystemHelpButtonSet>();

    public override void Open()
    {
		Load();
        Init();

        base.Open();
        MainScreenControll.g_Lock = false;
    }

    /// <summary>
    /// Back returns straight to the main screen through VestigesOnClick.
    /// </summary>
    public override void Back()
    {
        m_MainScreenControll.VestigesOnClick();
    }

    protected override void Init()
    {
        base.Init();
    }

    private void Load()
    {
        // Both lists are cleared so a rebuild does not keep entries for destroyed buttons.
        m_Objs.Clear();
        m_Ranks.Clear();
        
        for (int i = 0; i < m_Grid.childCount; ++i)
            Destroy(m_Grid.GetChild(i).gameObject);
        m_Grid.DetachChildren();

        Object pat1 = Resources.Load("THSGUIex/SetWnd/SystemHelpButton");
        for (uint i = 1; i < 2; ++i)
        {
            SystemHelpButtonSet BackBlock = null;
            Vector3 BottomCenter =  new Vector3(-20, i * -135 + 350, 0);

            BackBlock = (Instantiate(pat1) as GameObject).GetComponent<SystemHelpButtonSet>();
            BackBlock.transform.parent = m_Grid;
            BackBlock.transform.localPosition = BottomCenter;
            BackBlock.Center = BottomCenter;
            BackBlock.SetData(STRING_START + i);
            BackBlock.m_ClickFunc = Click;
            m_Ranks.Add(i, BackBlock);
            m_Objs.Add(BackBlock.transform);
        }
    }

    private void Click(uint number)
    {
        if (MainScreenControll.g_Lock)
            return;

        MainScreenControll.g_Lock = true;

        RankListControl wnd = RankListControl.Create();
        wnd.SetData((byte)(number - STRING_START));
        wnd.gameObject.SetActive(false);
        Leave(wnd);
        
    }
}
