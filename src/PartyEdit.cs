/*
 * Builds the party-editing window: a row of team pages along the top and a scrollable grid of
 * owned heroes below. Clicking a hero, selecting a team slot and toggling cancel mode all go
 * through SetHero, which writes hero unique ids straight into GData.PlayerParams.m_Team and then
 * recomputes cost, leader skill and grid marks. Normal mode edits teams 0 to 5 and PVP mode edits
 * teams 6 and 7, and the page index is always m_NowTeam % 6. Open must run first, because it
 * builds the pages, the grid and the cancel cell. Back then sends the whole team array to the
 * server.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using TELRELIN.Tasks.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using _DBHERO = TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA;

/// <summary>
/// Grid cells are positioned by their Center and shown or hidden by enabled, which RefreshHeroList
/// recomputes every LateUpdate while the panel is visible. Overlay windows are opened under the
/// shared MainScreenControll.g_Lock, so only one can open at a time.
/// </summary>
public class PartyEdit : BaseWnd
{
    public enum EditType : byte
    {
        NORMAL,
        PVP
    }

    private static string m_Path = "THSGUIEx/HeroWnd/PartyEdit";
    public float m_MarqueeSpeed = 0.5f;

    public GameObject m_Title;
    public GameObject m_Skill;
    public GameObject m_Member;

    public CommonList m_Team;
    public Transform m_Grid;

    public UIPanel m_Panel;

    //Cost
    public uint m_Cost;
    /// <summary>
    /// Highlight sprite on the cancel cell, created in LoadHero. It is shown while cancel mode
    /// (m_CancelFlag) is armed.
    /// </summary>
    private UISprite m_CancelHighlight;

    //Team
    public UILabel m_TeamNumber;
    public UILabel m_OrderType;

    public UILabel m_TeamCost;

    //Skill
    public UILabel m_SkillName;
    public UILabel m_SkillInfo;

    public UILabel m_HeroNumber;

    /// <summary>
    /// When set, the next RefreshHeroList re-binds and repositions every visible cell, not only
    /// cells that have just become visible, and then clears the flag.
    /// </summary>
    private bool m_ForceRefresh;

    /// <summary>
    /// Team number used with M2C_Team.IndexOf: 0 to 5 in normal mode, 6 or 7 in PVP. m_Teams is
    /// indexed by m_NowTeam % 6, so PVP team 7 is page 1.
    /// </summary>
    private int m_NowTeam;
    /// <summary>
    /// Hero picked in the grid and waiting to be placed. Clicking the same hero again clears it.
    /// </summary>
    private _DBHERO m_ClickHero;
    /// <summary>
    /// Cell or team page whose long press opened a detail window. Refresh undoes its press state
    /// when this window is shown again.
    /// </summary>
    private HeroSet m_PressHero;
    private TeamSet m_PressTeam;
    private bool m_CancelFlag;

    /// <summary>
    /// Hero cells keyed by their index in GetHeroList. HeroUpdate relies on the keys being 0 to
    /// Count-1.
    /// </summary>
    private SortedList<int, HeroSet> m_Heros = new SortedList<int, HeroSet>();
    /// <summary>
    /// Every grid cell except the cancel cell: real heroes plus empty slots. RefreshHeroList culls
    /// over this list.
    /// </summary>
    private List<HeroSet> m_AllBlocks = new List<HeroSet>();
    private SortedList<int, TeamSet> m_Teams = new SortedList<int, TeamSet>();

    public LeaveWait m_LeaveFunc = null;
    public delegate void LeaveWait();
    private EditType m_EditType;

    /// <summary>
    /// Shows tutorial 10 once. The flag bit is set on the server in the background and also set
    /// locally right away, so the check fails on the next Start.
    /// </summary>
    protected override void Start()
    {
        bool tutorialDone = (GData.PlayerParams.m_uFlag & (uint)TELRELIN._FlagDefine.FLAG_TUTORIAL) != 0;

        if (GData.PlayerParams.GetHeroList().Count > 1 && GData.g_bTutorial && tutorialDone && (GData.PlayerParams.m_uFlag & 32768u) == 0)
        {
            TutorialWnd.CreateTutorialWnd(10);
            C2M_ModifyFlag _Modify = new C2M_ModifyFlag();
            _Modify.add = 32768;
            GData.PostMessage(TaskType.NetworkTask, NetworkTask.MessageHandle_SendPacketBackground, _Modify);
            GData.PlayerParams.m_uFlag |= 32768;
        }
    }

    public static PartyEdit Create()
    {
        GameObject _Prefab = Resources.Load(m_Path) as GameObject;
        GameObject _Instance = UnityEngine.Object.Instantiate(_Prefab) as GameObject;
        PartyEdit _Wnd = _Instance.GetComponent<PartyEdit>();

        _Wnd.m_Instance = _Wnd.gameObject;
        return _Wnd;
    }

    /// <summary>
    /// Rebuilds the window object from the prefab if it was destroyed, then returns the PartyEdit
    /// component on that instance.
    /// </summary>
    public override BaseWnd Resume()
    {
        if (m_Instance == null)
        {
            GameObject _Prefab = Resources.Load(m_Path) as GameObject;
            m_Instance = UnityEngine.Object.Instantiate(_Prefab) as GameObject;
        }

        BaseWnd _Wnd = m_Instance.GetComponent<PartyEdit>();
        _Wnd.m_Instance = m_Instance;
        return _Wnd;
    }

    /// <summary>
    /// Called when this window is shown again after a detail window. It clears the remembered press
    /// and restarts the marquee from its start position.
    /// </summary>
    public override void Refresh()
    {
        if (m_PressHero != null)
        {
            m_PressHero.m_BoxCollider.enabled = true;
            m_PressHero = null;
        }

        if (m_PressTeam != null)
        {
            m_PressTeam.m_IsDetail = false;
            m_PressTeam.m_DetailLock = false;
            m_PressTeam = null;
        }

        StopAllCoroutines();
        StartCoroutine(SkillInfoMarquee());
    }

    void LateUpdate()
    {
        if (m_Panel.CheckVisibility)
        {
            RefreshHeroList();
        }
    }

    /// <summary>
    /// Works out the clip rectangle in grid-local space, widened by half a cell (55 wide, 67 high).
    /// For clipRange (0,0,700,500) and the grid at (0,-100), a cell is kept if its Center lies in x
    /// -405..405 and y -217..417.
    /// </summary>
    private void RefreshHeroList()
    {
        float _Left = m_Panel.clipRange.x - m_Panel.clipRange.z * 0.5f - m_Grid.transform.localPosition.x - 55f;
        float _Right = m_Panel.clipRange.x + m_Panel.clipRange.z * 0.5f - m_Grid.transform.localPosition.x + 55f;
        float _Bottom = m_Panel.clipRange.y - m_Panel.clipRange.w * 0.5f - m_Grid.transform.localPosition.y - 67f;
        float _Top = m_Panel.clipRange.y + m_Panel.clipRange.w * 0.5f - m_Grid.transform.localPosition.y + 67f;

        foreach (HeroSet _Block in m_AllBlocks)
        {
            bool _Old = _Block.enabled;

            _Block.enabled = _Block.Center.x >= _Left && _Block.Center.x <= _Right && _Block.Center.y >= _Bottom && _Block.Center.y <= _Top ? true : false;

            // Cells that were already enabled keep their data unless a forced refresh is pending.
            // Cells that have just become visible are re-bound and moved to their Center. Cloned
            // cells get their real position only here.
            if (!_Old || m_ForceRefresh)
            {
                if (_Block.enabled)
                {
                    _Block.Refresh();
                    _Block.transform.localPosition = _Block.Center;
                }
            }
        }

        if (m_ForceRefresh)
            m_ForceRefresh = false;

        m_Panel.Refresh();
    }

    public void SetPVPType()
    {
        m_EditType = EditType.PVP;
    }

    /// <summary>
    /// The order matters. LoadHero creates the cancel highlight, and DragTeam needs both that
    /// highlight and the team pages, so DragTeam(0) runs last and selects the first team.
    /// </summary>
    public override void Open()
    {
        Init();
        LoadTeam();
        LoadHero();

        MainScreenControll.g_Lock = false;

        DragTeam(0);
        StartCoroutine(SkillInfoMarquee());
    }
    protected override void Init()
    {
        m_Title.SetActive(true);
        m_Skill.SetActive(true);
        m_Member.SetActive(true);
        m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetHeroOrderType()).pString;
    }
    /// <summary>
    /// Destroys any existing pages and builds one page per team: 6 in normal mode, 2 in PVP. Pages
    /// sit 600 units apart, and PVP page i is bound to team i + 6.
    /// </summary>
    public void LoadTeam()
    {
        foreach (TeamSet _Team in m_Teams.Values)
        {
            UnityEngine.Object.Destroy(_Team.gameObject);
        }

        m_Teams.Clear();

        m_Team.m_DragEventFunc = DragTeam;

        int _Count = 0;
        if (m_EditType == EditType.NORMAL)
        {
            _Count = 6;
        }
        else if (m_EditType == EditType.PVP)
        {
            _Count = 2;
        }
         m_Team.LoadData(_Count);

        for (int _i = 0; _i < _Count; _i++)
        {
            GameObject _Prefabs = Resources.Load("THSGUIEx/HeroWnd/PartyMember") as GameObject;
            TeamSet _Team = (UnityEngine.Object.Instantiate(_Prefabs) as GameObject).GetComponent<TeamSet>();

            _Team.transform.parent = m_Team.m_Grid;
            _Team.transform.localPosition = new Vector3(-20.0f + 600.0f * _i, 70.0f, 0.0f);
            if (m_EditType == EditType.NORMAL)
            {
                _Team.SetData(_i);
            }
            else if (m_EditType == EditType.PVP)
            {
                _Team.SetData(_i + 6);
            }

            // Each page reports slot presses through TeamHeroPress and slot selection through
            // SetHero.
            _Team.m_ReleaseEventFunc = m_Team.Release;
            _Team.m_PressFunc = TeamHeroPress;
            _Team.m_GetInFunc = SetHero;
            _Team.gameObject.SetActive(true);
            m_Teams.Add(_i, _Team);
        }
    }

    /// <summary>
    /// Lays out the hero grid in pages of 35 cells (5 columns by 7 rows, 130 by 140 apart, with
    /// pages 980 apart). Cell 0 of the first page holds the cancel button, so hero index i lands in
    /// cell i + 1.
    /// </summary>
    public void LoadHero()
    {
        m_Heros.Clear();
        m_AllBlocks.Clear();

        for (int _i = 0; _i < m_Grid.childCount; _i++)
        {
            UnityEngine.Object.Destroy(m_Grid.GetChild(_i).gameObject);
        }

        m_Grid.DetachChildren();

        List<_DBHERO> _HeroList = GData.PlayerParams.GetHeroList();

        // The grid shows at least the hero limit, so unused capacity appears as empty cells. With
        // 12 heroes and a limit of 20, 20 cells are built: 12 heroes and 8 empty ones.
        int _Count = _HeroList.Count > GData.PlayerParams.m_nHeroLimit ? _HeroList.Count : GData.PlayerParams.m_nHeroLimit;
        m_HeroNumber.text = string.Format("{0}/{1}", _HeroList.Count, GData.PlayerParams.m_nHeroLimit);

        UnityEngine.Object _Hero = Resources.Load("THSGUIEx/HeroWnd/Hero");
        UnityEngine.Object _NullHero = Resources.Load("THSGUIEx/HeroWnd/NullHero");
        UnityEngine.Object _NotExpand = Resources.Load("THSGUIEx/HeroWnd/NotExpand");

        GameObject _CancelPrefabs = Resources.Load("THSGUIEx/HeroWnd/Cancel") as GameObject;
        GameObject _CancelObj = UnityEngine.Object.Instantiate(_CancelPrefabs) as GameObject;
        UIButtonMessage _Message = null;
        _Message = _CancelObj.GetComponent<UIButtonMessage>();
        // The cancel cell's button sends its message to this window.
        _Message.target = this.gameObject;

        HeroSet _Cancel = null;
        _Cancel = _CancelObj.GetComponent<HeroSet>();
        _Cancel.transform.parent = this.m_Grid;
        _Cancel.transform.localPosition = new Vector3(-280.0f, 210.0f, 0.0f);
        _Cancel.Center = new Vector3(-280.0f, 210.0f, 0.0f);
        m_CancelHighlight = _CancelObj.GetComponent<HeroSet>().m_Frame3;
        m_CancelHighlight.gameObject.SetActive(false);

        // _Y is the cell within a page and _X is the page. Page _X, cell _Y holds hero index _X*35
        // + _Y - 1, so index 34 is cell 0 of page 1 at (-280,-770), directly under the cancel
        // cell's column.
        for (int _Y = 0; _Y < 35; _Y++)
        {
            HeroSet _Head = null;
            HeroSet _HeadNull = null;
            HeroSet _HeadNotExpand = null;

            for (int _X = 0; ; _X++)
            {
                // Page 0, cell 0 is already taken by the cancel cell.
                if (_Y == 0 && _X == 0)
                    continue;

                int _Index = _X * 35 + (_Y - 1);

                if (_Index >= _Count)
                    break;

                Vector3 _v3Position = new Vector3(_Y % 5 * 130.0f - 280.0f, _X * -980.0f + _Y / 5 * -140.0f + 210.0f, -2);

                if (_Index < _HeroList.Count)
                {
                    // The first and last cells are instantiated from the prefab. Others in the
                    // same cell column are cloned from the previous page's cell, and _Head
                    // restarts for each _Y.
                    if (_Index == 0 || _Index == _Count - 1)
                    {
                        HeroSet _Block = (UnityEngine.Object.Instantiate(_Hero) as GameObject).GetComponent<HeroSet>();
                        _Block.transform.parent = m_Grid;
                        _Block.transform.localPosition = _v3Position;
                        _Block.Center = _v3Position;

                        _Block.m_ClickFunc = HeroClick;
                        _Block.m_FilterFunc = HeroSetFilter;
                        _Block.m_PressFunc = HeroPress;
                        _Block.SetData(_HeroList[_Index]);
                        m_Heros.Add(_Index, _Block);

                        m_AllBlocks.Add(_Block);
                    }
                    else
                    {
                        if (_Head == null)
                        {
                            _Head = (UnityEngine.Object.Instantiate(_Hero) as GameObject).GetComponent<HeroSet>();
                            _Head.transform.parent = m_Grid;
                            _Head.transform.localPosition = _v3Position;
                            _Head.Center = _v3Position;

                            _Head.m_ClickFunc = HeroClick;
                            _Head.m_FilterFunc = HeroSetFilter;
                            _Head.m_PressFunc = HeroPress;
                            _Head.SetData(_HeroList[_Index]);
                            m_Heros.Add(_Index, _Head);

                            m_AllBlocks.Add(_Head);
                        }
                        else
                        {
                            _Head = _Head.Clone();
                            _Head.Center = _v3Position;
                            _Head.m_ClickFunc = HeroClick;
                            _Head.m_FilterFunc = HeroSetFilter;
                            _Head.m_PressFunc = HeroPress;
                            _Head.SetData(_HeroList[_Index]);
                            m_Heros.Add(_Index, _Head);

                            m_AllBlocks.Add(_Head);
                        }
                    }
                }
                else if (_Index < _Count)
                {
                    if (_Index == 0 || _Index == _Count - 1)
                    {
                        HeroSet _Block = (UnityEngine.Object.Instantiate(_NullHero) as GameObject).GetComponent<HeroSet>();
                        _Block.transform.parent = m_Grid;
                        _Block.transform.localPosition = _v3Position;
                        _Block.Center = _v3Position;

                        m_AllBlocks.Add(_Block);
                    }
                    else
                    {
                        if (_HeadNull == null)
                        {
                            _HeadNull = (UnityEngine.Object.Instantiate(_NullHero) as GameObject).GetComponent<HeroSet>();
                            _HeadNull.transform.parent = m_Grid;
                            _HeadNull.transform.localPosition = _v3Position;
                            _HeadNull.Center = _v3Position;

                            m_AllBlocks.Add(_HeadNull);
                        }
                        else
                        {
                            _HeadNull = _HeadNull.Clone();
                            _HeadNull.Center = _v3Position;

                            m_AllBlocks.Add(_HeadNull);
                        }
                    }
                }
                else
                {
                    if (_HeadNotExpand == null)
                    {
                        _HeadNotExpand = (UnityEngine.Object.Instantiate(_NotExpand) as GameObject).GetComponent<HeroSet>();
                        _HeadNotExpand.transform.parent = m_Grid;
                        _HeadNotExpand.transform.localPosition = _v3Position;

                        m_AllBlocks.Add(_HeadNotExpand);
                    }
                    else
                    {
                        _HeadNotExpand = _HeadNull.Clone();
                        m_AllBlocks.Add(_HeadNotExpand);
                    }

                    _HeadNotExpand.Center = _v3Position;
                }
            }
        }

        // Forces the first pass to bind and position every visible cell, including clones that so
        // far only have a Center.
        m_ForceRefresh = true;
        RefreshHeroList();
    }

    /// <summary>
    /// Selecting the same hero again deselects it. Any click also disarms cancel mode before
    /// SetHero tries to place the hero into the selected or first free slot.
    /// </summary>
    private void HeroClick(_DBHERO Hero, HeroSet NowHero)
    {
        m_ClickHero = m_ClickHero != Hero ? Hero : null;
        m_CancelFlag = false;
        SetHero();

        NowHero.m_Frame3.gameObject.SetActive(m_ClickHero == Hero);
    }

    /// <summary>
    /// Opens the hero detail window hidden and hides this window while it shows. The press is
    /// ignored while another window holds the lock or a tutorial is open.
    /// </summary>
    private void HeroPress(_DBHERO Hero, HeroSet NowHero)
    {
        if (MainScreenControll.g_Lock || TutorialWnd.g_Instance != null)
            return;

        MainScreenControll.g_Lock = true;

        HeroDetail _Detail = HeroDetail.Create();
        _Detail.SetData(Hero);
        _Detail.gameObject.SetActive(false);
        m_PressHero = NowHero;

        gameObject.SetActive(false);
        m_MainScreenControll.m_HiddenWnd = this.gameObject;
        m_MainScreenControll.AddMarkEffect(_Detail);
    }

    private void TeamHeroPress(_DBHERO Hero, TeamSet NowHero)
    {
        if (MainScreenControll.g_Lock)
            return;

        MainScreenControll.g_Lock = true;

        HeroDetail _Detail = HeroDetail.Create();
        _Detail.SetSoloHero(Hero);
        _Detail.gameObject.SetActive(false);
        m_PressTeam = NowHero;

        gameObject.SetActive(false);
        m_MainScreenControll.m_HiddenWnd = this.gameObject;
        m_MainScreenControll.AddMarkEffect(_Detail);
    }

    /// <summary>
    /// Returns true when a grid hero must be shown as unavailable, checked in this order: already
    /// in the team, exploring, or placing it would exceed the cost limit. The mark text comes from
    /// the string table.
    /// </summary>
    private bool HeroSetFilter(_DBHERO Hero, HeroSet NowHero)
    {
        int _Flag = IsInTeam(Hero.uniqID, NowHero);

        if (_Flag != 0)
        {
            // Result 2 means another unit with the same heroID is in a different slot. It is
            // marked with a blank text instead of the in-team message.
            NowHero.m_MarkMsg.text = _Flag == 2 ? " " : _GAMEDATA_<uint, _STRINGDATA_>.GetData(137).pString;
            return true;
        }

        if (Hero.IsExplore())
        {
            NowHero.m_MarkMsg.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(139).pString;
            return true;
        }

        if (CheckCost(Hero.uniqID))
        {
            NowHero.m_MarkMsg.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(153).pString;
            return true;
        }

        NowHero.m_MarkMsg.text = string.Empty;
        return false;
    }

    /// <summary>
    /// Decides whether Hero may go into the current team. When a slot is selected and occupied, the
    /// cost check treats it as a swap. For total 20, limit 25, old 5 and new 8, 20-5+8=23 stays
    /// within the limit and passes.
    /// </summary>
    private bool CheckHero(_DBHERO Hero)
    {
        bool _Flag = true;
        int _Index = m_Teams[m_NowTeam % 6].m_SelectHero;

        if (Hero == null)
            return false;

        if (m_Cost + Hero.HeroData.uCost > GData.PlayerParams.CostLimit())
            _Flag = false;

        // An occupied selected slot replaces the plain cost check with the swap check. If the slot
        // is empty, the first result stands.
        if (_Index != 0)
        {
            long _Last = GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_NowTeam, _Index)];
            _DBHERO _LastHero = new _DBHERO();
            if (GData.PlayerParams.m_Heros.TryGetValue(_Last, out _LastHero))
            {
                if (m_Cost - _LastHero.HeroData.uCost + Hero.HeroData.uCost > GData.PlayerParams.CostLimit())
                    _Flag = false;
                else
                    _Flag = true;
            }
        }

        // Every other slot is checked, including the four slots of the team. The same unit or
        // another unit with the same heroID rejects the hero, so a team never holds two copies of
        // one heroID.
        for (int _i = 0; _i < 4; _i++)
        {
            if (_i + 1 == _Index)
                continue;

            long _Team = GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_NowTeam, _i + 1)];
            _DBHERO _Hero = new _DBHERO();

            if (Hero.uniqID == _Team || GData.PlayerParams.m_Heros.TryGetValue(_Team, out _Hero) && Hero.heroID == _Hero.heroID)
            {
                _Flag = false;
                break;
            }
        }

        return _Flag;
    }

    /// <summary>
    /// Toggles cancel mode and drops any clicked hero. If no slot is selected, SetHero leaves the
    /// flag armed, and it is applied when a slot is selected later through the page's SetHero
    /// callback.
    /// </summary>
    private void UnsetHero()
    {
        m_CancelFlag = !m_CancelFlag;
        m_ClickHero = null;

        if (m_CancelFlag)
            SetHero();
        else
            m_CancelHighlight.gameObject.SetActive(m_CancelFlag);
    }

    /// <summary>
    /// Applies the pending action to the current team. With a selected slot, cancel mode empties it
    /// and a clicked hero replaces it if CheckHero allows. With no slot selected, the clicked hero
    /// fills the first slot whose id matches no owned hero.
    /// </summary>
    private void SetHero()
    {
        int _Index = m_Teams[m_NowTeam % 6].m_SelectHero;
        long _Last = 0;
        _DBHERO _LastHero = new _DBHERO();

        if (_Index != 0)
        {
            if (m_CancelFlag)
            {
                //队长不能取消
                if (m_NowTeam == 0)
                {
                    // Slot 1 holds the leader.
                    if (_Index != 1)
                    {
                        _Last = GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_NowTeam, _Index)];
                        GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_NowTeam, _Index)] = 0;
                        m_Teams[m_NowTeam % 6].m_Heros[_Index - 1].gameObject.SetActive(false);
                    }
                }
                else
                {
                    _Last = GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_NowTeam, _Index)];
                    GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_NowTeam, _Index)] = 0;
                    m_Teams[m_NowTeam % 6].m_Heros[_Index - 1].gameObject.SetActive(false);
                }

                m_CancelFlag = false;
                m_Teams[m_NowTeam % 6].m_SelectHero = 0;
            }
            else
            {
                if (m_ClickHero != null)
                {
                    if (CheckHero(m_ClickHero))
                    {
                        _Last = GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_NowTeam, _Index)];
                        GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_NowTeam, _Index)] = m_ClickHero.uniqID;
                        m_Teams[m_NowTeam % 6].m_Heros[_Index - 1].SetData(m_ClickHero);
                        m_Teams[m_NowTeam % 6].m_Heros[_Index - 1].gameObject.SetActive(true);
                    }

                    // The selection is consumed whether or not the hero was accepted.
                    m_ClickHero = null;
                    m_Teams[m_NowTeam % 6].m_SelectHero = 0;
                }
            }
        }
        else
        {
            // CheckHero returns false for a null hero, so this branch does nothing when no hero is
            // clicked.
            if (CheckHero(m_ClickHero))
            {
                for (int _i = 0; _i < 4; _i++)
                {
                    _Last = GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_NowTeam, _i + 1)];

                    if (!GData.PlayerParams.m_Heros.TryGetValue(_Last, out _LastHero))
                    {
                        GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_NowTeam, _i + 1)] = m_ClickHero.uniqID;
                        m_Teams[m_NowTeam % 6].m_Heros[_i].SetData(m_ClickHero);
                        m_Teams[m_NowTeam % 6].m_Heros[_i].gameObject.SetActive(true);
                        m_ClickHero = null;
                        break;
                    }
                }
            }
        }

        // After the change, cost, leader skill, grid marks and page highlight are recomputed from
        // PlayerParams.m_Team, and the cancel highlight is turned off if cancel mode was consumed.
        RenewCost();
        RenewSkill();
        m_ForceRefresh = true;
        RefreshHeroList();
        m_Teams[m_NowTeam % 6].SetLight();
        m_CancelHighlight.gameObject.SetActive(m_CancelFlag);
    }

    /// <summary>
    /// Clears the old page's selection and detail state before m_NowTeam changes, because
    /// afterwards m_NowTeam % 6 points at the new page. PVP page i maps to team i + 6 and takes its
    /// label from string id 857 + i.
    /// </summary>
    private void DragTeam(int team)
    {
        m_Teams[m_NowTeam % 6].m_DetailLock = false;
        m_Teams[m_NowTeam % 6].m_IsDetail = false;
        m_Teams[m_NowTeam % 6].m_SelectHero = 0;
        m_Teams[m_NowTeam % 6].SetLight();

        m_CancelFlag = false;
        m_CancelHighlight.gameObject.SetActive(m_CancelFlag);
        m_ClickHero = null;
        if (m_EditType == EditType.NORMAL)
        {
            m_NowTeam = team;
            m_TeamNumber.text = string.Format("{0}", team + 1);
        }
        else if (m_EditType == EditType.PVP)
        {
            m_NowTeam = team + 6;
            m_TeamNumber.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData((uint)(857 + team)).pString;
        }

        RenewCost();
        RenewSkill();

        m_ForceRefresh = true;
        RefreshHeroList();
    }
   
    /// <summary>
    /// Sums the cost of the four slots of the current team. Empty slots, or ids that match no hero,
    /// add nothing. It also refreshes the member views of the page that is showing.
    /// </summary>
    private void RenewCost()
    {
        m_Cost = 0;
        for (int _i = 0; _i < 4; _i++)
        {
            long _PreHero = GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_NowTeam, _i + 1)];
            _DBHERO _Hero = null;

            if (GData.PlayerParams.m_Heros.TryGetValue(_PreHero, out _Hero))
            {
                CountCost(_Hero, null);
            }

            m_Teams[m_Team.m_nNowPage].m_Heros[_i].Refresh();
        }

        m_TeamCost.text = string.Format("{0}: {1}/{2}", _GAMEDATA_<uint, _STRINGDATA_>.GetData(149).pString, m_Cost, GData.PlayerParams.CostLimit());
    }

    private void CountCost(_DBHERO add, _DBHERO minus)
    {
        if (add != null)
        {
            m_Cost += add.HeroData.uCost;
        }

        if (minus != null)
        {
            m_Cost -= minus.HeroData.uCost;
        }
    }

    /// <summary>
    /// Shows the leader's (slot 1) peculiarity name and text, or blanks when there is none. The
    /// marquee restarts only when the name changes, so the scroll is not reset needlessly.
    /// </summary>
    private void RenewSkill()
    {
        long _PreHero = GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_NowTeam, 1)];
        _DBHERO _Hero = new _DBHERO();
        bool _Flag = GData.PlayerParams.m_Heros.TryGetValue(_PreHero, out _Hero);

        string _Old = m_SkillName.text;

        m_SkillName.text = _Flag && _Hero.PeculiarityData != null ? _Hero.PeculiarityData.pName : string.Empty;
        m_SkillInfo.text = _Flag && _Hero.PeculiarityData != null ? _Hero.PeculiarityData.pCommon : string.Empty;

        if (_Old.CompareTo(m_SkillName.text) != 0)
        {
            StopAllCoroutines();
            StartCoroutine(SkillInfoMarquee());
        }
    }

    /// <summary>
    /// Returns 1 if this exact unit is in the team, and 2 if another slot holds a unit with the
    /// same heroID. It returns 0 otherwise, or when the matching slot is the selected one about to
    /// be replaced. Later slots overwrite earlier results.
    /// </summary>
    private int IsInTeam(long heroUID, HeroSet hero)
    {
        int _isInTeam = 0;
        uint _heroID = hero.m_HeroData.heroID;

        long _TeamHero = 0;
        _DBHERO _teamHero = null;
        for (int _i = 0; _i < 4; _i++)
        {
            _TeamHero = GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_NowTeam, _i + 1)];
            if (!GData.PlayerParams.m_Heros.TryGetValue(_TeamHero, out _teamHero))
                continue;

            if (heroUID == _TeamHero)
            {
                _isInTeam = 1;//武将重复
            }
            else if (_heroID == _teamHero.heroID)
            {
                if (_i + 1 == m_Teams[m_NowTeam % 6].m_SelectHero)
                {
                    _isInTeam = 0;
                }
                else
                {
                    _isInTeam = 2;
                }
            }
        }

        return _isInTeam;
    }

    /// <summary>
    /// Returns true when putting this hero in, while swapping out the selected slot's hero if there
    /// is one, would exceed the limit. It returns false for an unknown id. m_Cost already includes
    /// the swapped hero's cost, so the subtraction cannot drop below zero.
    /// </summary>
    private bool CheckCost(long heroUID)
    {
        int _Index = m_Teams[m_NowTeam % 6].m_SelectHero;
        uint _heroCost = 0;
        uint _TeamHero = 0;
        _DBHERO _teamHero = new _DBHERO();

        if (!GData.PlayerParams.m_Heros.TryGetValue(heroUID, out _teamHero))
            return false;

        _heroCost = _teamHero.HeroData.uCost;

        if (_Index != 0)
        {
            long _Team = GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_NowTeam, _Index)];
            if (GData.PlayerParams.m_Heros.TryGetValue(_Team, out _teamHero))
            {
                _TeamHero = _teamHero.HeroData.uCost;
            }
        }

        return m_Cost - _TeamHero + _heroCost > GData.PlayerParams.CostLimit();
    }

    /// <summary>
    /// Opens the hero sort window. Its callback, HeroUpdate, re-binds the grid in the new order.
    /// </summary>
    private void OrderOpen()
    {
        if (MainScreenControll.g_Lock)
            return;

        MainScreenControll.g_Lock = true;
        Order _Order = Order.Create();
        _Order.m_OrderTarget = Order.OrderTarget.HERO;
        _Order.m_UpdateFunc = HeroUpdate;
        _Order.gameObject.SetActive(false);

        m_MainScreenControll.LoadNextWnd(_Order);
    }

    /// <summary>
    /// Re-binds cells by list index only when the cell count still matches the hero count. Hidden
    /// cells get ResetData and are bound fully once they scroll into view.
    /// </summary>
    private void HeroUpdate()
    {
        List<_DBHERO> _HeroList = GData.PlayerParams.GetHeroList();
        if (m_Heros.Count == _HeroList.Count)
        {
            for (int _i = 0; _i < _HeroList.Count; _i++)
            {
                if (m_Heros[_i].enabled)
                {
                    m_Heros[_i].SetData(_HeroList[_i]);
                }
                else
                {
                    m_Heros[_i].ResetData(_HeroList[_i]);
                }
            }
        }

        for (int _i = 0; _i < 4; _i++)
        {
            m_Teams[m_Team.m_nNowPage].m_Heros[_i].Refresh();
        }

        m_ForceRefresh = true;
        RefreshHeroList();

        m_OrderType.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(GData.PlayerParams.GetHeroOrderType()).pString;
    }

    private void AutoEquip()
    {
        if (MainScreenControll.g_Lock)
            return;

        MainScreenControll.g_Lock = true;
        AutoEquipTipControl _AutoEquip = AutoEquipTipControl.Create();
        _AutoEquip.gameObject.SetActive(false);

        m_MainScreenControll.LoadNextWnd(_AutoEquip);
    }

    private void BindingClick()
    {
        if (MainScreenControll.g_Lock)
            return;

        MainScreenControll.g_Lock = true;
        BindingListControl _Binding = BindingListControl.Create();
        _Binding.SetData(m_NowTeam);

        gameObject.SetActive(false);
        m_MainScreenControll.m_HiddenWnd = this.gameObject;
        m_MainScreenControll.AddMarkEffect(_Binding);
    }

    /// <summary>
    /// Leaving the window goes through SendParty, so the edited teams are submitted first.
    /// </summary>
    public override void Back()
    {
        SendParty();
    }

    /// <summary>
    /// Used for both buttons of the warning dialog. It only releases the lock so the user can keep
    /// editing.
    /// </summary>
    private bool IsOK()
    {
        MainScreenControll.g_Lock = false;
        return true;
    }

    /// <summary>
    /// Takes the lock and checks the leaders first. Normal mode needs a leader in the current team,
    /// and PVP needs one in each PVP team; a missing leader shows the warning from string id 859 +
    /// i. The whole team array is then sent, with leader 0 in PVP.
    /// </summary>
    public void SendParty()
    {
        if (MainScreenControll.g_Lock)
            return;
        MainScreenControll.g_Lock = true;

        // Init party
        C2M_Team _TeamMessage = new C2M_Team();

        if (m_EditType == EditType.NORMAL)
        {
            if (GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_NowTeam, 1)] == 0)
            {
                CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData(154).pString, IsOK, IsOK);
                return;
            }

            _TeamMessage.leader = GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_NowTeam, 1)];
        }

        if (m_EditType == EditType.PVP)
        {
            for (int _i = 0; _i < m_Teams.Count; _i++)
            {
                if (GData.PlayerParams.m_Team[M2C_Team.IndexOf(_i + 6, 1)] == 0)
                {
                    CommonAskWnd.CreateCommonAskWnd(string.Empty, _GAMEDATA_<uint, _STRINGDATA_>.GetData((uint)(859 + _i)).pString, IsOK, IsOK);
                    return;
                }
            }

            _TeamMessage.leader = 0;
        }

        _TeamMessage.heros = GData.PlayerParams.m_Team.ToArray();

        NetworkTask.PostPacket(_TeamMessage, this);
    }

    public override void Leave(BaseWnd Next)
    {
        StopAllCoroutines();

        m_MainScreenControll.m_DelWnd = this.gameObject;
        m_MainScreenControll.AddMarkEffect(Next);
    }

    /// <summary>
    /// In normal mode this stores the current team's leader and remembers the team index under
    /// "Leader". It then runs the leave callback after releasing the lock, or falls back to
    /// Leave(null).
    /// </summary>
    public void TeamReponse()
    {
        if (m_EditType == EditType.NORMAL)
        {
            GData.PlayerParams.m_lLeader = GData.PlayerParams.m_Team[M2C_Team.IndexOf(m_NowTeam, 1)];
            PlayerPrefs.SetInt("Leader", m_NowTeam);
        }

        if (m_LeaveFunc != null)
        {
            MainScreenControll.g_Lock = false;
            m_LeaveFunc();
        }
        else
            Leave(null);
    }

    /// <summary>
    /// Drops the pending leave callback and releases the lock so the party can be sent again.
    /// </summary>
    private void OnTimeout()
    {
        m_LeaveFunc = null;
        MainScreenControll.g_Lock = false;
    }

    /// <summary>
    /// Slides the title, skill, member and team panels 800 units left over m_MoveSpeed seconds,
    /// then loads the next window and destroys this one.
    /// </summary>
    private IEnumerator TitleLeave(BaseWnd Next)
    {
        float _fStartTime = Time.time;
        while (Time.time - _fStartTime < m_MoveSpeed)
        {
            float _fFactor = (Time.time - _fStartTime) / m_MoveSpeed;

            m_Title.transform.localPosition = Vector3.Lerp(new Vector3(0, 0, 0), new Vector3(-800, 0, 0), _fFactor);
            m_Skill.transform.localPosition = Vector3.Lerp(new Vector3(0, 0, 0), new Vector3(-800, 0, 0), _fFactor);
            m_Member.transform.localPosition = Vector3.Lerp(new Vector3(0, 0, 0), new Vector3(-800, 0, 0), _fFactor);
            m_Team.transform.localPosition = Vector3.Lerp(new Vector3(0, 0, 0), new Vector3(-800, 0, 0), _fFactor);

            yield return new WaitForEndOfFrame();
        }

        m_MainScreenControll.LoadNextWnd(Next);
        UnityEngine.Object.Destroy(this.gameObject);
    }

    /// <summary>
    /// Scrolls skill text longer than 40 length units. Each cycle waits 3 s, scrolls left
    /// m_MarqueeSpeed per frame, holds for 3 s, then slides back from the right over 1 s. With
    /// length 60 and scale.x 20, the scroll distance is 20*20*0.5=200, about 400 frames.
    /// </summary>
    private IEnumerator SkillInfoMarquee()
    {
        int _Length = GData.PlayerParams.GetTextLength(m_SkillInfo.text);
        Vector3 _v3StartPos = new Vector3(-240, 0, 0);
        Vector3 _v3ResetPos = new Vector3(240, 0, 0);

        m_SkillInfo.transform.localPosition = _v3StartPos;

        float _fStart = 0;
        // Every wait also checks activeSelf, so the coroutine ends soon after the window is
        // hidden. Refresh and RenewSkill start a new one.
        while (_Length > 40 && gameObject.activeSelf)
        {
            _fStart = Time.time;
            while (Time.time - _fStart < 3 && gameObject.activeSelf)
            {
                yield return null;
            }

            float _fMax = (_Length - 40) * m_SkillInfo.transform.localScale.x * 0.5f;
            float _fDelta = 0.0f;
            while (_fDelta < _fMax && gameObject.activeSelf)
            {
                m_SkillInfo.transform.localPosition = _v3StartPos - new Vector3(_fDelta, 0, 0);

                _fDelta += m_MarqueeSpeed;
                if (_fDelta > _fMax)
                    _fDelta = _fMax;

                yield return null;
            }

            m_SkillInfo.transform.localPosition = _v3StartPos - new Vector3(_fMax, 0, 0);
            _fStart = Time.time;
            while (Time.time - _fStart < 3 && gameObject.activeSelf)
            {
                yield return null;
            }

            m_SkillInfo.transform.localPosition = _v3ResetPos;
            _fStart = Time.time;
            while (Time.time - _fStart < 1 && gameObject.activeSelf)
            {
                m_SkillInfo.transform.localPosition = Vector3.Lerp(_v3ResetPos, _v3StartPos, (Time.time - _fStart) / 1.0f);
                yield return null;
            }

            m_SkillInfo.transform.localPosition = _v3StartPos;
        }
    }
}
